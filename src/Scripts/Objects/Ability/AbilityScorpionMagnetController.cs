/*
 * Grab ability that, once enabled after Initialize, appears at the caster and plays a hit
 * animation and a sound. It then runs two coroutines in sequence. The first moves the object until
 * its GrabPoint is within 0.4 units of the ball. The second drags the ball to a spot beside the
 * caster, pinning the ball to GrabPoint every frame. Ball velocity is cleared at both hand-offs,
 * and the object disables itself on arrival.
 */
using System.Collections;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.SoccerMatchManager;
using UnityEngine;

namespace Assets.Scripts.Objects.Ability
{
    public class AbilityScorpionMagnetController : AbilityControllerBase
    {
        #region Properties

        public Transform GrabPoint;

	    public float GrabSpeed = 0.2f;
	    public float FinalDistanceFromPlayer = 0.5f;

		#endregion


		#region Methods
		protected override void OnEnable()
        {
	        if (AbilitySetup != null && Origin != null)
	        {
		        SetupPosition();
		        Origin.PlayHitAnimation();
	            SoundManager.PlaySFX(SoundModel.Instance.EffectToiletBell);
                StartCoroutine(ApplyAbility());
	        }
        }

        protected override void OnDisable() { }


	    IEnumerator ApplyAbility()
	    {
		    // Yielding on the first coroutine makes the pull-back start only after the ball has
		    // been reached.
		    yield return StartCoroutine(FlyTowardsTheBall());
            SoundManager.PlaySFX(SoundModel.Instance.BallKick);
            StartCoroutine(FlyTowardsThePlayer());
	    }

	    IEnumerator FlyTowardsTheBall()
	    {
		    // MoveTowards steps at most GrabSpeed units per frame. The loop ends when GrabPoint,
		    // not the object's origin, is close to the ball.
		    while (Vector3.Distance(GrabPoint.position, MatchManager.BallController.transform.position) > 0.4f)
		    {
			    transform.position = Vector3.MoveTowards(transform.position, MatchManager.BallController.transform.position, GrabSpeed);

			    Vector3 diff = MatchManager.BallController.transform.position - transform.position;
				// Before the angle is taken, the left player negates y and the right player
				// negates x. FlyTowardsThePlayer swaps this pairing.
				if (!RightPlayer) {
				    diff.y = -diff.y;
			    }
                else
			    {
			        diff.x = -diff.x;
			    }

                float rotZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

				rotZ = MathHelper.Atan2Normalize(rotZ);

			    transform.rotation = Quaternion.Euler(0, 0, rotZ);

			    yield return null;
		    }

		    // Clearing the velocity keeps the ball from drifting away from the grab point before
		    // the pull-back begins.
		    MatchManager.BallController.RemoveVelocity();
	    }


		IEnumerator FlyTowardsThePlayer()
	    {
			// The destination is worked out once, from the caster's and ball's positions at this
			// moment.
			Vector3 finalDestination = GetFinalDestination();

			while (Vector3.Distance(transform.position, finalDestination) > 0.05f)
		    {
			    transform.position = Vector3.MoveTowards(transform.position, finalDestination, GrabSpeed);

			    // Setting the ball's position every frame drags it along with the grab point.
			    MatchManager.BallController.transform.position = GrabPoint.position;

			    Vector3 diff = finalDestination - transform.position;
				if (RightPlayer)
			    {
			        diff.y = -diff.y;
			    }
			    else
			    {
			        diff.x = -diff.x;
			    }

				float rotZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

				rotZ = MathHelper.Atan2Normalize(rotZ);

				transform.rotation = Quaternion.Euler(0, 0, rotZ);

				//re-set destination:
				Vector3 diffPos = finalDestination - Origin.transform.position;
				finalDestination = Origin.transform.position + diffPos;

				yield return null;
		    }

			// Velocity is cleared again so the ball rests where it was dropped.
			MatchManager.BallController.RemoveVelocity();
		    gameObject.SetActive(false);
		}


		/// <summary>
		/// Starts FinalDistanceFromPlayer in front of the caster, toward negative x for the right
		/// player. It then shifts by GrabPoint's local x, with the sign chosen by side and by where
		/// the ball lies. For example, a left player at x = 0 with distance 0.5, GrabPoint x 0.3
		/// and the ball to the right gives 0.5 - 0.3 = 0.2.
		/// </summary>
		Vector3 GetFinalDestination()
		{
			Vector3 grabPosition = Origin.transform.position.WithX(Origin.transform.position.x + (RightPlayer ? -FinalDistanceFromPlayer : FinalDistanceFromPlayer));

			bool ballIsOnRightSide = MatchManager.BallController.transform.position.x > Origin.transform.position.x;

			if (RightPlayer)
			{
				return ballIsOnRightSide ? grabPosition.WithX(grabPosition.x + GrabPoint.localPosition.x) : grabPosition.WithX(grabPosition.x - GrabPoint.localPosition.x);
			}

			return ballIsOnRightSide ? grabPosition.WithX(grabPosition.x - GrabPoint.localPosition.x) : grabPosition.WithX(grabPosition.x + GrabPoint.localPosition.x);
		}

		#endregion
    }
}
