/*
 * Runs the match's extras each frame while MatchManager is in the Playing state: it charges and
 * fires each side's ability, then counts down to spawning a pick-up from the active preset. Ball
 * touches reported by both player controllers set LastTouchPlayer. When a pick-up is hit, its
 * effect goes to that player or to his opponent, unless the target's shield takes it. MatchManager
 * and its two controllers must be assigned before the component is enabled, since OnEnable
 * subscribes to them. InstantiateAbilities must run before any ability charges, because a side
 * without an ability object is skipped.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Objects.PowerUp;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts.SoccerMatchManager
{
    /// <summary>
    /// Runs everything of a match besides the ball and the players' own moves: it spawns the
    /// pick-ups and gives their effect to the player who touched the ball last (or to his
    /// opponent), unless a shield blocks it, and it charges and fires each player's ability.
    /// Player 1 and provider 1 are the left player (Card1Setup), player 2 the right one.
    /// </summary>
    public class PowerUpManager : MonoBehaviour
    {
        #region Unity public fields
        public MatchManager MatchManager;
        public PowerUpController PowerUpPrefab;

        /// <summary>
        /// Indexed by side: GetShieldDataProvider gives provider 1 for the left controller and
        /// provider 2 for any other.
        /// </summary>
        public ShieldDataProvider PlayerShieldDataProvider1 = new ShieldDataProvider();
        public ShieldDataProvider PlayerShieldDataProvider2 = new ShieldDataProvider();

        public AbilityCharger PlayerAbilityCharger1;
        public AbilityCharger PlayerAbilityCharger2;

        /// <summary>
        /// The scene's preset, used when a level names none.
        /// </summary>
        public PowerUpPreset DefaultPowerUpPreset;
        #endregion

        /// <summary>
        /// Spawning stops while this many pick-ups are alive; with 0, no pick-up ever spawns,
        /// because a count is always at least 0.
        /// </summary>
        public int MaxActivePowerUps;
        /// <summary>
        /// Spawn heights are added to this, and each pick-up is given it as well.
        /// </summary>
        public float FloorY;
        public int CurrentLevel;
        public bool SpawningAllowed;

        private PowerUpPreset _powerUpPreset;
        private readonly List<PowerUpController> _activePowerUps = new List<PowerUpController>();
        /// <summary>
        /// A negative value means no delay is drawn yet. It also stays negative after each spawn
        /// attempt, successful or not, so the next frame draws a fresh delay.
        /// </summary>
        private float _spawnCountdown = -1f;

        /// <summary>
        /// The inactive ability objects for the left (1) and right (2) sides; null when that side
        /// has no ability, which makes UpdateAbility skip it.
        /// </summary>
        private GameObject _ability1;
        private GameObject _ability2;

        public PowerUpPreset PowerUpPreset
        {
            // Setting null brings back the scene's default.
            get { return _powerUpPreset != null ? _powerUpPreset : DefaultPowerUpPreset; }
            set { _powerUpPreset = value; }
        }

        /// <summary>
        /// Stays null until the first touch and after ResetLastTouchPlayerState; while null,
        /// pick-up hits are ignored.
        /// </summary>
        public PlayerController LastTouchPlayer { get; private set; }

        public int RightPlayerPowerUpsCollected { get; private set; }

        public int RightPlayerAbilityUsed { get; private set; }

        #region Unity
        private void OnEnable()
        {
            // One handler serves both sides, because the controller passed in tells them apart.
            // OnDisable removes both, so re-enabling does not subscribe twice.
            MatchManager.PlayerLeftController.OnBallInteraction += OnBallInteraction;
            MatchManager.PlayerRightController.OnBallInteraction += OnBallInteraction;
        }

        private void OnDisable()
        {
            MatchManager.PlayerLeftController.OnBallInteraction -= OnBallInteraction;
            MatchManager.PlayerRightController.OnBallInteraction -= OnBallInteraction;
        }

        private void Update()
        {
            // Outside play, nothing charges and the spawn countdown does not move.
            if (MatchManager.CurrentState != MatchManager.MatchState.Playing)
            {
                return;
            }

            UpdateAbility(MatchManager.PlayerLeftController, PlayerAbilityCharger1, _ability1);
            UpdateAbility(MatchManager.PlayerRightController, PlayerAbilityCharger2, _ability2);
            UpdateSpawning();
        }
        #endregion

        #region Abilities
        /// <summary>
        /// player is the right (local) side, opponent the left one. A card whose ability the preset
        /// does not set up gets none, and its ability button is hidden.
        /// </summary>
        public void InstantiateAbilities(LevelCardSetup player, LevelCardSetup opponent)
        {
            // Earlier instances are destroyed first, so calling this again does not leave old
            // abilities in the scene.
            if (_ability1 != null)
            {
                Destroy(_ability1);
            }
            if (_ability2 != null)
            {
                Destroy(_ability2);
            }

            // The opponent takes the left side with charger 1, the player the right side with
            // charger 2.
            _ability1 = InstantiateAbility(opponent, MatchManager.PlayerLeftController, PlayerAbilityCharger1);
            _ability2 = InstantiateAbility(player, MatchManager.PlayerRightController, PlayerAbilityCharger2);
        }

        private GameObject InstantiateAbility(LevelCardSetup setup, PlayerController controller, AbilityCharger charger)
        {
            CardDefinition definition = Singleton<LeveledCardPresets>.Instance.GetCardDefinition(setup.CardID);
            // The ability is null when there is no preset, the card has no definition, or the
            // preset has no entry for the card's default ability.
            Ability ability = (PowerUpPreset != null && definition != null) ? PowerUpPreset.GetAbility(definition.DefaultAbility) : null;

            if (ability == null || ability.AbilityPrefab == null)
            {
                if (controller.AbilityButton != null)
                {
                    // Nothing here shows the button again; a later call with a valid ability
                    // leaves it as it is.
                    controller.AbilityButton.gameObject.SetActive(false);
                }
                return null;
            }

            // The ability object waits inactive; activating it fires the ability.
            GameObject abilityObject = Instantiate(ability.AbilityPrefab, transform);
            // Kept inactive so creating it does not fire it.
            abilityObject.SetActive(false);
            abilityObject.GetComponent<AbilityControllerBase>().Initialize(ability, MatchManager, controller);

            // The charger starts its cooldown here, so a newly set-up ability must charge before
            // its first use.
            charger.Initialize(ability, ability.CoolDown);
            charger.Restart();
            return abilityObject;
        }

        public AbilityCharger GetAbilityCharger(PlayerIndex playerIndex)
        {
            // Any index other than Player2 gives the left charger.
            return playerIndex == PlayerIndex.Player2 ? PlayerAbilityCharger2 : PlayerAbilityCharger1;
        }

        /// <summary>
        /// Called when play starts again: an ability still on its way is stopped.
        /// </summary>
        public void TurnOffAbility()
        {
            if (_ability1 != null)
            {
                _ability1.SetActive(false);
            }
            if (_ability2 != null)
            {
                _ability2.SetActive(false);
            }
        }

        /// <summary>
        /// Charges the ability, and fires it when the player asks for it and it is charged. The
        /// request is cleared once used.
        /// </summary>
        private void UpdateAbility(PlayerController controller, AbilityCharger charger, GameObject abilityObject)
        {
            if (abilityObject == null)
            {
                return;
            }

            // Charging goes on every frame, whether or not the player asks for the ability.
            charger.Charge();

            if (controller.AbilityAction && charger.Ready && controller.ControlsEnabled)
            {
                abilityObject.SetActive(true);
                charger.Restart();
                // Clearing the request keeps a held request from firing again as soon as the
                // charger is ready.
                controller.SoccerPlayerInteligence.Controls.Ability = false;

                if (controller.AbilityButton != null)
                {
                    controller.AbilityButton.OnButtonClick();
                }

                if (controller == MatchManager.PlayerRightController)
                {
                    RightPlayerAbilityUsed++;
                }
            }
        }
        #endregion

        #region Power-ups
        private void UpdateSpawning()
        {
            // The property is read once, so the default fallback is resolved a single time per
            // frame.
            PowerUpPreset preset = PowerUpPreset;
            if (!SpawningAllowed || preset == null || PowerUpPrefab == null)
            {
                return;
            }

            if (_spawnCountdown < 0f)
            {
                // With delays of 4 and 8, a draw of 5 lets about 5 seconds of play pass before the
                // spawn attempt.
                _spawnCountdown = Random.Range(preset.MinSpawnDelay, preset.MaxSpawnDelay);
            }

            _spawnCountdown -= Time.deltaTime;
            if (_spawnCountdown >= 0f)
            {
                return;
            }

            // Pick-ups destroyed elsewhere compare equal to null, so they no longer count toward
            // the cap.
            _activePowerUps.RemoveAll(p => p == null);
            if (_activePowerUps.Count >= MaxActivePowerUps)
            {
                return;
            }

            // PickEffect returns null when no effect has a positive weight.
            Effect effect = preset.PickEffect();
            if (effect == null)
            {
                return;
            }

            // With FieldWidth 20 and GoalLineMargin 1.5, halfWidth is 8.5, so x falls in -8.5 to
            // 8.5. y lies 1.5 to 3.5 above FloorY with the default preset heights.
            float halfWidth = MatchManager.FieldWidth / 2f - preset.GoalLineMargin;
            Vector3 position = new Vector3(Random.Range(-halfWidth, halfWidth), FloorY + Random.Range(preset.MinSpawnHeight, preset.MaxSpawnHeight), 0);

            PowerUpController powerUp = Instantiate(PowerUpPrefab, transform);
            // FloorY is set before Reset, which places the pick-up.
            powerUp.FloorY = FloorY;
            powerUp.Reset(position, effect);
            powerUp.OnCollision += OnPowerUpCollision;
            _activePowerUps.Add(powerUp);
        }

        /// <summary>
        /// A pick-up hit before anyone touched the ball stays where it is.
        /// </summary>
        private void OnPowerUpCollision(GameObject powerUpObject, Effect effect)
        {
            // On an early return the pick-up stays in the list, and its handler stays subscribed.
            if (LastTouchPlayer == null || MatchManager.CurrentState != MatchManager.MatchState.Playing)
            {
                return;
            }

            PowerUpController powerUp = powerUpObject.GetComponent<PowerUpController>();
            // The pick-up is unsubscribed, untracked and destroyed before the effect is applied,
            // so it cannot trigger twice.
            powerUp.OnCollision -= OnPowerUpCollision;
            _activePowerUps.Remove(powerUp);
            Destroy(powerUpObject);

            if (LastTouchPlayer == MatchManager.PlayerRightController)
            {
                // The pick-up counts as collected even when a shield then blocks its effect.
                RightPlayerPowerUpsCollected++;
            }

            // A self effect goes to the toucher; any other effect goes to his opponent. The shield
            // checked is the target's.
            PlayerController target = effect.SelfEffect ? LastTouchPlayer : GetOpponent(LastTouchPlayer);
            if (effect.NegatedByShield && GetShieldDataProvider(target).UseShield())
            {
                return;
            }

            target.ApplyPowerUpEffect(effect);
        }

        private PlayerController GetOpponent(PlayerController controller)
        {
            // Any controller other than the left one counts as the right one.
            return controller == MatchManager.PlayerLeftController ? MatchManager.PlayerRightController : MatchManager.PlayerLeftController;
        }

        private ShieldDataProvider GetShieldDataProvider(PlayerController controller)
        {
            return controller == MatchManager.PlayerLeftController ? PlayerShieldDataProvider1 : PlayerShieldDataProvider2;
        }
        #endregion

        #region Ball touches
        /// <summary>
        /// A touch by a player with KickUp sets the ball on fire; a touch by anyone else puts the
        /// regular trail back.
        /// </summary>
        private void OnBallInteraction(PlayerController controller)
        {
            LastTouchPlayer = controller;

            BallController ball = MatchManager.BallController;
            // Touching again with the same player keeps his trail. A touch by the other player
            // without KickUp brings back the regular trail.
            if (controller.ActiveEffect != null && controller.ActiveEffect.Type == EffectType.KickUp)
            {
                ball.EnableFireTrail(controller);
            }
            else if (ball.CurrentTrailTrigger != null && ball.CurrentTrailTrigger != controller)
            {
                ball.EnableRegularTrail();
            }
        }

        public void ResetLastTouchPlayerState()
        {
            LastTouchPlayer = null;
        }
        #endregion
    }
}
