/*
 * Projectile ability that starts at its caster when enabled after Initialize. It drifts toward the
 * opposing goal while bobbing on a sine wave. It disables itself when it hits any player other
 * than the caster, passing that player the ability, or once it has gone past the goal.
 */
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.SoccerMatchManager;
using UnityEngine;

namespace Assets.Scripts.Objects.Ability
{
    public class AbilityFartsController : AbilityControllerBase
    {
		#region Properties

        public float FartSpeed = 1.0f;
	    public float SinSpeed = 0.04f;
	    public float SinAmplitude = 2.7f;
	    bool _active;

        private Vector3 _endPlace;

		#endregion

		#region Methods
		protected override void OnEnable()
        {
			// Startup is skipped until Initialize has supplied the setup and caster, so an
			// activation before that leaves the object inert.
			if (AbilitySetup != null && Origin != null)
			{
				SetupPosition();
				_active = true;
	            SoundManager.PlaySFX(SoundModel.Instance.EffectFart);
            }
        }

        protected override void OnDisable()
        {
            _active = false;
        }


		#endregion

		#region Monobehaviour

		void Update()
        {
            if (!_active) return;

			// Moves FartSpeed units per second toward negative x for the right player and toward
			// positive x for the left.
			transform.position = transform.position.WithX(transform.position.x + (RightPlayer ? - FartSpeed * Time.deltaTime : FartSpeed * Time.deltaTime));
			// SinAmplitude scales time, so it sets how fast the bob oscillates. SinSpeed scales
			// each frame's step along local up.
			transform.position += transform.up * Mathf.Sin(Time.time * SinAmplitude) * SinSpeed;

			// Stops once the projectile is more than 2 units past the goal's x. For example, with
			// the right player and the goal at x = -8, it stops when x drops below -10.
			if (RightPlayer && transform.position.x - _endPlace.x < -2 
				|| !RightPlayer && _endPlace.x - transform.position.x < -2)
			{
			    gameObject.SetActive(false);
			}
		}

		void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                var player = other.gameObject.GetComponentInParent<PlayerController>();

                // Touching the caster's own body is ignored. Any other player receives
                // AbilitySetup, and the projectile is consumed.
                if (player != Origin)
                {
                    SoundManager.PlaySFX(SoundModel.Instance.EffectAffectedByFart);
					player.ApplyAbility(AbilitySetup);
					gameObject.SetActive(false);
                }

            }
        }

	    public override void Initialize(Ability abilitySetup, MatchManager mm, PlayerController origin)
	    {
			base.Initialize(abilitySetup, mm, origin);
		    // The right player targets BrankaLeft and the left player BrankaRight. This runs after
		    // base.Initialize so that RightPlayer is already set.
		    _endPlace = GameObject.Find(RightPlayer ? "BrankaLeft" : "BrankaRight").transform.position;
	    }
		#endregion
    }
}
