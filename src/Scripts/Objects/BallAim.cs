/*
 * Draws a kick aim indicator on the ball. Each frame that KickCalk reports InRange, it shows the
 * sprite, rotates it to KickAngle and places it at the ball. It scales the sprite between MinScale
 * and MaxScale by where the kick force falls between MinForce and MaxForce, and it hides the
 * sprite otherwise.
 */
using Assets.Scripts.Objects.Player;
using UnityEngine;

namespace Assets.Scripts.Objects
{
    [RequireComponent(typeof(SpriteRenderer))]
	public class BallAim : MonoBehaviour
	{
		#region Properties

		public KickCalculator KickCalk;

		public GameObject Ball;

		public Vector2 MinScale = new Vector2(0.4f, 0.4f);
		public Vector2 MaxScale = new Vector2(1.0f, 1.0f);

		public float MaxForce = 500.0f;
		public float MinForce = 250.0f;

		SpriteRenderer _sprite;

		private Vector3 _helperRotVec3;
		private Vector3 _helperScaleVec3;
		private Vector2 _scaleDelta;
		private float _oneOverForceDelta;
		#endregion

		#region Methods

		void GetScale(ref Vector3 scale)
		{
			// Normalizes the force to the range 0 to 1 and clamps it. With the defaults of 250 to
			// 500, a magnitude of 375 gives power 0.5 and a scale of 0.7 on both axes.
			float power = (KickCalk.KickResult.magnitude - MinForce) * _oneOverForceDelta;
			if (power > 1)
			{
				power = 1;
			}
			else if (power < 0)
			{
				power = 0;
			}

			scale.x = MinScale.x + _scaleDelta.x * power;
			scale.y = MinScale.y + _scaleDelta.y * power;
			scale.z = 0;
		}

		#endregion

		#region MonoBehaviour

		// Use this for initialization
		void Awake()
		{
			_sprite = GetComponent<SpriteRenderer>();
			_helperRotVec3 = Vector3.zero;
			_helperScaleVec3 = Vector3.zero;
		}

		void Start()
		{
			// Caches the reciprocal of the force range. MaxForce equal to MinForce would divide by
			// zero here.
			_oneOverForceDelta = 1.0f / (MaxForce - MinForce);
			_scaleDelta = MaxScale - MinScale;
		}

		/// <summary>
		/// Recomputes the cached values when fields are edited in the Inspector.
		/// </summary>
		void OnValidate()
		{
			_oneOverForceDelta = 1.0f / (MaxForce - MinForce);
			_scaleDelta = MaxScale - MinScale;
		}

		void Update ()
		{
			if(KickCalk.InRange)
			{
				_sprite.enabled = true;

				// KickAngle is in radians and is offset by -90 degrees, so a KickAngle of π/2
				// gives zero rotation.
				_helperRotVec3.z = -90f + KickCalk.KickAngle * Mathf.Rad2Deg;
				transform.eulerAngles = _helperRotVec3;

				// Building a Vector2 drops the ball's z, so the indicator sits at z = 0.
				transform.position = new Vector2(Ball.transform.position.x,Ball.transform.position.y);
				
				GetScale(ref _helperScaleVec3);
				transform.localScale =  _helperScaleVec3;

			}
			else
			{
				_sprite.enabled = false;
			}
		}

		#endregion
	}
}
