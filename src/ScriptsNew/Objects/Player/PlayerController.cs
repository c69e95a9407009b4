/*
 * Drives one player character. Update turns the keyboard axes and buttons for its input channel,
 * or the externally set Pressed flags, into per-frame Left/Right/Kick/Jump/Ability actions.
 * FixedUpdate turns those actions into impulses, a speed clamp and jumps on the inherited
 * _rigidBody. Ground contact comes from Ground-tagged triggers, and ball hits raise the collision
 * and interaction events. Power-up effects and abilities are set up and undone through paired
 * Apply/Remove methods that change stat boosts, enable flags and visuals, each timed by a
 * coroutine that counts down unless EffectExpirationPaused is set. Applying either one first
 * removes any current effect and ability, so at most one of the two is active.
 */
#region

using System;
using System.Collections;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.PowerUp;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Screens.LevelScreen;
using Assets.ScriptsNew.Graphic.LeveledCards.Player;
using Assets.ScriptsNew.Objects.LeveledCards.Presets;
using Assets.ScriptsNew.Objects.LeveledCards.Stats;
using UnityEngine;

#endregion

namespace Assets.ScriptsNew.Objects.Player
{
	[RequireComponent(typeof(CardPreset))]
	public class PlayerController : Phys2DObjectController
	{
		/// <summary>
		/// Raised from OnCollisionEnter2D with the negated first contact normal, the ball's
		/// velocity at that moment and the contact point.
		/// </summary>
		public delegate void OnBallCollisionAction(Vector2 reflectNormal, Vector2 ballVelocity, Vector2 contactPoint);

		/// <summary>
		/// Raised by PlayerKickedTheBall with this controller, after the kick sound has started.
		/// </summary>
		public delegate void OnBallInteractionAction(PlayerController plController);

		/// <summary>
		/// Read in Awake and changed through ControlType; Channel1 and Channel2 pick the input name
		/// suffix, while AI makes Update skip the Input calls entirely.
		/// </summary>
		[SerializeField] private PlayerControlType _controlType;
		public LayerMask GroundLayer;
		private CardPreset _cardPreset;
		public SpriteRenderer EffectSpriteRenderer;
		public SpriteRenderer OverlayEffectSpriteRenderer;
		public PlayerAvatarController AvatarController;
		public PlayerAnimationController PlayerAnimationController;
		public LookAt2DController LookController;
		public AbilityButton AbilityButton;
		public Animator PlayerKickAnimationController;
		public Animator PlayerHitAnimationController;
		/// <summary>
		/// Cleared by the JumpOff effect and set again when it is removed; JumpEnabled also
		/// requires ControlsEnabled.
		/// </summary>
		[UnityEngine.SerializeField] [DisableInInspector] private bool _jumpEnabled = true;
		/// <summary>
		/// Cleared by the KickOff effect and set again when it is removed; KickEnabled also
		/// requires ControlsEnabled.
		/// </summary>
		[UnityEngine.SerializeField] [DisableInInspector] private bool _kickEnabled = true;
		public ParticleSystem FartParticlesPrefab;
		public GameObject StunStarsPrefab;
		/// <summary>
		/// World y below which the fart ability keeps pushing the player upward.
		/// </summary>
		public float FartMaxHeight = -0.6f;
		public float FartForce = 100f;


		/// <summary>
		/// Suffix for the Input Manager names built in UpdateActionNames; it is 2 only for Channel2
		/// and otherwise stays 1.
		/// </summary>
		private int _inputChannel = 1;

		public PlayerControlType ControlType
		{
			get { return _controlType; }
			set
			{
				SetControls(value);
			}
		}

		public CardPreset CardPreset
		{
			get { return _cardPreset; }
		}


		/// <summary>
		/// Set to the CardPreset in Awake; its PlayerStats supply stride and jump values and hold
		/// the boost fields that effects change.
		/// </summary>
		public IPlayerStatsHolder PlayerStatsHolder { get; set; }

		/// <summary>
		/// When false, movement, jumping and kicking are all blocked; Freeze and Boxer clear it,
		/// and removing them sets it again.
		/// </summary>
		[DisableInInspector] public bool ControlsEnabled = false;
		/// <summary>
		/// Set while the fart ability is active; FixedUpdate then applies no movement or jump, but
		/// kick requests from Update still go through.
		/// </summary>
		[DisableInInspector] public bool OnlyKickEnabled = false;
		[DisableInInspector] public bool InKickRange = false;
		/// <summary>
		/// Shared by both expiration coroutines: while it is true, neither effect time nor ability
		/// time counts down.
		/// </summary>
		[HideInInspector] public bool EffectExpirationPaused = false;
		/// <summary>
		/// These Pressed flags are set from outside, for example by on-screen buttons or AI, and
		/// Update folds them into the matching actions.
		/// </summary>
		[DisableInInspector] public bool LeftPressed = false;
		[DisableInInspector] public bool RightPressed = false;
		[DisableInInspector] public bool KickPressed = false;
		[DisableInInspector] public bool JumpPressed = false;
		[DisableInInspector] public bool AbilityPressed = false;

		public event OnBallInteractionAction OnBallInteraction;

		//Event that returns ball reflect normal in collision
		public event OnBallCollisionAction OnBallCollision;

		public bool JumpEnabled
		{
			get
			{
				return _jumpEnabled && ControlsEnabled;
			}
		}

		public bool KickEnabled
		{
			get
			{
				return _kickEnabled && ControlsEnabled;
			}
		}

		private float _effectRemainingTime;

		public Effect ActiveEffect { get; private set; }
		private float _abilityRemainingTime;

		public Ability ActiveAbility { get; private set; }

		/// <summary>
		/// Recomputed every Update and read by FixedUpdate and by the kick animator.
		/// </summary>
		public bool LeftAction { get; private set; }
		public bool RightAction { get; private set; }
		public bool KickAction { get; private set; }
		public bool JumpAction { get; private set; }
		public bool AbilityAction { get; private set; }

		/// <summary>
		/// A single flag rather than a count: entering any Ground trigger sets it and leaving any
		/// Ground trigger clears it.
		/// </summary>
		private bool _onGround;
		/// <summary>
		/// Reused for every force and velocity write so no new vector is built on each physics
		/// step.
		/// </summary>
		private Vector2 _helperForceVector;

		private string _abilityActionName;
		private string _jumpActionName;
		private string _moveActionName;
		private string _kickActionName;

		/// <summary>
		/// Kept so RemoveCurrentAbility can stop the same fart enumerator that was started.
		/// </summary>
		private IEnumerator _abilityCoroutine;
		private Coroutine _effectExpirationCoroutine;
		private Coroutine _abilityExpirationCoroutine;
		private GameObject _fartParticles;
		private GameObject _stunStars;

		protected override void Awake()
		{
			base.Awake();

			_cardPreset = GetComponent<CardPreset>();

			PlayerStatsHolder = _cardPreset;

			_helperForceVector = new Vector2();
			// Any other control type, AI included, keeps the channel 1 names.
			if (_controlType == PlayerControlType.Channel2)
				_inputChannel = 2;
			UpdateActionNames();
		}

		void Start()
		{
			if (ActiveEffect == null)
			{
				if (EffectSpriteRenderer != null)
				{
					EffectSpriteRenderer.enabled = false;
				}
				if (OverlayEffectSpriteRenderer != null)
				{
					OverlayEffectSpriteRenderer.enabled = false;
				}
			}
		}

		private void SetControls(PlayerControlType controls)
		{
			// Passing the current value returns early, so names are rebuilt only on a real change;
			// switching to AI changes only the stored type and keeps the previous channel.
			if (_controlType == controls)
				return;

			_controlType = controls;
			switch (_controlType)
			{
				case PlayerControlType.Channel1:
					if (_inputChannel != 1)
					{
						_inputChannel = 1;
						UpdateActionNames();
					}
					break;
				case PlayerControlType.Channel2:
					if (_inputChannel != 2)
					{
						_inputChannel = 2;
						UpdateActionNames();
					}
					break;
			}
		}

		private void UpdateActionNames()
		{
			// For channel 1 this gives "Ability1", "Jump1", "Horz1" and "Fire1"; these names must
			// exist as Input Manager entries for human control to work.
			_abilityActionName = string.Format("Ability{0}", _inputChannel);
			_jumpActionName = string.Format("Jump{0}", _inputChannel);
			_moveActionName = string.Format("Horz{0}", _inputChannel);
			_kickActionName = string.Format("Fire{0}", _inputChannel);
		}

		void OnValidate()
		{
			//HACK for https://issuetracker.unity3d.com/issues/changing-null-reference-exception-changed-default-value-for-a-public-variable-in-a-component
			ControlType = ControlType;
		}

		void Update()
		{
			// Starts from the externally set flags so on-screen or AI input still counts when the
			// axis reads zero.
			LeftAction = LeftPressed;
			RightAction = RightPressed;

			if (ControlType != PlayerControlType.AI)
			{
				// Jump reads the held state, but kick and ability use GetButtonDown, so only the
				// first frame of a press fires them.
				bool jumpAction = Input.GetButton(_jumpActionName);
				float horzAction = Input.GetAxisRaw(_moveActionName);

				// Only the sign of the raw axis decides direction; for example, -1 sets
				// LeftAction, while 0 leaves the Pressed flags as they were.
				if (horzAction < 0)
				{
					LeftAction = true;
				}
				else if (horzAction > 0)
				{
					RightAction = true;
				}
				else
				{
				}


				bool kickAction = Input.GetButtonDown(_kickActionName);
				bool abilityAction = Input.GetButtonDown(_abilityActionName);

				KickAction = KickEnabled && (KickPressed || kickAction);
				JumpAction = JumpEnabled && _onGround && (JumpPressed || jumpAction);
				AbilityAction = AbilityPressed || abilityAction;
			}
			else
			{
				KickAction = KickEnabled && KickPressed;
				// AI input comes only from the Pressed flags; a jump still needs ground contact
				// and JumpEnabled.
				JumpAction = JumpPressed && _onGround && JumpEnabled;
				AbilityAction = AbilityPressed;
			}

			if (PlayerAnimationController != null)
			{
				PlayerAnimationController.AbsSpeedX = Mathf.Abs(_rigidBody.velocity.x);
				PlayerAnimationController.SpeedY = _rigidBody.velocity.y;
			}

			//set animation bool
			if (KickAction)
			{
				// The kick bool mirrors KickAction every frame, so it is true only on frames when
				// a kick is requested.
				if (PlayerKickAnimationController != null)
					PlayerKickAnimationController.SetBool("kick", true);
			}
			else
			{
				if (PlayerKickAnimationController != null)
					PlayerKickAnimationController.SetBool("kick", false);
			}
		}

		void OnCollisionEnter2D(Collision2D other)
		{
			if (other.gameObject.CompareTag("Ball"))
			{
				PlayerKickedTheBall();
				//invoke ball reflect event
				//we colliding with ball so ball hit us and 
				//we need invert surface normal to calculate reflection of normal
				Vector2 kickVector = other.contacts[0].normal;
				// Negation example: a contact normal of (0.6, 0.8) is sent as (-0.6, -0.8).
				Vector2 reflectNormal = new Vector2(-kickVector.x, -kickVector.y);

				if (OnBallCollision != null)
					OnBallCollision(reflectNormal, other.rigidbody.velocity, other.contacts[0].point);
			}
		}
		
		void OnTriggerEnter2D(Collider2D other)
		{
			if (other.gameObject.CompareTag("Ground"))
			{
				_onGround = true;
			}
		}

		void OnTriggerExit2D(Collider2D other)
		{
			if (other.gameObject.CompareTag("Ground"))
			{
				_onGround = false;
			}
		}

		public void PlayerKickedTheBall()
		{
			SoundManager.PlaySFX(SoundModel.Instance.BallKick, false);
			if (OnBallInteraction != null)
				OnBallInteraction(this);
		}

		void FixedUpdate()
		{
			// Frozen or stunned states (ControlsEnabled false) and the fart state
			// (OnlyKickEnabled) skip all movement and jumping here.
			if (ControlsEnabled && !OnlyKickEnabled)
			{
				// Left wins when both actions are set; each physics step adds an impulse of
				// StrideAcceleration along x.
				if (LeftAction)
				{
					_helperForceVector.Set(-PlayerStatsHolder.PlayerStats.StrideAcceleration, 0);
					_rigidBody.AddForce(_helperForceVector, ForceMode2D.Impulse);
				}
				else if (RightAction)
				{
					_helperForceVector.Set(PlayerStatsHolder.PlayerStats.StrideAcceleration, 0);
					_rigidBody.AddForce(_helperForceVector, ForceMode2D.Impulse);
				}

				float velocity = _rigidBody.velocity.x;
				// The clamp caps x speed and keeps y; for example, with StrideMaxVelocity 5, vx
				// 6.2 becomes 5 and -7 becomes -5.
				if (Mathf.Abs(velocity) > PlayerStatsHolder.PlayerStats.StrideMaxVelocity)
				{
					if (velocity > 0)
					{
						_helperForceVector.Set(PlayerStatsHolder.PlayerStats.StrideMaxVelocity, _rigidBody.velocity.y);
						_rigidBody.velocity = _helperForceVector;
					}
					else
					{
						_helperForceVector.Set(-PlayerStatsHolder.PlayerStats.StrideMaxVelocity, _rigidBody.velocity.y);
						_rigidBody.velocity = _helperForceVector;
					}
				}

				if (JumpAction)
				{
					SoundManager.PlaySFX(SoundModel.Instance.Jump, false);
					// Zeroing vertical speed first makes the jump independent of any current fall
					// or rise.
					_rigidBody.velocity = _rigidBody.velocity.WithY(0);
					_helperForceVector.Set(0, PlayerStatsHolder.PlayerStats.JumpHeight);
					// Uses the default ForceMode2D.Force, applied for this one step only.
					_rigidBody.AddForce(_helperForceVector);
					// Cleared so that further physics steps before the next Update do not jump
					// again from the same request.
					JumpAction = false;
					JumpPressed = false;
				}
			}
		}

		/// <summary>
		/// Removes both the current effect and the current ability first, so the previous changes
		/// are undone before this effect's changes are applied.
		/// </summary>
		public void ApplyPowerUpEffect(Effect effect)
		{
			RemoveCurrentEffect(effect.Type);
			RemoveCurrentAbility();
			ActiveEffect = effect;

			// Each renderer is shown only when both the renderer and its matching sprite exist.
			if (EffectSpriteRenderer != null && effect.IconSprite != null)
			{
				EffectSpriteRenderer.sprite = effect.IconSprite;
				EffectSpriteRenderer.enabled = true;
			}

			if (OverlayEffectSpriteRenderer != null && effect.OverlayIconSprite != null)
			{
				OverlayEffectSpriteRenderer.sprite = effect.OverlayIconSprite;
				OverlayEffectSpriteRenderer.enabled = true;
			}

			switch (ActiveEffect.Type)
			{
				case EffectType.Freeze:
					SoundManager.PlaySFX(SoundModel.Instance.EffectIce, false);

					if (AbilityButton != null && ControlType != PlayerControlType.AI)
					{
						AbilityButton.DisableButton();
					}

					// This also makes JumpEnabled and KickEnabled false and stops FixedUpdate
					// movement until the effect ends.
					ControlsEnabled = false;

					if (PlayerAnimationController != null)
					{
						PlayerAnimationController.IsAnimating = false;
						PlayerAnimationController.IsHeadTracking = false;
					}
					break;
				case EffectType.JumpOff:
					SoundManager.PlaySFX(SoundModel.Instance.EffectBubblegum, false);
					PlayerStatsHolder.PlayerStats.SpeedBoost = 0.5f;
					_jumpEnabled = false;
					break;
				case EffectType.JumpUp:
					SoundManager.PlaySFX(SoundModel.Instance.EffectJump, false);
					PlayerStatsHolder.PlayerStats.JumpBoost = ActiveEffect.EffectStrength;
					break;
				case EffectType.KickOff:
					SoundManager.PlaySFX(SoundModel.Instance.EffectGypsum, false);
					_kickEnabled = false;

					PlayerStatsHolder.PlayerStats.JumpBoost = ActiveEffect.EffectStrength;
					PlayerStatsHolder.PlayerStats.SpeedBoost = 0.5f;
					PlayerStatsHolder.PlayerStats.JumpBoost = 0.5f;

					if (PlayerAnimationController != null)
					{
						if (AvatarController != null)
						{
							AvatarController.ResetHandRotation();
						}
						PlayerAnimationController.IsAnimating = false;
					}
					break;
				case EffectType.KickUp:
					SoundManager.PlaySFX(SoundModel.Instance.EffectStrength, false);
					PlayerStatsHolder.PlayerStats.KickBoost = ActiveEffect.EffectStrength;
					break;
				case EffectType.SpeedDown:
					SoundManager.PlaySFX(SoundModel.Instance.EffectSlime, false);
					PlayerStatsHolder.PlayerStats.SpeedBoost = ActiveEffect.EffectStrength;
					PlayerStatsHolder.PlayerStats.SpeedBoost = 0.5f;
					PlayerStatsHolder.PlayerStats.JumpBoost = 0.5f;
					break;
				case EffectType.SpeedUp:
					SoundManager.PlaySFX(SoundModel.Instance.EffectSpeed, false);
					PlayerStatsHolder.PlayerStats.SpeedBoost = ActiveEffect.EffectStrength;
					break;
			}

			// The timer starts after the switch; for example, a Duration of 5 ends the effect
			// after about 5 seconds of unpaused frames.
			_effectRemainingTime = ActiveEffect.Duration;

			// The handle is kept so RemoveCurrentEffect can stop the countdown early.
			_effectExpirationCoroutine = StartCoroutine(EffectExpirationCoroutine());
		}

		/// <summary>
		/// Does nothing when no effect is active. Otherwise it stops the timer first so it cannot
		/// remove a later effect, resets the three boosts to 1, undoes the flag and animation
		/// changes for the effect's type and hides both icons.
		/// </summary>
		public void RemoveCurrentEffect(EffectType newEffectType = EffectType.None)
		{
			if (ActiveEffect != null)
			{
				if (_effectExpirationCoroutine != null)
				{
					StopCoroutine(_effectExpirationCoroutine);
					_effectExpirationCoroutine = null;
				}

				// All boosts return to 1 whichever effect was active, so the stat resets in the
				// switch below only repeat this.
				PlayerStatsHolder.PlayerStats.SpeedBoost = 1.0f;
				PlayerStatsHolder.PlayerStats.JumpBoost = 1.0f;
				PlayerStatsHolder.PlayerStats.KickBoost = 1.0f;

				switch (ActiveEffect.Type)
				{
					case EffectType.Freeze:
						if (AbilityButton != null && ControlType != PlayerControlType.AI)
						{
							AbilityButton.EnableButton();
						}

						ControlsEnabled = true;

						if (PlayerAnimationController != null)
						{
							PlayerAnimationController.IsAnimating = true;
							PlayerAnimationController.IsHeadTracking = true;
						}
						break;
					case EffectType.JumpOff:
						_jumpEnabled = true;
						break;
					case EffectType.JumpUp:
						PlayerStatsHolder.PlayerStats.JumpBoost = 1.0f;
						break;
					case EffectType.KickOff:
						_kickEnabled = true;

						PlayerStatsHolder.PlayerStats.JumpBoost = 1.0f;

						if (PlayerAnimationController != null)
						{
							PlayerAnimationController.IsAnimating = true;
						}
						break;
					case EffectType.KickUp:
						PlayerStatsHolder.PlayerStats.KickBoost = 1.0f;
						break;
					case EffectType.SpeedUp:
					case EffectType.SpeedDown:
						PlayerStatsHolder.PlayerStats.SpeedBoost = 1.0f;
						break;
				}

				if (EffectSpriteRenderer != null)
				{
					EffectSpriteRenderer.enabled = false;
				}
				if (OverlayEffectSpriteRenderer != null)
				{
					OverlayEffectSpriteRenderer.enabled = false;
				}

				ActiveEffect = null;
			}
		}

		/// <summary>
		/// Counts down by frame time only while not paused; once the time drops below zero, it
		/// removes the effect and ends.
		/// </summary>
		private IEnumerator EffectExpirationCoroutine()
		{
			while (true)
			{
				if (!EffectExpirationPaused)
				{
					_effectRemainingTime -= Time.deltaTime;

					if (_effectRemainingTime < 0)
					{
						RemoveCurrentEffect(EffectType.None);
						break;
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Clears any effect and ability first, like ApplyPowerUpEffect. Type None still runs the
		/// timer with its Duration, and any unlisted type throws before the timer starts.
		/// </summary>
		public void ApplyAbility(Ability ability)
		{
			RemoveCurrentEffect(EffectType.None);
			RemoveCurrentAbility();
			ActiveAbility = ability;

			switch (ability.Type)
			{
				case AbilityType.None:
					break;
				case AbilityType.Farts:
					OnlyKickEnabled = true;
					_abilityCoroutine = ApplyFartAbility();
					// The particles spawn 0.3 below the player and are parented to it so they
					// follow.
					_fartParticles = Instantiate(FartParticlesPrefab.gameObject, transform.position.WithY(transform.position.y - 0.3f),
						Quaternion.identity, gameObject.transform);
					StartCoroutine(_abilityCoroutine);
					break;
				case AbilityType.Boxer:
					if (AbilityButton != null && ControlType != PlayerControlType.AI)
					{
						AbilityButton.DisableButton();
					}

					if (LookController != null)
					{
						LookController.LookDown();
						LookController.enabled = false;
					}

					ShowStunStars();
					// Stops current motion; with controls off, FixedUpdate adds no new force.
					GetComponent<Rigidbody2D>().velocity = Vector3.zero;
					ControlsEnabled = false;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			_abilityRemainingTime = ActiveAbility.Duration;

			_abilityExpirationCoroutine = StartCoroutine(AbilityExpirationCoroutine());
		}

		/// <summary>
		/// Does nothing when no ability is active. Otherwise it stops the timer, undoes the
		/// type-specific changes and clears both the stored enumerator and ActiveAbility.
		/// </summary>
		public void RemoveCurrentAbility()
		{
			if (ActiveAbility != null)
			{
				if (_abilityExpirationCoroutine != null)
				{
					StopCoroutine(_abilityExpirationCoroutine);
					_abilityExpirationCoroutine = null;
				}
				switch (ActiveAbility.Type)
				{
					case AbilityType.None:
						break;
					case AbilityType.Farts:
						if (_fartParticles != null)
						{
							_fartParticles.GetComponent<ParticleSystem>().Stop();
							// Emission stops now, but the object is destroyed only after 2
							// seconds, so already emitted particles can play out.
							Destroy(_fartParticles.gameObject, 2);
						}

						OnlyKickEnabled = false;
						StopCoroutine(_abilityCoroutine);
						break;
					case AbilityType.Boxer:
						if (AbilityButton != null && ControlType != PlayerControlType.AI)
						{
							AbilityButton.EnableButton();
						}

						if (LookController != null)
						{
							LookController.enabled = true;
						}

						HideStunStars();
						ControlsEnabled = true;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				_abilityCoroutine = null;
				ActiveAbility = null;
			}
		}

		/// <summary>
		/// Sets hit as a one-frame pulse: StopHitAnimation clears it at the end of the frame.
		/// </summary>
		public void PlayHitAnimation()
		{
			if (PlayerHitAnimationController != null)
			{
				PlayerHitAnimationController.SetBool("hit", true);
				StartCoroutine(StopHitAnimation());
			}
		}

		IEnumerator StopHitAnimation()
		{
			yield return new WaitForEndOfFrame();
			PlayerHitAnimationController.SetBool("hit", false);
		}

		/// <summary>
		/// Uses the same countdown as the effect timer and also honours EffectExpirationPaused.
		/// </summary>
		private IEnumerator AbilityExpirationCoroutine()
		{
			while (true)
			{
				if (!EffectExpirationPaused)
				{
					_abilityRemainingTime -= Time.deltaTime;

					if (_abilityRemainingTime < 0)
					{
						RemoveCurrentAbility();
						break;
					}
				}

				yield return null;
			}
		}

		private IEnumerator ApplyFartAbility()
		{
			while (true)
			{
				// Force is applied only below FartMaxHeight and is scaled by frame time; with the
				// default -0.6, the player is pushed at y -1 but not at y -0.5.
				if (transform.position.y < FartMaxHeight)
				{
					_rigidBody.AddForce(transform.up * FartForce * Time.deltaTime);

					// This check runs only while below the height; RemoveCurrentAbility also stops
					// this coroutine directly.
					if (ActiveAbility == null)
						break;
				}

				yield return null;
			}
		}

		void ShowStunStars()
		{
			if (StunStarsPrefab != null)
			{
				// Needs a PlayerAvatarSpriteView on this object whenever a stars prefab is set;
				// the stars sit 0.6 above the head and are parented to the player.
				var headSpriteCenter = GetComponent<PlayerAvatarSpriteView>().Head.transform.position;
				var position = headSpriteCenter.WithY(headSpriteCenter.y + 0.6f);
				_stunStars = (GameObject)GameObject.Instantiate(StunStarsPrefab, position, Quaternion.identity, transform);
			}
		}

		void HideStunStars()
		{
			if (_stunStars != null)
			{
				Destroy(_stunStars);
			}
		}

		void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.green;
			// Draws the inherited ResetPosition at this object's z, sized like the BoxCollider2D
			// on the child named bodyCollider, which must exist.
			Vector3 resetPosition = new Vector3(ResetPosition.x, ResetPosition.y, transform.position.z);
			Gizmos.DrawWireCube(resetPosition, transform.Find("bodyCollider").GetComponent<BoxCollider2D>().size);
		}
	}
}
