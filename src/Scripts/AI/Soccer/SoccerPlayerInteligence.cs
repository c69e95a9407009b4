using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.LeveledCards.Stats;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.SoccerMatchManager;
using UnityEngine;

namespace Assets.Scripts.AI.Soccer
{
    /// <summary>
    /// The mind of one player in a match: it runs the active brain once per frame, which writes
    /// the Controls the PlayerController then acts on, and it hands out the player's stats.
    /// </summary>
    public class SoccerPlayerInteligence : MonoBehaviour, IPlayerInteligence, IPlayerStatsHolder
    {
        #region Unity public fields
        public MatchManager MatchManager;
        public PlayerController PlayerController;
        public PlayerController OpponentController;
        public PlayerIndex PlayerIndex;

        [SerializeField]
        private FieldSide _fieldSide;
        #endregion

        private readonly PlayerControls _controls = new PlayerControls();
        private BaseSoccerBrain _activeBrain;
        private object[] _brainData;

        private PlayerStats _cardStats;
        private CardID _cardStatsID;

        public FieldSide FieldSide
        {
            get { return _fieldSide; }
            set { _fieldSide = value; }
        }

        public CardID CardID { get; private set; }

        public BaseSoccerBrain ActiveBrain
        {
            get { return _activeBrain; }
        }

        public PlayerControls Controls
        {
            get { return _controls; }
        }

        public IPlayerControls PlayerControls
        {
            get { return _controls; }
        }

        public IPlayerStateProvider PlayerState
        {
            get { return PlayerController; }
        }

        public IPlayerStateProvider OpponentState
        {
            get { return OpponentController; }
        }

        /// <summary>
        /// The brain's own stats when it has any, else the card's current stats. Never null: before
        /// Initialize the card of the PlayerController is used. The card stats object is kept, so
        /// boosts written to it last until they are reset.
        /// </summary>
        public PlayerStats PlayerStats
        {
            get
            {
                if (_activeBrain != null && _activeBrain.CustomPlayerStats != null)
                {
                    return _activeBrain.CustomPlayerStats;
                }

                CardID cardID = _activeBrain != null ? CardID : PlayerController.CardID;
                if (_cardStats == null || _cardStatsID != cardID)
                {
                    _cardStats = PlayerStats.GetWithCurrentBaseStats(cardID);
                    _cardStatsID = cardID;
                }
                return _cardStats;
            }
        }

        /// <summary>
        /// The card is set before the brain is initialized, because brains read it there.
        /// additionalData is kept and given again to each brain set later.
        /// </summary>
        public void Initialize(CardID cardID, BaseSoccerBrain brain, params object[] additionalData)
        {
            CardID = cardID;
            _brainData = additionalData;
            SetBrain(brain);
        }

        /// <summary>
        /// Brains may be shared assets, so each one is initialized for this player when it is set.
        /// The controls start released.
        /// </summary>
        public void SetBrain(BaseSoccerBrain brain)
        {
            _activeBrain = brain;
            _controls.Reset();
            if (_activeBrain != null)
            {
                _activeBrain.Initialize(this, _brainData);
            }
        }

        public void UpdateState()
        {
            if (_activeBrain != null)
            {
                _activeBrain.UpdateState(this);
            }
        }

        /// <summary>
        /// Does nothing while disabled or without a brain; the controls then keep their last
        /// values.
        /// </summary>
        public void Think()
        {
            if (enabled && _activeBrain != null)
            {
                _activeBrain.Think(this);
            }
        }
    }
}
