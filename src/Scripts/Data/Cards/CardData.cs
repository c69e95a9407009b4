/*
 * Wraps one card's persisted record, a CardDataSO taken from GlobalData.LeveledCardsData, behind
 * properties that read and write that record directly. Each setter writes only when the value
 * actually changes and then raises OnDataChanged with a CardChangeType. Some transitions also fire
 * static notifications: becoming Owned dispatches SignalNewPlayerAdded, and clearing NewCard
 * raises OnNewStateCancle. GetCachedCardData keeps one instance per CardID, so subscribers
 * attached to it stay in place across calls. Changes reach disk only through RequestSave.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Objects.LeveledCards.Presets;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Data.Cards
{
    [Serializable]
    public class CardData
    {
        public delegate void DataChangedAction(CardData data, CardChangeType changeType);

        public delegate void NewAtributChangeAction(CardData data);

        /// <summary>
        /// Created lazily on first use and never cleared in this class, so cached instances last
        /// for the rest of the session.
        /// </summary>
        private static Dictionary<CardID, CardData> _cachedCardData;

        public CardData()
        {
        }

        public string CardFullID { get; private set; }
        public CardDataSO PlData { get; private set; }

        private static readonly Signal<CardData> _signalNewPlayerAdded = new Signal<CardData>();

        public static Signal<CardData> SignalNewPlayerAdded
        {
            get { return _signalNewPlayerAdded; }
        }

        public event DataChangedAction OnDataChanged;

        public static event NewAtributChangeAction OnNewStateCancle;

        /// <summary>
        /// Returns the cached instance or builds and caches a new one. Because CardsSO.GetSO
        /// creates missing records, any CardID produces a loaded instance. For example, a first
        /// call for CardID.Lion loads and stores it, and a second call returns that same object.
        /// </summary>
        public static CardData GetCachedCardData(CardID cardID)
        {
            if (_cachedCardData == null)
            {
                _cachedCardData = new Dictionary<CardID, CardData>();
            }

            CardData data;
            if (_cachedCardData.ContainsKey(cardID))
            {
                _cachedCardData.TryGetValue(cardID, out data);
                return data;
            }

            data = new CardData();
            // LoadCard's All event fires here, before anything can subscribe to the new instance.
            data.LoadCard(CardIDUtils.ToStringID(cardID));
            _cachedCardData[cardID] = data;

            return data;
        }

        public void RequestSave()
        {
            // Saves the whole LeveledCardsData store, not just this card's record.
            GlobalData.LeveledCardsData.Save();
        }

        /// <summary>
        /// Must run before any property is used, because every property dereferences PlData.
        /// </summary>
        public void LoadCard(string cardFullID)
        {
            PlData = GlobalData.LeveledCardsData.GetSO(cardFullID);

            CardFullID = cardFullID;

            DipatchChangeEvent(CardChangeType.All);
        }

        [SerializeField]
        public int NumOfCardsOwned
        {
            get { return PlData.NumOfCards; }
            set
            {
                // Guards against no-op writes, so listeners hear only real changes; the same
                // pattern repeats in each setter below.
                if (PlData.NumOfCards != value)
                {
                    PlData.NumOfCards = value;
                    DipatchChangeEvent(CardChangeType.NumOfCards);
                }
            }
        }

        [SerializeField]
        public int Level
        {
            get { return PlData.Level; }
            set
            {
                if (PlData.Level != value)
                {
                    PlData.Level = value;
                    // A level change raises two events, Level then Quality, so quality listeners
                    // refresh even though no quality value is stored.
                    DipatchChangeEvent(CardChangeType.Level);
                    DipatchChangeEvent(CardChangeType.Quality);
                }
            }
        }

        [SerializeField]
        public int StrengthUpgrades
        {
            get { return PlData.StrUpg; }
            set
            {
                if (PlData.StrUpg != value)
                {
                    PlData.StrUpg = value;
                    DipatchChangeEvent(CardChangeType.Strength);
                }
            }
        }

        [SerializeField]
        public int JumpUpgrades
        {
            get { return PlData.JmpUpg; }
            set
            {
                if (PlData.JmpUpg != value)
                {
                    PlData.JmpUpg = value;
                    DipatchChangeEvent(CardChangeType.Jump);
                }
            }
        }

        [SerializeField]
        public int SpeedUpgrades
        {
            get { return PlData.SpdUpg; }
            set
            {
                if (PlData.SpdUpg != value)
                {
                    PlData.SpdUpg = value;
                    DipatchChangeEvent(CardChangeType.Speed);
                }
            }
        }

        public bool NewCard
        {
            get { return PlData.New; }
            set
            {
                if (PlData.New != value)
                {
                    PlData.New = value;
                    DipatchChangeEvent(CardChangeType.NewCard);

                    // OnNewStateCancle fires only on the true-to-false transition, after the
                    // instance event.
                    if (!value)
                    {
                        if (OnNewStateCancle != null)
                        {
                            OnNewStateCancle(this);
                        }
                    }
                }
            }
        }

        [SerializeField]
        public bool Unlocked
        {
            get { return PlData.Unlck; }
            set
            {
                if (PlData.Unlck != value)
                {
                    PlData.Unlck = value;
                    DipatchChangeEvent(CardChangeType.Lock);
                }
            }
        }

        [SerializeField]
        public bool Owned
        {
            get { return PlData.Own; }
            set
            {
                if (PlData.Own != value)
                {
                    PlData.Own = value;
                    DipatchChangeEvent(CardChangeType.Own);
                    // The static signal is dispatched only when the card becomes owned, after
                    // OnDataChanged has fired.
                    if (PlData.Own)
                        SignalNewPlayerAdded.Dispatch(this);
                }
            }
        }

        public static Signal SignalNotifyChange = new Signal();

        #region change event registration

        private void DipatchChangeEvent(CardChangeType changeType)
        {
            // The null check avoids invoking the event when it has no subscribers.
            if (OnDataChanged != null)
                OnDataChanged(this, changeType);
        }

        #endregion
    }
}
