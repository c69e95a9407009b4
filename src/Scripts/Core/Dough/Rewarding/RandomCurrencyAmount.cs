using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Dough.Rewarding
{
    /// <summary>
    /// A currency with an amount range; each roll draws an amount from Min to Max, both included.
    /// </summary>
    [Serializable]
    public class RandomCurrencyAmount
    {
        #region Serialized data

        public CurrencyID ID;
        public long Min;
        public long Max;

        #endregion Serialized data

        #region General Methods

        /// <summary>
        /// A Max below Min gives Min.
        /// </summary>
        public void GetCurrencyAmount(out CurrencyID currencyID, out long amount)
        {
            currencyID = ID;
            amount = Max > Min ? Min + (long)(Random.value * (Max - Min + 1)) : Min;

            if (amount > Max && Max > Min)
            {
                amount = Max;
            }
        }

        #endregion General Methods
    }
}
