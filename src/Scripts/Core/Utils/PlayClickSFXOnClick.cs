/*
 * Plays SoundModel's button-click effect through SoundManager each time the Button on this object
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Utils
{
    [RequireComponent(typeof(Button))]
    public class PlayClickSFXOnClick : MonoBehaviour
    {
        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        /// <summary>
        /// The listener is added on enable and removed on disable, so a disabled object plays
        /// nothing and re-enabling does not register it twice.
        /// </summary>
        private void OnEnable()
        {
            _button.onClick.AddListener(Play);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(Play);
        }

        public void Play()
        {
            SoundManager.PlaySFX(global::Assets.Scripts.Data.SoundModel.Instance.ButtonClick);
        }
    }
}
