using System.Collections.Generic;
using Assets.Scripts.Core.Saving;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Core.Dough
{
    /// <summary>
    /// The wallet: a balance for every CurrencyID, saved under GetDataStorageSaveName. Changes
    /// are kept in memory until Save is called (or a change is made with save = true), or the
    /// application pauses or quits.
    /// Beside each balance runs a display value: what the UI shows. The currency overlay lets it
    /// lag behind a gain while the fly-in animation plays and catches it up with
    /// AddCurrencyDisplayValue when the animation lands; RefreshAllDisplayValues resyncs all.
    /// </summary>
    public partial class Currency : Singleton<Currency>
    {
        public const string DefinitionsResourcePath = "CurrencyDefinitions";

        #region Serialized data

        public CurrencyDefinitions Definitions;
        public Color FreeTextColor = Color.white;

        #endregion Serialized data

        #region Signals

        /// <summary>
        /// Currency, new balance, difference, and the screen point the change comes from.
        /// </summary>
        public readonly Signal<CurrencyID, long, long, Vector3> SignalOnCurrencyChange = new Signal<CurrencyID, long, long, Vector3>();

        /// <summary>
        /// New coin balance, difference, screen point; raised with SignalOnCurrencyChange for coins.
        /// </summary>
        public readonly Signal<long, long, Vector3> SignalOnCoinsChange = new Signal<long, long, Vector3>();

        /// <summary>
        /// Currency, new display value, difference.
        /// </summary>
        public readonly Signal<CurrencyID, long, long> SignalOnCurrencyDisplayValueChange = new Signal<CurrencyID, long, long>();

        #endregion Signals

        #region Private data

        private JSDataStorage<CurrencySO> _dataStorage;
        private readonly Dictionary<CurrencyID, long> _displayValues = new Dictionary<CurrencyID, long>();

        #endregion Private data

        protected Currency()
        {
        }

        #region MonoBehaviour Implementation

        protected override void Initialize()
        {
            base.Initialize();

            if (Definitions == null)
            {
                Definitions = Resources.Load<CurrencyDefinitions>(DefinitionsResourcePath);
            }

            Load();
        }

        // Going to the background or quitting keeps the balances.
        protected virtual void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Save();
            }
        }

        protected virtual void OnApplicationQuit()
        {
            Save();
        }

        #endregion MonoBehaviour Implementation

        #region Properties

        protected virtual string GetDataStorageSaveName
        {
            get { return "currency"; }
        }

        public long Coins
        {
            get { return GetCurrency(CurrencyID.Coins); }
            set { ChangeCurrency(CurrencyID.Coins, value - GetCurrency(CurrencyID.Coins), false); }
        }

        public long Diamonds
        {
            get { return GetCurrency(CurrencyID.Diamonds); }
            set { ChangeCurrency(CurrencyID.Diamonds, value - GetCurrency(CurrencyID.Diamonds), false); }
        }

        #endregion Properties

        #region Balances

        public long GetCurrency(CurrencyID currencyID)
        {
            CurrencyAmount balance = FindBalance(currencyID);
            return balance != null ? balance.Value : 0;
        }

        public bool HasEnoughCurrency(CurrencyAmount currencyAmount)
        {
            return GetCurrency(currencyAmount.ID) >= currencyAmount.Value;
        }

        public void AddCurrency(CurrencyAmount currencyAmount, bool save = false)
        {
            AddCurrency(currencyAmount.ID, currencyAmount.Value, save);
        }

        public void AddCurrency(CurrencyID currencyID, long amount, bool save = false)
        {
            ChangeCurrency(currencyID, amount, save);
        }

        public void AddCurrencies(IList<CurrencyAmount> currencyAmounts, bool save = false)
        {
            for (int i = 0; i < currencyAmounts.Count; i++)
            {
                ChangeCurrency(currencyAmounts[i].ID, currencyAmounts[i].Value, false);
            }

            if (save)
            {
                Save();
            }
        }

        public void AddCoins(long amount)
        {
            ChangeCurrency(CurrencyID.Coins, amount, false);
        }

        /// <summary>
        /// Takes the amount away; false, with nothing changed, when the balance is smaller.
        /// </summary>
        public bool SpendCurrency(CurrencyAmount currencyAmount)
        {
            return SpendCurrency(currencyAmount.ID, currencyAmount.Value);
        }

        public bool SpendCurrency(CurrencyID currencyID, long amount, bool save = false)
        {
            if (GetCurrency(currencyID) < amount)
            {
                return false;
            }

            ChangeCurrency(currencyID, -amount, save);
            return true;
        }

        public void Save()
        {
            _dataStorage.Save();
        }

        #endregion Balances

        #region Display values

        public long GetDisplayValue(CurrencyID currencyID)
        {
            long value;
            return _displayValues.TryGetValue(currencyID, out value) ? value : GetCurrency(currencyID);
        }

        public void AddCurrencyDisplayValue(CurrencyID currencyID, long difference)
        {
            long value = GetDisplayValue(currencyID) + difference;
            _displayValues[currencyID] = value;

            SignalOnCurrencyDisplayValueChange.Dispatch(currencyID, value, difference);
        }

        /// <summary>
        /// Sets every display value to its balance; each one that moves is announced.
        /// </summary>
        public void RefreshAllDisplayValues()
        {
            foreach (CurrencyID currencyID in System.Enum.GetValues(typeof(CurrencyID)))
            {
                long balance = GetCurrency(currencyID);
                long difference = balance - GetDisplayValue(currencyID);
                _displayValues[currencyID] = balance;

                if (difference != 0)
                {
                    SignalOnCurrencyDisplayValueChange.Dispatch(currencyID, balance, difference);
                }
            }
        }

        #endregion Display values

        #region Definitions and rewards

        /// <summary>
        /// Null for a currency without a definition (Undefined among them).
        /// </summary>
        public CurrencyDefinition GetCurrencyDefinition(CurrencyID currencyID)
        {
            if (Definitions == null)
            {
                return null;
            }

            return Definitions.List.Find(x => x.ID == currencyID);
        }

        #endregion Definitions and rewards

        #region Internal

        private void Load()
        {
            _dataStorage = new JSDataStorage<CurrencySO>(GetDataStorageSaveName, null);

            _displayValues.Clear();
            foreach (CurrencyAmount balance in _dataStorage.Data.Balances)
            {
                _displayValues[balance.ID] = balance.Value;
            }
        }

        private CurrencyAmount FindBalance(CurrencyID currencyID)
        {
            return _dataStorage.Data.Balances.Find(x => x.ID == currencyID);
        }

        private void ChangeCurrency(CurrencyID currencyID, long difference, bool save)
        {
            CurrencyAmount balance = FindBalance(currencyID);

            if (balance == null)
            {
                balance = new CurrencyAmount(currencyID, 0);
                _dataStorage.Data.Balances.Add(balance);
            }

            // The shown value stays where it was until the overlay moves it.
            if (!_displayValues.ContainsKey(currencyID))
            {
                _displayValues[currencyID] = balance.Value;
            }

            balance.Value += difference;

            if (save)
            {
                Save();
            }

            SignalOnCurrencyChange.Dispatch(currencyID, balance.Value, difference, Vector3.zero);

            if (currencyID == CurrencyID.Coins)
            {
                SignalOnCoinsChange.Dispatch(balance.Value, difference, Vector3.zero);
            }
        }

        #endregion Internal
    }
}
