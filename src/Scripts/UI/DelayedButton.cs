/*
 * Keeps a button non-interactable for Delay seconds each time this component is enabled,
 * optionally showing a whole-second countdown in CountdownText. OnEnable picks the button, may
 * switch off the Localize component on the countdown text, and starts CountdownCoroutine. The
 * coroutine unlocks the button and restores Localize through ReenableLocalize, which OnDisable
 * also calls.
 */
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class DelayedButton : MonoBehaviour
    {
        public float    Delay = 3.0f;

        public bool ShowCountdown = false;

        [ConditionalHide("ShowCountdown")]
        public bool DisableLocalize;

        [ConditionalHide("ShowCountdown")]
        public Text CountdownText;

        [Header("ExternalComponents")]
        public bool UseExtButton = false;

        [ConditionalHide("UseExtButton")]
        public Button ExtButton;

        private Button   _button;
        /// <summary>
        /// Holds the Localize.enabled value found in OnEnable, which ReenableLocalize writes back;
        /// it is only set when a Localize component exists.
        /// </summary>
        private bool     _localizePrevState;

        private void OnEnable()
        {
            if (UseExtButton)
                _button = ExtButton;
            else
                _button = GetComponent<Button>();

            // CountdownText must be assigned when both flags are set, because GetComponent is
            // called on it directly.
            if (ShowCountdown && DisableLocalize)
            {
                var loc = CountdownText.GetComponent<Localize>();
                if (loc != null)
                {
                    _localizePrevState = loc.enabled;
                    loc.enabled = false;
                }
            }

            _button.interactable = false;
            StartCoroutine(CountdownCoroutine(Delay));
        }

        private void OnDisable()
        {
            _button = null;
            ReenableLocalize();
        }

        /// <summary>
        /// Waits out the fractional part first, then counts whole seconds. Delay 3.5 waits 0.5 s,
        /// shows 3, then 2, 1 and 0 a second apart, and unlocks after 3.5 s. Delay 0 never yields,
        /// so the button unlocks before OnEnable returns.
        /// </summary>
        private IEnumerator CountdownCoroutine(float duration)
        {
            var modulo = duration % 1;
            if (modulo > 0)
            {
                duration -= modulo;
                yield return new WaitForSecondsRealtime(modulo);
            }

            var intDuration = Mathf.RoundToInt(duration);
            if(ShowCountdown)
                CountdownText.text = intDuration.ToString();
            while (intDuration > 0)
            {
                yield return new WaitForSecondsRealtime(1);
                intDuration--;
                if(ShowCountdown)
                    CountdownText.text = intDuration.ToString();
            }
            _button.interactable = true;
            ReenableLocalize();
        }

        private void ReenableLocalize()
        {
            if (ShowCountdown && DisableLocalize)
            {
                var loc = CountdownText.GetComponent<Localize>();
                if (loc != null)
                {
                    loc.enabled = _localizePrevState;
                }
            }
        }
    }
}
