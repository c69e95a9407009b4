using System;
using System.Collections.Generic;

namespace Assets.Scripts.Core.Dough
{
    /// <summary>
    /// An amount of one currency. A class, not a struct: callers share and change instances in
    /// place (list[i].Value = ...), and a missing amount is null.
    /// </summary>
    [Serializable]
    public class CurrencyAmount
    {
        #region Serialized data

        public CurrencyID ID;
        public long Value;

        #endregion Serialized data

        #region Constructors

        public CurrencyAmount()
        {
        }

        public CurrencyAmount(CurrencyID id, long value)
        {
            ID = id;
            Value = value;
        }

        #endregion Constructors

        #region Static Helpers

        public static CurrencyAmount GetNew(CurrencyID id, long value)
        {
            return new CurrencyAmount(id, value);
        }

        /// <summary>
        /// Adds the amount to the list's entry of the same currency, or appends a new entry when
        /// the list has none; a null list is created first.
        /// </summary>
        public static void AddCurrencyAmount(ref List<CurrencyAmount> currencyAmounts, CurrencyID id, long value)
        {
            if (currencyAmounts == null)
            {
                currencyAmounts = new List<CurrencyAmount>();
            }

            CurrencyAmount existing = currencyAmounts.Find(x => x.ID == id);

            if (existing != null)
            {
                existing.Value += value;
            }
            else
            {
                currencyAmounts.Add(new CurrencyAmount(id, value));
            }
        }

        #endregion Static Helpers

        #region General Methods

        /// <summary>
        /// Short text for price lists, e.g. "3x Dumb1".
        /// </summary>
        public string ToCustomString()
        {
            return Value + "x " + ID;
        }

        public override string ToString()
        {
            return ID + ": " + Value;
        }

        #endregion General Methods
    }
}
