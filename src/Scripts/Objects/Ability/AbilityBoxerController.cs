/*
 * Runs a punch ability effect. If the ball is within 0.4 units when enabled, it pushes the ball
 * away from the origin and vanishes at once. Otherwise the fist is launched as a physics body that
 * ignores the origin's colliders. The fist is deactivated after TimeToLive seconds or at its first
 * collision. A hit on another player runs that player's hit animation and applies the ability.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Assets.Scripts.SoccerMatchManager;
using UnityEngine;
namespace Assets.Scripts.Objects.Ability
{
    public class AbilityBoxerController : AbilityControllerBase
    {
        /// <summary>
        /// Seconds CountToDie waits before deactivating the fist.
        /// </summary>
        public float TimeToLive = 1;
        /// <summary>
        /// Seconds ShortlyDeactivateCollider keeps the collider disabled.
        /// </summary>
        public float TimeToColliderDeactivation = 0.2f;

        private Quaternion _originalRotation;


        protected override void OnEnable()
        {
            if (AbilitySetup != null && Origin != null)
            {
                SetupPosition();
                Origin.PlayHitAnimation();
                SoundManager.PlaySFX(SoundModel.Instance.BallPlayerHit);
                if (Vector3.Distance(transform.position, MatchManager.BallController.transform.position) < .4f)
                {
                    MatchManager.BallController.RemoveVelocity();
                    // Direction flips for the right player. The ball gets a fifth of the strength,
                    // e.g. 50 becomes a force of 10.
                    MatchManager.BallController.GetComponent<Rigidbody2D>().AddForce((RightPlayer ? -transform.right : transform.right) * (AbilitySetup.BaseEffectStrength / 5f));
                    gameObject.SetActive(false);
                }
                else
                {
                    // The fist itself receives the full strength.
                    this.GetComponent<Rigidbody2D>().AddForce((RightPlayer ? -transform.right : transform.right)*AbilitySetup.BaseEffectStrength);
                    StartCoroutine(CountToDie());
                    // Ignoring every collider under the origin keeps the fist from striking its
                    // own thrower.
                    var colliders = Origin.GetComponentsInChildren<Collider2D>();
                    var collider = GetComponent<Collider2D>();
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        Physics2D.IgnoreCollision(collider, colliders[i]);
                    }
                }
            }
        }

        protected override void OnDisable()
        {
            transform.rotation = _originalRotation;
            StopCoroutine(CountToDie());
        }

        void Update()
        {
            
        }

        /// <summary>
        /// Any collision ends the fist and plays the punch sound. Only Player-tagged objects other
        /// than the origin receive the ability.
        /// </summary>
        void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                var hitPlayer = other.gameObject.GetComponent<Player.PlayerController>();
                if (hitPlayer != Origin)
                {
                    hitPlayer.PlayHitAnimation();
                    hitPlayer.ApplyAbility(AbilitySetup);
                }
            }
            SoundManager.PlaySFX(SoundModel.Instance.EffectAffectedByPunch);
            this.gameObject.SetActive(false);
        }

        public override void Initialize(Ability abilitySetup, MatchManager mm, Player.PlayerController origin)
        {
            base.Initialize(abilitySetup, mm, origin);
            _originalRotation = transform.rotation;
        }

        /// <summary>
        /// Deactivation fires OnDisable, which restores the rotation.
        /// </summary>
        System.Collections.IEnumerator CountToDie()
        {
            yield return new WaitForSeconds(TimeToLive);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Turns the collider off for TimeToColliderDeactivation seconds, then back on.
        /// </summary>
        System.Collections.IEnumerator ShortlyDeactivateCollider()
        {
            this.GetComponent<Collider2D>().enabled = false;
            yield return new WaitForSeconds(TimeToColliderDeactivation);
            this.GetComponent<Collider2D>().enabled = true;

        }
    }
}
