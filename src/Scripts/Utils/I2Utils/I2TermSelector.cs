using System;
using I2.Loc;

namespace Assets.Scripts.Utils.I2Utils
{
    /// <summary>
    /// A localization term picked in the inspector.
    /// </summary>
    [Serializable]
    public class I2TermSelector
    {
        public string Term;

        /// <summary>
        /// The term's text in the current language; null when the term has none.
        /// </summary>
        public string GetTranslation()
        {
            return LocalizationManager.GetTranslation(Term);
        }
    }
}
