/*
 * Controls one physics-driven soccer player. Each frame, Update runs the SoccerPlayerInteligence,
 * copies its control flags into the action properties, advances the KickCalculator and feeds the
 * animators. FixedUpdate then turns those actions into impulses, a horizontal speed clamp and
 * jumps. Ball hits and kicks play a sound and raise OnBallInteraction, and a body collision with
 * the ball also raises OnBallCollision. Power-up effects and abilities exclude each other, because
 * applying either first removes both. Each one changes flags or stat boosts, and a per-frame
 * countdown coroutine undoes those changes through the matching Remove method when it runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Assets.Scripts.AI;
using Assets.Scripts.AI.Soccer;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.LeveledCards.Player;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.LeveledCards.Stats;
using Assets.Scripts.Objects.PowerUp;
using UnityEngine;

namespace Assets.Scripts.Objects.Player
{
    public class PlayerController: Phys2DObjectController, IPlayerStateProvider
    {
        
        /// <summary>
        /// Handlers receive the controller that kicked or touched the ball, so one handler can
        /// serve several players.
        /// </summary>
        public delegate void OnBallInteractionAction(PlayerController plController);
        
        /// <summary>
        /// The arguments come from the first contact of the collision: the negated contact normal,
        /// the ball's velocity and the contact point.
        /// </summary>
        public delegate void OnBallCollisionAction(Vector2 reflectNormal, Vector2 ballVelocity, Vector2 contactPoint);

        /// <summary>
        /// Master switch for player input. JumpEnabled and KickEnabled are both ANDed with it, and
        /// FixedUpdate skips all movement while it is false. The Freeze effect and the Boxer
        /// ability clear it, and their removal sets it back to true.
        /// </summary>
        [SerializeField]
        [DisableInInspector]
        private bool _controlsEnabled;
        
        /// <summary>
        /// While true, FixedUpdate applies no stride, clamp or jump. Kicking in Update still works.
        /// Only the Farts ability sets it, and only its removal clears it.
        /// </summary>
        [DisableInInspector]
        public bool OnlyKickEnabled = false;

        /// <summary>
        /// Cleared by the JumpOff effect and set again when that effect is removed.
        /// </summary>
        [SerializeField] [DisableInInspector] private bool _jumpEnabled = true;
        
        /// <summary>
        /// Cleared by the KickOff effect and set again when that effect is removed.
        /// </summary>
        [SerializeField] [DisableInInspector] private bool _kickEnabled = true;

        public LayerMask GroundLayer;
        
        private CardID _cardID;

        public SpriteRenderer EffectSpriteRenderer;
        public SpriteRenderer OverlayEffectSpriteRenderer;
        
        public PlayerAvatarController AvatarController;
        public PlayerAnimationController PlayerAnimationController;
        public LookAt2DController LookController;

        public AbilityButton AbilityButton;
        
        public Animator PlayerKickAnimationController;
        public Animator PlayerHitAnimationController;

        public ParticleSystem FartParticlesPrefab;
        public GameObject StunStarsPrefab;
        /// <summary>
        /// World-space Y below which the fart coroutine pushes the player upward.
        /// </summary>
        public float FartMaxHeight = -0.6f;
        /// <summary>
        /// Multiplied by Time.deltaTime each frame in ApplyFartAbility, so the push per frame
        /// scales with frame time.
        /// </summary>
        public float FartForce = 100;

        /// <summary>
        /// Pauses both countdowns, the effect one and the ability one, since both coroutines check
        /// this same flag.
        /// </summary>
        [HideInInspector]
        public bool EffectExpirationPaused;

        /// <summary>
        /// Seconds left, reduced by Time.deltaTime once per frame in the expiration coroutines;
        /// expiry happens once it drops below zero.
        /// </summary>
        private float _effectRemainingTime;
        private float _abilityRemainingTime;

        private int _inputChannel = 1;

        /// <summary>
        /// Set and cleared by trigger contacts with Ground-tagged objects. It is a single flag, not
        /// a count, so leaving any one Ground trigger clears it.
        /// </summary>
        private bool _onGround;

        /// <summary>
        /// Scratch vector reused for every force and velocity written in FixedUpdate.
        /// </summary>
        private Vector2 _helperForceVector;

        public SoccerPlayerInteligence SoccerPlayerInteligence;

        public KickCalculator KickCalculator;

        /// <summary>
        /// Keeps the fart iterator so RemoveCurrentAbility can stop that exact coroutine.
        /// </summary>
        private IEnumerator _abilityCoroutine;

        /// <summary>
        /// Handles kept so removal can stop a countdown early, before it would have expired on its
        /// own.
        /// </summary>
        private Coroutine _effectExpirationRoutine;
        private Coroutine _abilityExpirationRoutine;

        private GameObject _fartParticles;
        private GameObject _stunStars;

        public CardID CardID
        {
            get { return _cardID;}
            set { SetCardID(value);}
        }
        
        /// <summary>
        /// Assigned in Awake to the SoccerPlayerInteligence, so stats and controls come from the
        /// same object; its PlayerStats supply stride, jump and boost values.
        /// </summary>
        public IPlayerStatsHolder PlayerStatsHolder { get; set; }

        public event OnBallInteractionAction OnBallInteraction;
        public event OnBallCollisionAction OnBallCollision;

        public bool ControlsEnabled
        {
            get
            {
                return _controlsEnabled;
            }
            set 
            {
                _controlsEnabled = value;
                
            }
        }

        public bool JumpEnabled
        {
            get { return _jumpEnabled && ControlsEnabled; }
        }

        public bool KickEnabled
        {
            get { return _kickEnabled && ControlsEnabled; }
        }
        
        public Effect ActiveEffect { get; private set; }
        
        public Ability.Ability ActiveAbility { get; private set; }

        /// <summary>
        /// Written in Update and read in FixedUpdate, which can run zero or several times between
        /// frames.
        /// </summary>
        public bool LeftAction { get; private set; }
        public bool RightAction { get; private set; }
        public bool KickAction { get; private set; }
        /// <summary>
        /// Latched with OR in Update and cleared only at the end of FixedUpdate, so a request from
        /// any frame survives until the next physics step.
        /// </summary>
        public bool JumpAction { get; private set; }
        public bool AbilityAction { get; private set; }

        /// <summary>
        /// Combines the kick permission with the calculator's range flag, so this is false while
        /// kicking is disabled even when the ball is near.
        /// </summary>
        public bool InKickRange
        {
            get { return KickEnabled && KickCalculator.InRange; }
        }

        public Vector3 Position => LocalPosition;

        private void SetCardID(CardID cardID)
        {
            _cardID = cardID;
        }

        /// <summary>
        /// Wiring PlayerStatsHolder here, before any Update, keeps the first Update and FixedUpdate
        /// from reading a null stats holder.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            PlayerStatsHolder = SoccerPlayerInteligence;
            _helperForceVector = new Vector2();
        }

        // Use this for initialization
        private void Start ()
        {
            // Hides the effect icons only if no effect was applied before Start, so an earlier
            // ApplyPowerUpEffect keeps its icons visible.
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
	
        // Update is called once per frame
        private void Update () {
            // Reach is refreshed only while kicking is allowed, using the current stats, before
            // the intelligence decides on this frame's controls.
            if (KickEnabled)
            {
                KickCalculator.UpdateReach(this, PlayerStatsHolder);
            }

            // Think must run before the reads below, since they take its freshly computed
            // Controls.
            SoccerPlayerInteligence.Think();
            LeftAction = SoccerPlayerInteligence.Controls.MoveLeft;
            RightAction = SoccerPlayerInteligence.Controls.MoveRight;
            KickAction = KickEnabled && SoccerPlayerInteligence.Controls.Kick;
            // A jump is requested only when a jump press coincides with ground contact in the same
            // frame; pressing in the air is not buffered.
            JumpAction |= JumpEnabled && _onGround && SoccerPlayerInteligence.Controls.Jump;
            AbilityAction = SoccerPlayerInteligence.Controls.Ability;

            if (KickEnabled)
            {
                // Returns true when this frame's kick reached the ball, which then triggers the
                // kick sound and OnBallInteraction.
                bool hit = KickCalculator.UpdateKick(this, SoccerPlayerInteligence.Controls, PlayerStatsHolder);

                if (hit)
                {
                    PlayerKickedTheBall();
                }   
            }

            if (PlayerAnimationController != null)
            {
                // The animator receives the magnitude of horizontal speed, so left and right play
                // the same run, but signed vertical speed, so rising and falling differ.
                PlayerAnimationController.AbsSpeedX = Mathf.Abs(_rigidBody.velocity.x);
                PlayerAnimationController.SpeedY = _rigidBody.velocity.y;
            }

            // The kick bool mirrors KickAction every frame, so the animation is reset on the first
            // frame without a kick.
            if (KickAction)
            {
                if (PlayerKickAnimationController != null)
                {  
                    PlayerKickAnimationController.SetBool("kick" , true);
                } 
            }
            else                    
            {
                if (PlayerKickAnimationController != null)
                {  
                    PlayerKickAnimationController.SetBool("kick" , false);
                }
            }   
        }
        
        private void OnCollisionEnter2D(Collision2D other)
        {
            // Body contact with the ball counts as an interaction too: it plays the kick sound and
            // raises OnBallInteraction before OnBallCollision.
            if (other.gameObject.CompareTag("Ball"))
            {
                PlayerKickedTheBall();
                // Only the first contact point is used; any further contacts of the same collision
                // are ignored.
                Vector2 normalVector = other.contacts[0].normal;
                Vector2 invertedNormal = new Vector2(-normalVector.x, -normalVector.y);
                
                if (OnBallCollision != null)
                {
                    OnBallCollision(invertedNormal, other.rigidbody.velocity, other.contacts[0].point);
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Ground"))
            {
                _onGround = true;
            }            
        }
        
        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Ground"))
            {
                _onGround = false;
            }
        }

        /// <summary>
        /// Public so other code can report a kick; it plays the sound and raises OnBallInteraction
        /// with this controller.
        /// </summary>
        public void PlayerKickedTheBall()
        {
            SoundManager.PlaySFX(SoundModel.Instance.BallKick);

            if (OnBallInteraction != null)
            {
                OnBallInteraction(this);
            }
        }

        private void FixedUpdate()
        {
            // Movement, the speed clamp and jumping all need controls on and kick-only mode off.
            if (ControlsEnabled && !OnlyKickEnabled)
            {
                // Left takes priority when both directions are pressed.
                if (LeftAction)
                {
                    // A StrideAcceleration impulse is added on every physics step while a
                    // direction is held, so acceleration depends on the fixed step rate.
                    _helperForceVector.Set(-PlayerStatsHolder.PlayerStats.StrideAcceleration, 0);
                    _rigidBody.AddForce(_helperForceVector, ForceMode2D.Impulse);               
                }
                else if (RightAction)
                {
                    _helperForceVector.Set(PlayerStatsHolder.PlayerStats.StrideAcceleration, 0);
                    _rigidBody.AddForce(_helperForceVector, ForceMode2D.Impulse);   
                }

                float xVelocity = _rigidBody.velocity.x;
                
                // Clamps horizontal speed to plus or minus StrideMaxVelocity and keeps vertical
                // speed. For example, with a max of 5, an x velocity of -7.2 becomes -5.
                if (Mathf.Abs(xVelocity) > PlayerStatsHolder.PlayerStats.StrideMaxVelocity)
                {
                    if (xVelocity > 0)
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
                    SoundManager.PlaySFX(SoundModel.Instance.Jump);
                    
                    // Zeroing vertical speed first makes the jump force give the same lift whether
                    // the player was rising or falling. AddForce uses the default Force mode, so
                    // JumpHeight acts as a force for one step, not as an impulse.
                    _rigidBody.velocity = _rigidBody.velocity.WithY(0);
                    _helperForceVector.Set(0, PlayerStatsHolder.PlayerStats.JumpHeight);
                    _rigidBody.AddForce(_helperForceVector);
                }
            }

            // Clears the request latched in Update, so one press yields one jump, and a request
            // that could not be applied this step is dropped rather than kept for later.
            JumpAction = false;
        }

        /// <summary>
        /// Removes any current effect and ability first, so at most one of them is active. It then
        /// shows the icons, applies the type-specific changes and starts the countdown. effect must
        /// not be null.
        /// </summary>
        public void ApplyPowerUpEffect(Effect effect)
        {
            RemoveCurrentEffect(effect.Type);
            RemoveCurrentAbility();
            
            ActiveEffect = effect;

            // Each icon is shown only if both its renderer and its sprite exist; otherwise it
            // stays hidden as RemoveCurrentEffect left it.
            if(EffectSpriteRenderer != null && effect.IconSprite != null)
            {
                EffectSpriteRenderer.sprite = effect.IconSprite;
                EffectSpriteRenderer.enabled = true;
            }
            
            if(OverlayEffectSpriteRenderer != null && effect.OverlayIconSprite != null)
            {
                OverlayEffectSpriteRenderer.sprite = effect.OverlayIconSprite;
                OverlayEffectSpriteRenderer.enabled = true;
            }
            
            // Each case changes state that the matching case in RemoveCurrentEffect restores; a
            // new type needs both halves.
            switch (ActiveEffect.Type)
            {
                case EffectType.Freeze:
                    SoundManager.PlaySFX(SoundModel.Instance.EffectIce);
                    
                    if (AbilityButton != null)
                    {
                        AbilityButton.DisableButton();
                    }

                    // Turning controls off also turns off JumpEnabled and KickEnabled, so a frozen
                    // player neither moves, jumps nor kicks.
                    ControlsEnabled = false;
                    
                    if (PlayerAnimationController != null)
                    {
                        PlayerAnimationController.IsAnimating = false;
                        PlayerAnimationController.IsHeadTracking = false;
                    }                    
                    break;
                
                case EffectType.JumpOff:
                    SoundManager.PlaySFX(SoundModel.Instance.EffectBubblegum);

                    // JumpOff uses a fixed speed factor of 0.5, not EffectStrength.
                    PlayerStatsHolder.PlayerStats.SpeedBoost = 0.5f;
                    _jumpEnabled = false;
                    break;
                
                case EffectType.JumpUp:
                    SoundManager.PlaySFX(SoundModel.Instance.EffectJump);
                    PlayerStatsHolder.PlayerStats.JumpBoost = ActiveEffect.EffectStrength;
                    break;
                
                case EffectType.KickOff:
                    SoundManager.PlaySFX(SoundModel.Instance.EffectGypsum);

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
                    SoundManager.PlaySFX(SoundModel.Instance.EffectStrength);
                    PlayerStatsHolder.PlayerStats.KickBoost = ActiveEffect.EffectStrength;
                    break;
                
                case EffectType.SpeedDown:
                    SoundManager.PlaySFX(SoundModel.Instance.EffectSlime);

                    PlayerStatsHolder.PlayerStats.SpeedBoost = ActiveEffect.EffectStrength;
                    PlayerStatsHolder.PlayerStats.SpeedBoost = 0.5f; 
                    PlayerStatsHolder.PlayerStats.JumpBoost = 0.5f;
                    break;
                
                case EffectType.SpeedUp:
                    SoundManager.PlaySFX(SoundModel.Instance.EffectSpeed);
                    PlayerStatsHolder.PlayerStats.SpeedBoost = ActiveEffect.EffectStrength;
                    break;
            }
            
            // StartCoroutine runs the coroutine up to its first yield right away, so the first
            // deltaTime is subtracted during this call; a Duration of 0 can expire before this
            // method returns.
            _effectRemainingTime = ActiveEffect.Duration;
            _effectExpirationRoutine = StartCoroutine(EffectExpirationCoroutine());
        }

        /// <summary>
        /// Does nothing when no effect is active. Otherwise it stops the countdown, restores stats
        /// and flags for the active type, hides the icons and clears ActiveEffect.
        /// </summary>
        public void RemoveCurrentEffect(EffectType newEffectType = EffectType.None)
        {
            if (ActiveEffect != null)
            {
                if (_effectExpirationRoutine != null)
                {
                    StopCoroutine(_effectExpirationRoutine);
                    _effectExpirationRoutine = null;
                }

                // All three boosts return to 1 whichever effect was active.
                PlayerStatsHolder.PlayerStats.SpeedBoost = 1;
                PlayerStatsHolder.PlayerStats.JumpBoost = 1;
                PlayerStatsHolder.PlayerStats.KickBoost = 1;

                switch (ActiveEffect.Type)
                {
                    case EffectType.Freeze:
                        if (AbilityButton != null)
                        {
                            AbilityButton.EnableButton();
                        }
                        
                        ControlsEnabled = true;
                        
                        if (PlayerAnimationController != null)
                        {
                            PlayerAnimationController.IsAnimating = true;
                            PlayerAnimationController.IsHeadTracking = true;
                        }                        break;
                    
                    case EffectType.JumpOff:
                        _jumpEnabled = true;
                        break;
                    
                    case EffectType.JumpUp:
                        PlayerStatsHolder.PlayerStats.JumpBoost = 1;
                        break;
                    
                    case EffectType.KickOff:
                        _kickEnabled = true;
                        PlayerStatsHolder.PlayerStats.JumpBoost = 1;
                        if (PlayerAnimationController != null)
                        {
                            PlayerAnimationController.IsAnimating = true;
                        }
                        break;
                    
                    case EffectType.KickUp:
                        PlayerStatsHolder.PlayerStats.KickBoost = 1;
                        break;
                    
                    case EffectType.SpeedUp:
                    case EffectType.SpeedDown:
                        PlayerStatsHolder.PlayerStats.SpeedBoost = 1;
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
        /// Ends itself by calling RemoveCurrentEffect once time runs out. While
        /// EffectExpirationPaused is set, the remaining time is frozen.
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
                        RemoveCurrentEffect();
                        break;    
                    }
                }

                yield return null;
            }
        }
        
        /// <summary>
        /// Like ApplyPowerUpEffect, it clears both the effect and the ability first. An unknown
        /// ability type throws after that clearing and after ActiveAbility is set, and no countdown
        /// is started.
        /// </summary>
        public void ApplyAbility(Ability.Ability ability)
        {
            RemoveCurrentEffect();
            RemoveCurrentAbility();
            
            ActiveAbility = ability;

            switch (ability.Type)
            {
                case AbilityType.None:
                    break;
                
                case AbilityType.Farts:
                    // Kick-only mode blocks walking and jumping while the coroutine lifts the
                    // player. The particles are parented to the player, 0.3 units below its
                    // position, so they follow it.
                    OnlyKickEnabled = true;
                    _abilityCoroutine = ApplyFartAbility();
                    _fartParticles = Instantiate(
                        FartParticlesPrefab.gameObject, 
                        transform.position.WithY(transform.position.y - 0.3f), 
                        Quaternion.identity, 
                        gameObject.transform);
                    StartCoroutine(_abilityCoroutine);         
                    break;
                
                case AbilityType.Boxer:
                    if (AbilityButton != null)
                    {
                        AbilityButton.DisableButton();    
                    }

                    if (LookController != null)
                    {
                        LookController.LookDown();
                        LookController.enabled = false;
                    }
                    
                    ShowStunStars();
                    // Boxer stuns the player: its velocity is zeroed, input is disabled and stars
                    // appear above the head until the ability is removed.
                    GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    ControlsEnabled = false;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Uses the same per-frame countdown pattern as effects, paused by the same flag.
            _abilityRemainingTime = ActiveAbility.Duration;
            _abilityExpirationRoutine = StartCoroutine(AbilityExpirationCoroutine());
        }

        /// <summary>
        /// Does nothing when no ability is active. Otherwise it stops the countdown, undoes the
        /// type-specific changes and clears the stored coroutine and ActiveAbility.
        /// </summary>
        public void RemoveCurrentAbility()
        {
            if (ActiveAbility != null)
            {
                if (_abilityExpirationRoutine != null)
                {
                    StopCoroutine(_abilityExpirationRoutine);
                    _abilityExpirationRoutine = null;
                }

                switch (ActiveAbility.Type)
                {
                    case AbilityType.None:
                        break;
                    
                    case AbilityType.Farts:
                        if (_fartParticles != null)
                        {
                            // Emission stops at once, but the object is destroyed 2 seconds later,
                            // which gives particles already emitted time to finish.
                            _fartParticles.GetComponent<ParticleSystem>().Stop();
                            Destroy(_fartParticles.gameObject, 2f);    
                        }

                        OnlyKickEnabled = false;
                        // Stops the lift coroutine explicitly, since that coroutine checks
                        // ActiveAbility only while the player is below FartMaxHeight.
                        StopCoroutine(_abilityCoroutine);
                        break;
                    
                    case AbilityType.Boxer:
                        if (AbilityButton != null)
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
        /// Sets "hit" and clears it at the end of the frame, so the animator sees a one-frame
        /// pulse.
        /// </summary>
        public void PlayHitAnimation()
        {
            if (PlayerHitAnimationController != null)
            {
                PlayerHitAnimationController.SetBool("hit", true);
                StartCoroutine(StopHitAnimation());
            }
        }

        private IEnumerator StopHitAnimation()
        {
            yield return new WaitForEndOfFrame();
            PlayerHitAnimationController.SetBool("hit", false);
        }
        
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

        /// <summary>
        /// Pushes along the player's up direction only while it is below FartMaxHeight. For
        /// example, FartForce 100 at a deltaTime of 0.016 adds a force of 1.6 that frame.
        /// </summary>
        private IEnumerator ApplyFartAbility()
        {
            while (true)
            {
                if (transform.position.y < FartMaxHeight)
                {
                    _rigidBody.AddForce(transform.up * FartForce * Time.deltaTime);

                    if (ActiveAbility == null)
                    {
                        break;
                    }
                }
                
                yield return null;
            }
        }

        /// <summary>
        /// Spawns the stars 0.6 units above the head of the PlayerAvatarSpriteView on this object
        /// and parents them to the player. That component must be present whenever the prefab is
        /// set.
        /// </summary>
        private void ShowStunStars()
        {
            if (StunStarsPrefab != null)
            {
                Vector3 headPos = GetComponent<PlayerAvatarSpriteView>().Head.transform.position;
                Vector3 pos = headPos.WithY(headPos.y + 0.6f);
        
                _stunStars = Instantiate(StunStarsPrefab, pos, Quaternion.identity, transform);
            }
        }

        private void HideStunStars()
        {
            if (_stunStars != null)
            {
                Destroy(_stunStars);
            }
        }

        /// <summary>
        /// In the editor, draws the player's reset position as a box the size of the child
        /// "bodyCollider"; that child and its BoxCollider2D must exist.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Vector3 pos = new Vector3(ResetPosition.x, ResetPosition.y, transform.position.z);
            Gizmos.DrawWireCube(pos, transform.Find("bodyCollider").GetComponent<BoxCollider2D>().size);
        }
    }
}
