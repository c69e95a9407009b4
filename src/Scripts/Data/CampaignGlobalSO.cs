/*
 * Persists campaign-wide progress as a save object: last campaign and match, tutorial flags,
 * piggy-bank and lucky-wheel counters, the selected leveled card and four position card IDs. Each
 * position is stored as a serialized string and mirrored in a private CardID cache. Both property
 * setters keep the string and the cache in step, and OnInitialized rebuilds the caches from the
 * loaded strings. Assigning CurrentLeveledCardID stores the value and then raises a signal that
 * listeners obtain through SignalOnSelectedLeveledCardChange.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Saving;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class CampaignGlobalSO : ASaveObject
    {
        public string LastCampID;
        public string LastCampMatchID;
        public bool Tutorial1Played;
        public bool Tutorial2Played;
        public int PiggyBankBalance;
        public int PiggyBankFreeUsesRemaining;
        public bool LuckyWheelReset;
        public int LuckyWheelFreeSpins;
        public int LuckyWheelDiamondsSpin;
        public bool LuckyWheelVideoSpin;

        /// <summary>
        /// Serialized as the enum. Assigning through CurrentLeveledCardID raises the change signal;
        /// writing this field directly does not.
        /// </summary>
        [SerializeField] private CardID _currentLeveledCardID;
        [SerializeField] private string _attackerID;
        [SerializeField] private string _defenderID;
        [SerializeField] private string _midfielderID;
        [SerializeField] private string _goalKeeperID;

        /// <summary>
        /// Private and not marked SerializeField, so Unity's serializer skips these caches; they
        /// are filled from the string IDs in OnInitialized and by the setters.
        /// </summary>
        private CardID _attackerEnumID;
        private CardID _defenderEnumID;
        private CardID _midfielderEnumID;
        private CardID _goalKeeperEnumID;

        /// <summary>
        /// One signal per save object, created with it and never replaced, so subscribers stay
        /// attached for the object's lifetime.
        /// </summary>
        private readonly Signal<CardID> _signalSelectedLeveledCardChange = new Signal<CardID>();

        /// <summary>
        /// Static, so it is shared by every instance rather than held in any one saved object.
        /// </summary>
        public static int StarsAtLastCheck = 0;
        
        #region AttackerID

        public string AttackerID
        {
            get { return _attackerID; }
            // Parses the string into the enum cache so both representations agree after every
            // assignment.
            set
            {
                _attackerID = value;
                _attackerEnumID = CardIDUtils.ToEnum(value);
            }
        }

        public string DefenderID
        {
            get { return _defenderID; }
            set
            {
                _defenderID = value;
                _defenderEnumID = CardIDUtils.ToEnum(value);
            }
        }

        public string MidfielderID
        {
            get { return _midfielderID; }
            set
            {
                _midfielderID = value;
                _midfielderEnumID = CardIDUtils.ToEnum(value);
            }
        }

        public string GoalKeeperID
        {
            get { return _goalKeeperID; }
            set 
            { 
                _goalKeeperID = value;
                _goalKeeperEnumID = CardIDUtils.ToEnum(value);
            }
        }

        public CardID AttackerEnumID
        {
            get { return _attackerEnumID; }
            // Converts back to the string form, which is the form that gets serialized.
            set
            {
                _attackerEnumID = value;
                _attackerID = CardIDUtils.ToStringID(value);
            }
        }

        public CardID DefenderEnumID
        {
            get { return _defenderEnumID; }
            set 
            {
                _defenderEnumID = value;
                _defenderID = CardIDUtils.ToStringID(value);
            }
        }

        public CardID MidfielderEnumID
        {
            get { return _midfielderEnumID; }
            set
            {
                _midfielderEnumID = value;
                _midfielderID = CardIDUtils.ToStringID(value);
            }
        }

        public CardID GoalKeeperEnumID
        {
            get { return _goalKeeperEnumID; }
            set
            {
                _goalKeeperEnumID = value;
                _goalKeeperID = CardIDUtils.ToStringID(value);
            }
        }

        #endregion

        public CardID CurrentLeveledCardID
        {
            get { return _currentLeveledCardID; }
            // Routed through SetCurrentCard with no equality check, so assigning the current value
            // still dispatches the signal.
            set { SetCurrentCard(value); }
        }

        public Signal<CardID> SignalOnSelectedLeveledCardChange
        {
            get { return _signalSelectedLeveledCardChange; }
        }

        public override void WriteDefaults()
        {
            LastCampID = null;
            LastCampMatchID = null;
            Tutorial1Played = false;
            Tutorial2Played = false;
            // Reads the PiggyBankManager singleton, so that manager must be reachable whenever
            // defaults are written.
            PiggyBankBalance = Singleton<PiggyBankManager>.Instance.InitialDeposit;
            PiggyBankFreeUsesRemaining = 1;
            LuckyWheelFreeSpins = 1;

            // Assigned through the string properties so that the enum caches are reset to
            // Undefined as well.
            AttackerID = CardIDUtils.ToStringID(CardID.Undefined);
            DefenderID = CardIDUtils.ToStringID(CardID.Undefined);
            MidfielderID = CardIDUtils.ToStringID(CardID.Undefined);
            GoalKeeperID = CardIDUtils.ToStringID(CardID.Undefined);
            
        }

        protected internal override void OnInitialized()
        {
            // The base initialization runs first; the enum caches are then parsed from the string
            // IDs that were loaded.
            base.OnInitialized();

            _attackerEnumID = CardIDUtils.ToEnum(AttackerID);
            _defenderEnumID = CardIDUtils.ToEnum(DefenderID);
            _midfielderEnumID = CardIDUtils.ToEnum(MidfielderID);
            _goalKeeperEnumID = CardIDUtils.ToEnum(GoalKeeperID);
        }

        private void SetCurrentCard(CardID cardID)
        {
            _currentLeveledCardID = cardID;
            // Dispatched after the field is stored, so a listener that reads CurrentLeveledCardID
            // sees the new card.
            _signalSelectedLeveledCardChange.Dispatch(_currentLeveledCardID);
        }
    }
}
