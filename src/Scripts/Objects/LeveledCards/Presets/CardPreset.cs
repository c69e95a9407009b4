/*
 * Unity component holding a card ID, a level and the stats for that ID; changing the ID through
 * SetCardID rebuilds the stats from the current base stats and raises OnStatChange.
 */
using Assets.Scripts.Objects.LeveledCards.Stats;
using UnityEngine;

namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    [System.Serializable]
    public class CardPreset : MonoBehaviour, IPlayerStatsHolder
    {
        [SerializeField]
        private CardID _ID;
        [SerializeField]
        private int _level;
        [SerializeField]
        private PlayerStats _playerStats;

        public event OnStatChangeAction OnStatChange;

        public CardID ID
        {
            get { return _ID; }
            // Setting ID goes through SetCardID, so stats are rebuilt and subscribers notified;
            // setting Level only stores the value.
            set { SetCardID(value); }
        }
        public int Level
        {
            get { return _level; }
            set { SetLevel(value); }
        }
        public PlayerStats PlayerStats
        {
            get { return _playerStats; }
        }

        public void SetCardID(CardID newCardID)
        {
            _ID = newCardID;
            _playerStats = PlayerStats.GetWithCurrentBaseStats(newCardID);

            if (OnStatChange != null)
                OnStatChange();
        }
        public void SetLevel(int level)
        {
            _level = level;
        }

        /// <summary>
        /// Re-applies the serialized ID at startup so the stats and the change event match the
        /// inspector value.
        /// </summary>
        private void Start()
        {
            SetCardID(ID);
        }

        public delegate void OnStatChangeAction();
    }
}
