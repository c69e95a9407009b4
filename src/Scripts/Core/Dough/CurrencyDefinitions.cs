using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Dough
{
    /// <summary>
    /// The definition of every currency the game pays with, one per CurrencyID.
    /// </summary>
    [CreateAssetMenu(fileName = "CurrencyDefinitions", menuName = "DorlaVia/Currency/Definitions")]
    public class CurrencyDefinitions : ScriptableObject
    {
        public List<CurrencyDefinition> List = new List<CurrencyDefinition>();
    }
}
