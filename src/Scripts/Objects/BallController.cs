/*
 * Drives the ball's collision sounds, trail effects and direct physics tweaks on top of
 * Phys2DObjectController's rigidbody. A collision above a speed threshold plays a sound chosen by
 * the other object's tag, with volume scaled by impact speed. A hit on an object tagged BrankaBar
 * also raises OnBrvnoCollision. EnableFireTrail and EnableRegularTrail swap the particle objects
 * at once, but hand the trail over through the MakeTrailsTransition coroutine. Those methods and
 * the coroutine share _currentTrail, _currentCoroutine and _currentTransition, so an interrupting
 * call has to restore them itself.
 */
using System.Collections;
using Assets.Scripts.AI;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Player;
using UnityEngine;

namespace Assets.Scripts.Objects
{
	public class BallController : Phys2DObjectController, IBallStateProvider
	{
		public delegate void OnBrvnoCollisionAction(Vector2 reflectNormal, Vector2 contactPoint);

		/// <summary>
		/// Target of the trail transition in progress; NONE means no coroutine is running and
		/// _currentTrail is the settled trail.
		/// </summary>
		private enum TransitionTo
		{
			FIRE,
			REGULAR,
			NONE
		}

		[Header("Particles")]
		public ParticleSystem ExplosionParticles;

		public ParticleSystem RegularParticles;
		public ParticleSystem FireParticles;

		[Header("Trails")]
		public TrailRenderer RegularTrail;

		public TrailRenderer FireTrail;
		private TrailRenderer _currentTrail;

		/// <summary>
		/// Reciprocal of the gap between the two sound thresholds, computed once in Awake, so later
		/// edits to those fields don't change the volume ramp.
		/// </summary>
		private float _oneOverDeltaVelocity;
		private float _regularStartWidth;
		private float _fireStartWidth;

		private Coroutine _currentCoroutine;
		private TransitionTo _currentTransition;

		public float SoundMinRelativeVelocity = 5f;
		public float SoundFullVolumeAtVelocity = 30f;

		public float TrailTransitionTime = 5f;

		public PlayerController CurrentTrailTrigger { get; set; }

		/// <summary>
		/// Raised only for BrankaBar hits that pass the sound threshold; receives the negated first
		/// contact normal and the first contact point.
		/// </summary>
		public event OnBrvnoCollisionAction OnBrvnoCollision;

		protected override void Awake()
		{
			base.Awake();

			UpdateDeltaVelocity();

			if (RegularTrail != null)
			{
				_regularStartWidth = RegularTrail.startWidth;
				_currentTrail = RegularTrail;
			}

			if (FireTrail != null)
			{
				_fireStartWidth = FireTrail.startWidth;
			}

			_currentTransition = TransitionTo.NONE;
		}

		private void OnCollisionEnter2D(Collision2D other)
		{
			// Squared speed is compared directly with both thresholds, so with the defaults 5 and
			// 30 a hit is audible above a squared speed of 5 and reaches full volume at 30.
			float relativeSqrVelocity = other.relativeVelocity.sqrMagnitude;
			if (relativeSqrVelocity > SoundMinRelativeVelocity)
			{
				float volume = SoundManager.GetVolumeSFX();
				if (relativeSqrVelocity < SoundFullVolumeAtVelocity)
				{
					// Linear ramp between the thresholds, e.g. squared speed 17.5 gives (17.5 - 5)
					// * 0.04 = 0.5, half the SFX volume.
					float ratio = (relativeSqrVelocity - SoundMinRelativeVelocity) * _oneOverDeltaVelocity;
					volume *= ratio;
				}

				if (other.gameObject.CompareTag("BrankaBar"))
				{
					SoundManager.PlaySFX(SoundModel.Instance.CrossBarHit, false, 0f, volume);

					var normal = other.contacts[0].normal;
					var reflectNomal = new Vector2(-normal.x, -normal.y);

					if (OnBrvnoCollision != null)
					{
						OnBrvnoCollision.Invoke(reflectNomal, other.contacts[0].point);
					}
				}
				else if (other.gameObject.CompareTag("Ground"))
				{
					SoundManager.PlaySFX(SoundModel.Instance.BallHit, false, 0f, volume);
				}
				else if (other.gameObject.CompareTag("Player"))
				{
					SoundManager.PlaySFX(SoundModel.Instance.BallPlayerHit, false, 0f, volume);
				}
			}
		}

		private void UpdateDeltaVelocity()
		{
			_oneOverDeltaVelocity = 1f / (SoundFullVolumeAtVelocity - SoundMinRelativeVelocity);
		}

		/// <summary>
		/// Shrinks _currentTrail's start width linearly to zero over TrailTransitionTime, then
		/// deactivates it, restores its width to defaultWidth for its next use, and makes newTrail
		/// current. The lines up to the first yield run inside StartCoroutine, so
		/// _currentTransition is already set when the caller returns.
		/// </summary>
		private IEnumerator MakeTrailsTransition(TrailRenderer newTrail, float defaultWidth, TransitionTo intendedTransition)
		{
			_currentTransition = intendedTransition;

			var elapsedTime = 0f;
			var trailStartWidth = _currentTrail.startWidth;

			while (elapsedTime < TrailTransitionTime)
			{
				_currentTrail.startWidth = Mathf.Lerp(trailStartWidth, 0f, elapsedTime / TrailTransitionTime);
				elapsedTime += Time.deltaTime;

				yield return null;
			}

			_currentTrail.gameObject.SetActive(false);
			_currentTrail.startWidth = defaultWidth;
			_currentTrail = newTrail;
			_currentCoroutine = null;

			_currentTransition = TransitionTo.NONE;
		}

		public Vector3 Position
		{
			get { return LocalPosition; }
		}

		/// <summary>
		/// Clearing drops the trail's recorded points so no streak is drawn from the old position
		/// to the reset one.
		/// </summary>
		public override void ResetObject()
		{
			base.ResetObject();

			if (_currentTrail != null)
			{
				_currentTrail.Clear();
			}
		}

		public override void ResetObject(Vector2 addedOffset)
		{
			base.ResetObject(addedOffset);
			if (_currentTrail != null)
			{
				_currentTrail.Clear();
			}
		}

		public void ApplyUpForce(float force)
		{
			_rigidBody.AddForce(new Vector2(0f, force));
		}

		public void HalveVelocity()
		{
			_rigidBody.velocity = _rigidBody.velocity / 4f;
		}

		public void GoalExplosion()
		{
			ExplosionParticles.Emit(30);
		}

		public void EnableFireTrail(PlayerController player)
		{
			CurrentTrailTrigger = player;
			if (FireParticles != null)
			{
				FireParticles.gameObject.SetActive(true);
			}

			if (FireTrail != null)
			{
				FireTrail.gameObject.SetActive(true);
			}

			if (RegularParticles != null)
			{
				RegularParticles.gameObject.SetActive(false);
			}

			// Returns when already heading to fire, or when idle with the fire trail current; the
			// particle and trail objects above are switched before this check, so they are
			// refreshed even on a repeated call.
			if (_currentTransition == TransitionTo.FIRE || (_currentTransition == TransitionTo.NONE && _currentTrail == FireTrail))
			{
				//Make sure transition is not Fire and that we are not already in fire transition
				return;
			}

			// Stopping the coroutine skips its tail, so _currentTrail and the trail width are set
			// here by hand before the new transition starts.
			if (_currentTransition == TransitionTo.REGULAR)
			{
				//Interrupt current transition
				StopCoroutine(_currentCoroutine);
				_currentTrail.startWidth = _regularStartWidth;
				_currentTrail = RegularTrail;
			}

			//Start transition coroutine
			_currentCoroutine = StartCoroutine(MakeTrailsTransition(FireTrail, _regularStartWidth, TransitionTo.FIRE));
		}

		public void EnableRegularTrail()
		{
			CurrentTrailTrigger = null;
			if (RegularParticles != null)
			{
				RegularParticles.gameObject.SetActive(true);
			}

			if (RegularTrail != null)
			{
				RegularTrail.gameObject.SetActive(true);
			}

			if (FireParticles != null)
			{
				FireParticles.gameObject.SetActive(false);
			}

			if (_currentTransition == TransitionTo.REGULAR || (_currentTransition == TransitionTo.NONE && _currentTrail == RegularTrail))
			{
				//Make sure transition is not Regular or is already regular
				return;
			}

			if (_currentTransition == TransitionTo.FIRE)
			{
				//Interrupt current transition
				StopCoroutine(_currentCoroutine);
				_currentTrail.startWidth = _fireStartWidth;
				_currentTrail = FireTrail;
			}

			//Start transition coroutine
			_currentCoroutine = StartCoroutine(MakeTrailsTransition(RegularTrail, _fireStartWidth, TransitionTo.REGULAR));
		}

		/// <summary>
		/// Velocity is cleared first so the force acts from rest, and the direction is normalized
		/// so the force's size equals forceMultiplicator; if goal coincides with the ball,
		/// Normalize yields a zero vector and no force is applied.
		/// </summary>
		public void KickTowardsObject(Vector3 goal, float forceMultiplicator)
		{
			RemoveVelocity();

			Vector3 direction = goal - transform.position;

			direction.Normalize();
			_rigidBody.AddForce(direction * forceMultiplicator);
		}

		public void RemoveVelocity()
		{
			_rigidBody.velocity = Vector3.zero;
			_rigidBody.angularVelocity = 0;
		}
	}
}
