/*
 * Runs a boot ability effect. Once initialized and enabled, it plays the origin's hit animation
 * and a sound, then moves toward the ball each frame. On reaching the ball it kicks the ball at
 * the opposing goal point and deactivates itself.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Branka;
using Assets.Scripts.SoccerMatchManager;
using UnityEngine;
namespace Assets.Scripts.Objects.Ability
{
    public class AbilityBootController : AbilityControllerBase
    {
        /// <summary>
        /// Distance moved per frame and not scaled by time. At 0.2 and 60 fps that is 12 units per
        /// second.
        /// </summary>
        public float BootSpeed = 0.2f;

        private Quaternion _originalRotation;
        private BrankaController _brankaLeft;
        private BrankaController _brankaRight;

        private void Awake()
        {
            // Goal objects are found by name. If either is missing, GetComponent on the null
            // result throws.
            _brankaLeft = GameObject.Find("BrankaLeft").GetComponent<BrankaController>();
            _brankaRight = GameObject.Find("BrankaRight").GetComponent<BrankaController>();
        }

        protected override void OnEnable()
        {
            // Skips the effect when enabled before Initialize has supplied a setup and an origin.
            if (AbilitySetup != null && Origin != null)
            {
                SetupPosition();
                Origin.PlayHitAnimation();
                SoundManager.PlaySFX(SoundModel.Instance.EffectBoot);
                StartCoroutine(FlyTowardsTheBall());
            }
        }

        protected override void OnDisable()
        {
            // Restores the rotation captured in Initialize.
            transform.rotation = _originalRotation;
        }

        public override void Initialize(Ability abilitySetup, MatchManager mm, Player.PlayerController origin)
        {
            base.Initialize(abilitySetup, mm, origin);
            _originalRotation = transform.rotation;
        }

        System.Collections.IEnumerator FlyTowardsTheBall()
        {
            // MoveTowards never overshoots, so the loop ends once the boot is within 0.2 units of
            // the ball.
            while ((Vector3.Distance(transform.position, MatchManager.BallController.transform.position) > .2f))
            {
                transform.position = Vector3.MoveTowards(transform.position, MatchManager.BallController.transform.position, BootSpeed);
                yield return null;
            }
            // A right-side player kicks toward the left goal, and any other player toward the
            // right goal.
            MatchManager.BallController.KickTowardsObject(RightPlayer ? _brankaLeft.GetBrankaGoalPoint() : _brankaRight.GetBrankaGoalPoint(), AbilitySetup.BaseEffectStrength);
            gameObject.SetActive(false);
        }
    }
}
