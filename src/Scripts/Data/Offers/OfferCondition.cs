using UnityEngine;

namespace Assets.Scripts.Data.Offers
{
    /// <summary>
    /// Base for conditions used for determining special offers
    /// </summary>
    public abstract class OfferCondition : ScriptableObject
    {

        #region Methods

        /// <summary>
        /// Should be overriden by concrete Implementation
        /// </summary>
        public abstract bool CheckCondition();

        #endregion

    }
}
