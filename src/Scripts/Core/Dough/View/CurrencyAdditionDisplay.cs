using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Dough.View
{
    /// <summary>
    /// A currency amount with the gain beside it, e.g. "120" and "+30".
    /// </summary>
    public class CurrencyAdditionDisplay : CurrencyDisplay
    {
        public Text AdditionText;

        /// <summary>
        /// Shows the addition, with a plus sign when it is positive.
        /// </summary>
        public void SetCurrencyAddition(int addition)
        {
            AdditionText.text = addition > 0 ? "+" + addition : addition.ToString();
            AdditionText.gameObject.SetActive(true);
        }
    }
}
