// Stand-in for I2 Localization's Localize component (I2.Loc): writes its term's text in the current language into the Text on its object.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>
    /// Localizes the Text on its object. Setting Term (or SetTerm) always rewrites the text, even
    /// while disabled; enabling it or switching the language rewrites the text of an enabled
    /// Localize on an active object when the language differs from the one it last used. A term
    /// without a translation shows as the term itself; with no term set, the Text's own text is
    /// taken as the term. {[NAME]} parameters are filled from LocalizationParamsManager.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        [SerializeField]
        private string mTerm = string.Empty;

        /// <summary>The language of the last localization, or null before the first one.</summary>
        public string LastLocalizedLanguage { get; private set; }

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            mTerm = primary ?? string.Empty;
            OnLocalize(true);
        }

        private void OnEnable()
        {
            LocalizationManager.Register(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.Unregister(this);
        }

        private void OnDestroy()
        {
            LocalizationManager.Unregister(this);
        }

        public void OnLocalize(bool Force = false)
        {
            if (!Force && !isActiveAndEnabled)
            {
                return;
            }

            string language = LocalizationManager.CurrentLanguage;
            if (!Force && LastLocalizedLanguage == language)
            {
                return;
            }

            LastLocalizedLanguage = language;

            var label = GetComponent<Text>();
            if (label == null)
            {
                return;
            }

            string term = string.IsNullOrEmpty(mTerm) ? label.text : mTerm;
            if (string.IsNullOrEmpty(term))
            {
                return;
            }

            string translation = LocalizationManager.GetTranslation(term) ?? term;
            label.text = LocalizationManager.ApplyLocalizationParams(translation, gameObject);
        }
    }
}
