// Stand-in for I2 Localization's SetLanguage component (I2.Loc): a language button that switches LocalizationManager.CurrentLanguage to _Language.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>
    /// In the game the Button on the same object calls ApplyLanguage through a listener set in the
    /// editor, which Unity runs before listeners added from code. The stand-in puts ApplyLanguage
    /// first on that Button's onClick itself (once), so code listeners such as
    /// LanguageWindowController's already see the new language.
    /// </summary>
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        private bool _hooked;

        public void ApplyLanguage()
        {
            LocalizationManager.CurrentLanguage = _Language;
        }

        public void OnClick()
        {
            ApplyLanguage();
        }

        private void OnEnable()
        {
            HookButton();
        }

        private void Start()
        {
            HookButton();
        }

        private void HookButton()
        {
            if (_hooked)
            {
                return;
            }

            var button = GetComponent<Button>();
            if (button == null)
            {
                return;
            }

            button.onClick.Listeners.Insert(0, (UnityAction)ApplyLanguage);
            _hooked = true;
        }
    }
}
