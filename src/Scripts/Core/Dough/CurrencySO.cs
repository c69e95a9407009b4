using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Saving;

namespace Assets.Scripts.Core.Dough
{
    /// <summary>
    /// The saved wallet: one balance per currency that was ever held; a currency missing from
    /// the list has a balance of 0.
    /// </summary>
    [Serializable]
    public class CurrencySO : ASaveObject
    {
        public List<CurrencyAmount> Balances = new List<CurrencyAmount>();

        public override void WriteDefaults()
        {
            Balances = new List<CurrencyAmount>();
        }
    }
}
