/*
 * Wires the settings window's four buttons to click handlers while the component is enabled. Every
 * click plays the shared button-click sound. The controls, language and credits buttons then ask
 * the window manager singleton to open their own window, passing this window's opened-window
 * detail as the context. The sound button only plays the click. Listeners are added in OnEnable
 * and removed in OnDisable, so they exist only while the component is enabled.
 */
namespace Assets.Scripts.Windows
{
    using Assets.Scripts.Data;
    using Assets.Scripts.Windows.Extensions;
    using UnityEngine;
    using UnityEngine.UI;

    public class SettingsWindowController : PuppetBaseWindowController
    {
        [Header("Sound")]
        public Button SoundButton;

        [Header("Controls")]
        public Button ControlsButton;

        [Header("Language")]
        public Button LanguageButton;

        [Header("Credits")]
        public Button CreditsButton;

        /// <summary>
        /// Each button field is optional, and a null field just skips wiring for that button.
        /// Pairing each add with a remove in OnDisable keeps one listener per button across
        /// repeated enable and disable cycles.
        /// </summary>
        private void OnEnable()
        {
            if (this.SoundButton != null)
            {
                this.SoundButton.onClick.AddListener(this.OnSoundClick);
            }

            if (this.ControlsButton != null)
            {
                this.ControlsButton.onClick.AddListener(this.OnControlsClick);
            }

            if (this.LanguageButton != null)
            {
                this.LanguageButton.onClick.AddListener(this.OnLanguageClick);
            }

            if (this.CreditsButton != null)
            {
                this.CreditsButton.onClick.AddListener(this.OnCreditsClick);
            }
        }

        /// <summary>
        /// Removes the same method-group handlers added in OnEnable. Without this, each
        /// disable/enable cycle would add another listener, and one click would run its handler,
        /// and play the sound, several times.
        /// </summary>
        private void OnDisable()
        {
            if (this.SoundButton != null)
            {
                this.SoundButton.onClick.RemoveListener(this.OnSoundClick);
            }

            if (this.ControlsButton != null)
            {
                this.ControlsButton.onClick.RemoveListener(this.OnControlsClick);
            }

            if (this.LanguageButton != null)
            {
                this.LanguageButton.onClick.RemoveListener(this.OnLanguageClick);
            }

            if (this.CreditsButton != null)
            {
                this.CreditsButton.onClick.RemoveListener(this.OnCreditsClick);
            }
        }

        /// <summary>
        /// Settings need no setup per open, so the context object is ignored.
        /// </summary>
        protected internal override void PrepareToOpenWindow(object context)
        {
        }

        private void OnSoundClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
        }

        private void OnLanguageClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            Core.Singleton<Core.View.Window.WindowManager>.Instance.OpenWindow(Core.View.Window.WindowID.LanguageWindow, this.GetOpenedWindowDetail());
        }

        private void OnControlsClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            Core.Singleton<Core.View.Window.WindowManager>.Instance.OpenWindow(Core.View.Window.WindowID.ControlsWindow, this.GetOpenedWindowDetail());
        }

        private void OnCreditsClick()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

            Core.Singleton<Core.View.Window.WindowManager>.Instance.OpenWindow(Core.View.Window.WindowID.CreditsWindow, this.GetOpenedWindowDetail());
        }
    }
}
