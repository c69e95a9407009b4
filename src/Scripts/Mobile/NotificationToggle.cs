/*
 * Button-driven toggle in which each click writes the inverse of GetToggleState through
 * SetToggleState, then refreshes ToglImage from the value read back. Subclasses override both
 * virtual methods to bind real storage. The base reads true and stores nothing, so clicks leave it
 * on.
 */
using System.Diagnostics.CodeAnalysis;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Graphic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mobile
{
    [RequireComponent(typeof(Button))]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    public class NotificationToggle : MonoBehaviour
    {
        public ToggleImage ToglImage;
        
        private Button _button;
        private void Awake()
        {
            _button = GetComponent<Button>();            
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(OnClick);
            
            // Refreshes on enable, so the image shows any change made while the object was
            // inactive.
            UpdateState();            
        }
        
        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnClick);
        }

        public void UpdateState()
        {
            if (ToglImage != null)
            {
                ToglImage.SetState(GetToggleState());    
            }
        }

        protected virtual bool GetToggleState()
        {
            return true;
        }

        protected virtual void SetToggleState(bool state)
        {
        }
            
        private void OnClick()
        {
            SetToggleState(!GetToggleState());
            UpdateState();
        }
    }
}
