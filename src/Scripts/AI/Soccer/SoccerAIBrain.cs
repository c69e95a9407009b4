/*
 * Drives a computer-controlled soccer player by setting move, jump, kick and ability flags each
 * time Think runs. Initialize must run first: it copies the card's base stats, derives a handicap
 * from the card quality gap, score and preset, selects the Mixed setup and computes the X range
 * the player moves within. Think counts down a tick counter; on the first call and every
 * AdvancedLogicTicks + 1 calls after, it re-evaluates stats, the immediate defend decision, the
 * score-driven behaviour and ability use. On every call UpdateAI picks a target X plus jump and
 * kick, and GotoX turns the target into left, right or stop. A behaviour change swaps
 * CurrentAISetup and recomputes the ranges through UpdateDistances.
 */
using System;
using Random = System.Random;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.LeveledCards.Stats;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Objects.PowerUp;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts.AI.Soccer
{
    [CreateAssetMenu(fileName = "SoccerAIBrain", menuName = "DorlaVia/PlayerAI/Soccer AI Brain")]
    public class SoccerAIBrain : BaseSoccerBrain
    {
        /// <summary>
        /// Card 1's original quality minus card 2's; each point adds 0.005 to the handicap in
        /// UpdateDynamicStats.
        /// </summary>
        private int _qualityDifference;
        /// <summary>
        /// With 20, the advanced pass runs on Think calls 1, 22, 43 and so on, because the counter
        /// starts at 0 and runs once it drops below zero.
        /// </summary>
        public int AdvancedLogicTicks = 20;
        /// <summary>
        /// Replaced only when Initialize receives an AIPreset as its first additional item.
        /// </summary>
        private AIPreset _aiPreset = AIPreset.Default();
        public bool EnableBehaviourSwitching = true;
        public bool UseDynamicStats = true;
        public bool UsePlayer1Ability = true;
        /// <summary>
        /// Handicap added per goal of score difference; 0.1 with a two-goal deficit adds 0.2.
        /// </summary>
        public float OneGoalDifferenceModificator = 0.1f;
        /// <summary>
        /// Ball distance below which Boot and ScorpionMagnet are held back.
        /// </summary>
        public float ScorpionMagnetSafeDistance = 3f;
        /// <summary>
        /// Farts is held back when the opponent is farther away than this.
        /// </summary>
        public float FartsSafeDistance = 7f;
        /// <summary>
        /// Farts and ScorpionMagnet are held back when the ball is this close to a goal line.
        /// </summary>
        public float BrankaSafeDistance = 1.5f;
        /// <summary>
        /// Multiplied into the kick and jump handicaps; Initialize overwrites both with
        /// OpponentScale for campaign and league settings.
        /// </summary>
        public float explicitJumpHandicap = 1f;
        public float explicitKickHandicap = 1f;
        /// <summary>
        /// Separate generator per brain asset, rolled for every jump and kick decision.
        /// </summary>
        private Random LocalRandom = new Random();

        /// <summary>
        /// Multiplied by StrideMaxVelocity to form GotoX's dead zone; with a stride velocity of 5
        /// the player stops within 0.75 of its target.
        /// </summary>
        public float _quickSpeedPrecissionModifier = 0.15f;
        /// <summary>
        /// Fraction of the reaction range, measured from the player's own end, in which a ball
        /// moving toward that end triggers the Defend decision.
        /// </summary>
        public float ImmediateDefendSwitchDistance = 0.7f;
        /// <summary>
        /// Fraction of the reaction range from the player's own end where it waits during Defend
        /// when the ball is not close.
        /// </summary>
        public float ImmediateDefendOffsetFromNet = 0.2f;

        /// <summary>
        /// Last handicap written by UpdateDynamicStats, after the preset limits are applied.
        /// </summary>
        public float EndModedValue;
        public Behaviour ExplicitBehaviour = Behaviour.Mixed;

        [Header ( "AISetups" )]
        public AISetup DefensiveAISetup = new AISetup();
        public AISetup OffensiveAISetup = new AISetup();
        public AISetup MixedAISetup = new AISetup();
        public AISetup CurrentAISetup = new AISetup();

        /// <summary>
        /// Recomputed by UpdateDistances whenever the setup or side changes; they are serialized
        /// but disabled for display.
        /// </summary>
        [SerializeField]
        [DisableInInspector]
        private float _minX;
        [SerializeField]
        [DisableInInspector]
        private float _maxX;
        /// <summary>
        /// Values derived in UpdateDistances: full width, the reaction range the player may move
        /// within, and the idle position.
        /// </summary>
        private float _deltaX;
        private float _minReactX;
        private float _maxReactX;
        private float _deltaReactX;
        private float _currentIdleX;

        /// <summary>
        /// Distances from the middle: one toward the player's own side and one toward the
        /// opponent's; UpdateDistances mirrors them for the right side.
        /// </summary>
        public float MaxOffsetFromMiddleOwnSide = 4.5f;
        public float MaxOffsetFromMiddleOpponentSide = 3.7f;

        /// <summary>
        /// ActiveBehaviour changes only through SetBehaviour; ActiveDecision is reset on each
        /// advanced pass, so Defend lasts until the next one.
        /// </summary>
        public Behaviour ActiveBehaviour;
        public ImmediateDecision ActiveDecision;

        public AIPreset AIPreset
        {
            get
            {
                return _aiPreset;
            }
        }

        /// <summary>
        /// Multipliers on jump and kick probability. They are assigned only while this player
        /// leads, so they keep their last value after the lead shrinks.
        /// </summary>
        private float _dynamicJumpChanceMod = 1f;
        private float _dynamicKickChanceMod = 1f;

        /// <summary>
        /// Added to OffsetFromTheBall wherever the player positions itself relative to the ball.
        /// </summary>
        private float _quickSpeedOffset;
        int _advancedUpdateCounter;

        /// <summary>
        /// Behaviour chosen from the score in the advanced pass; UpdateAI applies it only when the
        /// opponent has no active effect or ability.
        /// </summary>
        private Behaviour _advancedBehaviour = Behaviour.Mixed;

        public int QualityDifference
        {
            get
            {
                return _qualityDifference;
            }
        }

        #region Dynamic playerStats

        private PlayerStats _customPlayerStats;

        /// <summary>
        /// Returns null when UseDynamicStats is off, even though the copy still exists and
        /// Initialize still fills it.
        /// </summary>
        public override sealed PlayerStats CustomPlayerStats
        {
            get
            {
                return UseDynamicStats ? _customPlayerStats : null;
            }
            protected set
            {
                _customPlayerStats = value;
            }
        }
        #endregion

        /// <param name="additionalData"> may contain AIPreset(1 value of type AIPreset)</param>
        public override void Initialize(IPlayerInteligence playerInteligence, params object[] additionalData)
        {
            // The hard cast throws InvalidCastException for any other intelligence type; every
            // method in this class relies on it.
            SoccerPlayerInteligence soccerPlayerInteligence = (SoccerPlayerInteligence) playerInteligence;
            MatchManager manager = soccerPlayerInteligence.MatchManager;

            // Must come before SetQualityDifference, because UpdateDynamicStats writes the
            // handicaps into this copy.
            _customPlayerStats = PlayerStats.GetCopyWithoutUpgrades(soccerPlayerInteligence.CardID);
                
            // Example: qualities 5 and 3 give 2, which makes the base handicap 1 + 2 × 0.005 =
            // 1.01.
            int qualityDifference = manager.Settings.Card1Setup.OriginalQuality - manager.Settings.Card2Setup.OriginalQuality;
            SetQualityDifference(qualityDifference, playerInteligence);

            // These run after SetQualityDifference, so the new OpponentScale reaches the stats
            // only on the next UpdateDynamicStats call (a preset below, UpdateState or the first
            // advanced pass).
            if ( manager.Settings is CampaignLevelSettings )
            {
                CampaignLevelSettings cmpSets = (CampaignLevelSettings) manager.Settings;
                explicitJumpHandicap = cmpSets.OpponentScale;
                explicitKickHandicap = cmpSets.OpponentScale;
            }
            if ( manager.Settings is LeagueLevelSetings )
            {
                LeagueLevelSetings sets = (LeagueLevelSetings) manager.Settings;
                explicitJumpHandicap = sets.OpponentScale;
                explicitKickHandicap = sets.OpponentScale;
            }
            

            // Any other first item, or none, leaves the default preset in place.
            if ( additionalData != null &&
                additionalData.Length > 0 &&
                additionalData[0] is AIPreset )
            {
                SetAIPreset(( AIPreset ) additionalData[0], playerInteligence);
            }
            
            
            // Must be set before UpdateDistances, which reads IdleDistFromNet and
            // AttackDistFromNet from it.
            CurrentAISetup = MixedAISetup;

            UpdateDistances(playerInteligence);
        }

        /// <summary>
        /// Recomputes only the quality difference and stats; the setup, ranges and behaviour are
        /// left as they are.
        /// </summary>
        public override void UpdateState(IPlayerInteligence playerInteligence, params object[] additionalData)
        {
            base.UpdateState(playerInteligence, additionalData);
            SoccerPlayerInteligence soccerPlayerInteligence = (SoccerPlayerInteligence) playerInteligence;
            MatchManager manager = soccerPlayerInteligence.MatchManager;

            int qualityDifference = manager.Settings.Card1Setup.OriginalQuality - manager.Settings.Card2Setup.OriginalQuality;
            SetQualityDifference(qualityDifference, playerInteligence);
        }

        public override void Think(IPlayerInteligence playerInteligence, params object[] additionalData)
        {
            SoccerPlayerInteligence soccerPlayerInteligence = (SoccerPlayerInteligence) playerInteligence;
            MatchManager manager = soccerPlayerInteligence.MatchManager;
            
            // The advanced pass runs before UpdateAI on the same call, so a new decision or
            // behaviour takes effect at once.
            _advancedUpdateCounter--;
            if ( _advancedUpdateCounter < 0 )
            {
                _advancedUpdateCounter = AdvancedLogicTicks;
                UpdateAdvancedAI(playerInteligence, additionalData);
                // Abilities are considered only on advanced ticks, not every Think.
                UpdateAbilityAction(playerInteligence);
            }
            UpdateAI(playerInteligence);
        }

        private void UpdateAdvancedAI(IPlayerInteligence playerInteligence, params object[] additionalData)
        {
            SoccerPlayerInteligence soccerPlayerInteligence = (SoccerPlayerInteligence) playerInteligence;
            MatchManager manager = soccerPlayerInteligence.MatchManager;
            
            UpdateDynamicStats(playerInteligence);

            Vector3 playerPosition = soccerPlayerInteligence.PlayerController.LocalPosition;
            Vector3 opponentPosition = soccerPlayerInteligence.OpponentController.LocalPosition;
            Vector3 ballPosition = manager.BallController.LocalPosition;
            Vector3 ballVelocity = manager.BallController.Velocity;

            float distance = Mathf.Abs(ballPosition.x - playerPosition.x);

            var opponentFartherThanBall = distance >= Math.Abs(opponentPosition.x - ballPosition.x);
            bool goRight;
            // Cleared first, so the decision becomes Defend only if this pass's test holds.
            ActiveDecision = ImmediateDecision.None;
            bool defendImmediate;
            if ( playerInteligence.FieldSide == FieldSide.Left )
            {
                // Left side: the ball is moving toward negative X, is above the player and lies in
                // the first ImmediateDefendSwitchDistance of the reaction range. Example:
                // _minReactX -4.5 and _deltaReactX 4.1 give a threshold of -4.5 + 4.1 × 0.7 =
                // -1.63.
                defendImmediate = ballVelocity.x < 0 &&
                                ballPosition.y > playerPosition.y &&
                                ballPosition.x < _minReactX + ( _deltaReactX * ImmediateDefendSwitchDistance );
                
                goRight = ballPosition.x < playerPosition.x;
            }
            else
            {
                // Mirrored for the right side: the ball must move toward positive X and be beyond
                // _minReactX + 30% of the range, which is the 70% nearest _maxReactX with the
                // default setting.
                defendImmediate = ballVelocity.x > 0 &&
                                ballPosition.y > playerPosition.y &&
                                ballPosition.x > _minReactX + ( _deltaReactX * ( 1 - ImmediateDefendSwitchDistance ) );
                
                goRight = ballPosition.x > playerPosition.x;
            }

            if ( defendImmediate )
            {
                ActiveDecision = ImmediateDecision.Defend;
            }

            // When this is off, _advancedBehaviour keeps its previous value.
            if ( AIPreset.DefensiveWhenWinning )
            {
                int scoreDifference;
                
                // When the left controller is the opponent's, this player is on the right, so its
                // lead is ScoreRight - ScoreLeft.
                if ( manager.PlayerLeftController == playerInteligence.OpponentState )
                {
                    scoreDifference = manager.ScoreRight - manager.ScoreLeft;
                }
                else
                {
                    scoreDifference = manager.ScoreLeft - manager.ScoreRight;
                }

                // Example: DefensiveDifference 2 and a 3-1 lead give Defensive; 2-1 gives Mixed.
                if ( scoreDifference >= AIPreset.DefensiveDifference )
                {
                    _advancedBehaviour = Behaviour.Defensive;
                }
                else
                {
                    _advancedBehaviour = Behaviour.Mixed;
                }
            }
        }

        public void SetBehaviour(IPlayerInteligence playerInteligence, Behaviour behaviour)
        {
            // Returns without recomputing the ranges when nothing changes or switching is off;
            // with switching off, the setup stays as Initialize set it.
            if ( ActiveBehaviour == behaviour ||
                !EnableBehaviourSwitching )
            {
                return;
            }
            ActiveBehaviour = behaviour;
            switch ( behaviour )
            {
                case Behaviour.Offensive:
                    CurrentAISetup = OffensiveAISetup;
                    break;
                case Behaviour.Defensive:
                    CurrentAISetup = DefensiveAISetup;
                    break;
                default:
                    CurrentAISetup = MixedAISetup;
                    break;
            }

            UpdateDistances(playerInteligence);
        }

        private void SetQualityDifference(int value, IPlayerInteligence playerInteligence)
        {
            _qualityDifference = value;
            UpdateDynamicStats(playerInteligence);
        }
        private void SetAIPreset(AIPreset preset, IPlayerInteligence playerInteligence)
        {
            _aiPreset = preset;
            UpdateDynamicStats(playerInteligence);
        }

        /// <summary>
        /// Handicap = 1 + quality difference × 0.005 + score term, passed through MathHelper.Limit
        /// with the preset's MinDynamicMod and MaxDynamicMod. It is then multiplied by the explicit
        /// kick and jump handicaps, while speed gets the plain value. Returns before touching
        /// anything when UseDynamicStats is off.
        /// </summary>
        private void UpdateDynamicStats(IPlayerInteligence playerInteligence)
        {
            SoccerPlayerInteligence soccerPlayerInteligence = (SoccerPlayerInteligence) playerInteligence;
            MatchManager manager = soccerPlayerInteligence.MatchManager;
            
            if ( !UseDynamicStats )
            {
                return;
            }

            float handicap = 1f + ( _qualityDifference * 0.005f );

            float goalDifference = 0f;
            if ( manager != null )
            {
                int scoreDifference;
                
                // The sign is the opposite of UpdateAdvancedAI: this is the opponent's score minus
                // this player's, positive when this player trails.
                if ( manager.PlayerLeftController == playerInteligence.OpponentState )
                {
                    scoreDifference = manager.ScoreLeft - manager.ScoreRight;
                }
                else
                {
                    scoreDifference = manager.ScoreRight - manager.ScoreLeft;
                }

                // Trailing 0-2 with the default 0.1 raises the handicap by 0.2.
                goalDifference = ( float ) scoreDifference * OneGoalDifferenceModificator;

                // When this player leads, jump and kick chances drop by 0.2 per goal, down to at
                // least 0.2: a 3-goal lead gives max(0.2, 0.4) = 0.4 and a 5-goal lead gives 0.2.
                if ( scoreDifference < 0 )
                {
                    _dynamicKickChanceMod = _dynamicJumpChanceMod = Mathf.Max(0.2f, 1f + (0.2f * scoreDifference));
                }
            }


            handicap = handicap + goalDifference;

            handicap = MathHelper.Limit(
                handicap,
                AIPreset.MinDynamicMod,
                AIPreset.MaxDynamicMod);

            _customPlayerStats.KickHandicap = handicap * explicitKickHandicap;
            _customPlayerStats.JumpHandicap = handicap * explicitJumpHandicap;
            _customPlayerStats.SpeedHandicap = handicap;
            EndModedValue = handicap;
        }

        /// <summary>
        /// Left side with defaults: minX -4.5, maxX 3.7, delta 8.2. IdleDistFromNet 0.25 puts idle
        /// at -4.5 + 2.05 = -2.45, and AttackDistFromNet 0.5 makes the reaction range -4.5 to -0.4.
        /// The right side measures the same fractions back from maxX 4.5.
        /// </summary>
        public void UpdateDistances(IPlayerInteligence playerInteligence)
        {
            switch ( playerInteligence.FieldSide )
            {
                case FieldSide.Left:
                    _minX = -MaxOffsetFromMiddleOwnSide;
                    _maxX = MaxOffsetFromMiddleOpponentSide;
                    _deltaX = _maxX - _minX;

                    _currentIdleX = _minX + ( _deltaX * CurrentAISetup.IdleDistFromNet );
                    _minReactX = _minX;
                    _maxReactX = _minReactX + ( _deltaX * CurrentAISetup.AttackDistFromNet );

                    _deltaReactX = _maxReactX - _minReactX;
                    break;
                case FieldSide.Right:
                    _minX = -MaxOffsetFromMiddleOpponentSide;
                    _maxX = MaxOffsetFromMiddleOwnSide;
                    _deltaX = _maxX - _minX;

                    _currentIdleX = _maxX - ( _deltaX * CurrentAISetup.IdleDistFromNet );
                    _maxReactX = _maxX;
                    _minReactX = _maxReactX - ( _deltaX * CurrentAISetup.AttackDistFromNet );

                    _deltaReactX = _maxReactX - _minReactX;
                    break;
            }
        }

        private void GotoX(IPlayerInteligence playerInteligence, float targetX)
        {
            var soccerPlayerInteligence = ( SoccerPlayerInteligence ) playerInteligence;
            var monoManager = soccerPlayerInteligence.MatchManager;
        
            // The target is clamped to the reaction range, so the player never leaves it, even
            // when chasing the ball or kicking.
            if ( targetX < _minReactX )
            {
                targetX = _minReactX;
            }
            if ( targetX > _maxReactX )
            {
                targetX = _maxReactX;
            }

            MoveAction action;
            // Example: with the dead zone 0.75, deltaX -1 moves left, 0.5 stops and 0.8 moves
            // right; this prevents jitter around the target.
            float deltaX = targetX - playerInteligence.PlayerState.Position.x;
            if ( deltaX <= -soccerPlayerInteligence.PlayerStats.StrideMaxVelocity * _quickSpeedPrecissionModifier )
            {
                action = MoveAction.Left;
            }
            else if ( deltaX >= soccerPlayerInteligence.PlayerStats.StrideMaxVelocity * _quickSpeedPrecissionModifier )
            {
                action = MoveAction.Right;
            }
            else
            {
                action = MoveAction.Stop;
            }


            // Both flags are written in every case, so no stale direction survives;
            // MoveAction.None is never produced here.
            switch ( action )
            {
                case MoveAction.Left:
                    playerInteligence.PlayerControls.MoveLeft = true;
                    playerInteligence.PlayerControls.MoveRight = false;
                    break;
                case MoveAction.Right:
                    playerInteligence.PlayerControls.MoveRight = true;
                    playerInteligence.PlayerControls.MoveLeft = false;
                    break;
                case MoveAction.Stop:
                    playerInteligence.PlayerControls.MoveRight = false;
                    playerInteligence.PlayerControls.MoveLeft = false;
                    break;
            }
        }

        private void UpdateAI(IPlayerInteligence playerInteligence)
        {
            SoccerPlayerInteligence soccerPlayerInteligence = (SoccerPlayerInteligence) playerInteligence;
            MatchManager manager = soccerPlayerInteligence.MatchManager;
            PlayerController opponentController = soccerPlayerInteligence.OpponentController;
            PlayerController playerController = soccerPlayerInteligence.PlayerController;
            
            

            // With controls disabled, the player walks to the idle spot and kick and jump are not
            // written, so they keep their previous values.
            if ( !playerInteligence.PlayerState.ControlsEnabled )
            {
                GotoX(playerInteligence, _currentIdleX);
                return;
            }

            bool jump = false;
            bool kick = false;

            #region Behaviour switching
            // While the opponent has an effect or ability: if not Offensive, a Freeze or KickOff
            // effect or a Boxer or Farts ability switches to Offensive; if already Offensive, a
            // KickUp effect switches to Defensive. Other effects keep the current behaviour.
            if ( opponentController.ActiveEffect != null || opponentController.ActiveAbility != null )
            {
                if ( ActiveBehaviour != Behaviour.Offensive )
                {
                    if (( opponentController.ActiveEffect != null &&
                        (opponentController.ActiveEffect.Type == EffectType.Freeze ||
                        opponentController.ActiveEffect.Type == EffectType.KickOff) ) ||
                        ( opponentController.ActiveAbility != null &&
                        (opponentController.ActiveAbility.Type == AbilityType.Boxer ||
                        opponentController.ActiveAbility.Type == AbilityType.Farts ) ) )
                    {
                        SetBehaviour(playerInteligence, Behaviour.Offensive);
                    }
                }
                else if ( ActiveBehaviour != Behaviour.Defensive )
                {
                    if ( opponentController.ActiveEffect != null &&
                        opponentController.ActiveEffect.Type == EffectType.KickUp )
                    {
                        SetBehaviour(playerInteligence, Behaviour.Defensive);
                    }
                }
            }
            else
            {
                SetBehaviour(playerInteligence, _advancedBehaviour);
            }
            #endregion

            Vector3 playerPosition = soccerPlayerInteligence.PlayerController.LocalPosition;
            Vector3 opponentPosition = opponentController.LocalPosition;
            Vector3 ballPosition = manager.BallController.LocalPosition;
            Vector3 ballVelocity = manager.BallController.Velocity;

            float distance = Mathf.Abs(ballPosition.x - playerPosition.x);
            float targetX = _currentIdleX;
            switch ( ActiveDecision )
            {
                case ImmediateDecision.None:
                default:
                    // A ball outside the reaction range sends the player back to idle, but the
                    // kick roll below still runs.
                    if ( ballPosition.x > _maxReactX || ballPosition.x < _minReactX )
                    {
                        targetX = _currentIdleX;
                    }
                    else
                    {
                        // Jump needs the ball near in X, inside the setup's height band, and a
                        // random roll; for example JumpProbability 0.5 with a modifier of 0.4
                        // jumps on 20% of qualifying calls.
                        if ( distance < CurrentAISetup.JumpAtBallDistance &&
                            ballPosition.y <= CurrentAISetup.MaxJumpAtBallHeight &&
                            ballPosition.y >= CurrentAISetup.MinJumpAtBallHeight &&
                            LocalRandom.NextDouble() < CurrentAISetup.JumpProbability * _dynamicJumpChanceMod )
                        {
                            jump = true;
                        }
                        switch ( playerInteligence.FieldSide )
                        {
                            case FieldSide.Left:
                                // The player places itself on the ball's own-net side (smaller X
                                // on the left, larger X on the right) so it pushes the ball toward
                                // the opponent.
                                targetX = ballPosition.x - CurrentAISetup.OffsetFromTheBall - _quickSpeedOffset;
                                break;
                            case FieldSide.Right:
                                targetX = ballPosition.x + CurrentAISetup.OffsetFromTheBall + _quickSpeedOffset;
                                break;
                        }
                    }

                    // Rolled on every call while in kick range, so the chance of a kick over
                    // several frames is much higher than the per-call probability.
                    if ( playerController.InKickRange &&
                        LocalRandom.NextDouble() < CurrentAISetup.KickProbability * _dynamicKickChanceMod )
                    {
                        switch ( ActiveBehaviour )
                        {
                            case Behaviour.Defensive:
                                if ( playerInteligence.FieldSide == FieldSide.Left )
                                {
                                    // When Defensive, the target becomes the far end of the
                                    // reaction range, so the player runs through the ball while
                                    // kicking.
                                    targetX = _maxReactX;
                                }
                                else
                                {
                                    targetX = _minReactX;
                                }
                                kick = true;
                                break;
                            default:
                                kick = true;
                                break;
                        }
                    }

                    break;
                case ImmediateDecision.Defend:
                    // Within the ball offset, the player gets behind the ball as in normal play;
                    // otherwise it falls back toward its own end.
                    if ( distance < CurrentAISetup.OffsetFromTheBall + _quickSpeedOffset )
                    {
                        if ( playerInteligence.FieldSide == FieldSide.Left )
                        {
                            targetX = ballPosition.x - CurrentAISetup.OffsetFromTheBall - _quickSpeedOffset;
                        }
                        else
                        {
                            targetX = ballPosition.x + CurrentAISetup.OffsetFromTheBall + _quickSpeedOffset;
                        }
                    }
                    else
                    {
                        if ( playerInteligence.FieldSide == FieldSide.Left )
                        {
                            // Example: -4.5 + 0.2 × 4.1 = -3.68.
                            targetX = _minReactX + ( ImmediateDefendOffsetFromNet * _deltaReactX );
                        }
                        else
                        {
                            targetX = _maxReactX - ( ImmediateDefendOffsetFromNet * _deltaReactX );
                        }
                    }

                    if ( distance < CurrentAISetup.JumpAtBallDistance &&
                        ballPosition.y <= CurrentAISetup.MaxJumpAtBallHeight &&
                        ballPosition.y >= CurrentAISetup.MinJumpAtBallHeight &&
                        LocalRandom.NextDouble() < CurrentAISetup.JumpProbability * _dynamicJumpChanceMod )
                    {
                        jump = true;
                    }

                    if ( playerController.InKickRange &&
                        LocalRandom.NextDouble() < CurrentAISetup.KickProbability * _dynamicKickChanceMod )
                    {
                        switch ( ActiveBehaviour )
                        {
                            case Behaviour.Defensive:
                                if ( playerInteligence.FieldSide == FieldSide.Left )
                                {
                                    targetX = _maxReactX;
                                }
                                else
                                {
                                    targetX = _minReactX;
                                }
                                kick = true;
                                break;
                            default:
                                kick = true;
                                break;
                        }
                    }
                    break;
            }

            soccerPlayerInteligence.Controls.Kick = kick;
            soccerPlayerInteligence.Controls.Jump = jump;

            // Movement is set last and clamps whatever target the branches above chose.
            GotoX(playerInteligence, targetX);
        }

        /// <summary>
        /// Sets the ability flag only when controls are enabled and the charger reports a ready
        /// ability; each case returns to hold the ability back, and breaking out of the switch
        /// fires it. Ability types not listed throw ArgumentOutOfRangeException.
        /// </summary>
        private void UpdateAbilityAction(IPlayerInteligence playerInteligence)
        {
            SoccerPlayerInteligence soccerPlayerInteligence = (SoccerPlayerInteligence) playerInteligence;
            MatchManager manager = soccerPlayerInteligence.MatchManager;

            var abilityCharger = manager.PowerUpManager.GetAbilityCharger(soccerPlayerInteligence.PlayerIndex);

            if ( playerInteligence.PlayerState.ControlsEnabled &&
                abilityCharger.Ready &&
                abilityCharger.Ability != null )
            {
                AbilityType abilityType = abilityCharger.Ability.Type;

                var ballPos = manager.BallController.Position;
                var playerPos = soccerPlayerInteligence.PlayerState.Position;
                var opponent = soccerPlayerInteligence.OpponentController;

                switch ( abilityType )
                {
                    case AbilityType.None:
                        break;
                    case AbilityType.Boot:
                        if ( Vector3.Distance(ballPos, playerPos) < ScorpionMagnetSafeDistance )
                        {
                            return;
                        }

                        break;
                    case AbilityType.Farts:
                        // The ball's distance to the nearer goal line is half the field width
                        // minus its distance from the middle; with FieldWidth 12 and ball x 5 it
                        // is 1, below the default 1.5, so Farts is held back.
                        var fieldHalf = manager.FieldWidth / 2f;

                        var distToPositiveGoalLine = fieldHalf - ballPos.x;
                        var distToNegativeGoalLine = fieldHalf + ballPos.x;

                        var ballDistFromNet = Mathf.Min(distToPositiveGoalLine, distToNegativeGoalLine);


                        var playerOpponentDist = Vector3.Distance(playerPos, opponent.LocalPosition);
                        if ( ballDistFromNet < BrankaSafeDistance ||
                            playerOpponentDist > FartsSafeDistance ||
                            !opponent.ControlsEnabled ||
                            opponent.OnlyKickEnabled )
                        {
                            return;
                        }

                        break;
                    case AbilityType.Boxer:
                        // Boxer is held back when the opponent cannot move or can only kick.
                        if ( !opponent.ControlsEnabled ||
                            opponent.OnlyKickEnabled )
                        {
                            return;
                        }

                        break;
                    case AbilityType.ScorpionMagnet:
                        // ScorpionMagnet is held back when this player last touched the ball, when
                        // the ball is close, or when it is near the goal line at +FieldWidth/2;
                        // only that line is checked here.
                        var playerLastHit = manager.PowerUpManager.LastTouchPlayer == soccerPlayerInteligence.PlayerController;
                        
                        if ( playerLastHit ||
                            Vector3.Distance(ballPos, playerPos) < ScorpionMagnetSafeDistance ||
                            Math.Abs(ballPos.x - manager.FieldWidth / 2f) < BrankaSafeDistance )
                        {
                            return;
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                soccerPlayerInteligence.Controls.Ability = true;
            }
        }

        /// <summary>
        /// GotoX produces only Left, Right and Stop.
        /// </summary>
        public enum MoveAction
        {
            None,
            Left,
            Right,
            Stop
        }

        public enum Behaviour
        {
            None,
            Offensive,
            Defensive,
            Mixed
        }

        /// <summary>
        /// Defend is set by the advanced pass and makes UpdateAI guard its own end until the next
        /// pass clears it.
        /// </summary>
        public enum ImmediateDecision
        {
            None,
            Defend
        }
    }
}
