/*
 * Shows one of three sprites on an Image based on two flags. The selected flag overrides
 * everything, and after it comes the on/off flag. Each setter, and SetStates, stores only changed
 * values and then redraws. Awake draws the serialized starting values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.CampaignScreen.Display
{
    public class ToggleWithSelectDisplay : MonoBehaviour
    {
        public Image Image;

        public Sprite OnSprite;
        public Sprite OffSprite;
        public Sprite SelectSprite;

        [SerializeField]
        private bool _state;
        public bool State				{	get { return _state; }			set { SetState(value); }		}

        [SerializeField]
        private bool _selectState;
        public bool SelectState         { get { return _selectState; } set { SetSelectState(value); } }

        private void Awake()
        {
            UpdateImage();
        }

        public void SetStates(bool selectState, bool state)
        {
            // Both flags are written before a single redraw, so no in-between sprite appears as it
            // would when setting them one at a time.
            if (_selectState == selectState && _state == state)
            {
                return;
            }
            _selectState = selectState;
            _state = state;
            UpdateImage();
        }

        private void SetState(bool state)
        {
            if (_state == state)
            {
                return;
            }

            _state = state;
            UpdateImage();
        }

        private void SetSelectState(bool selectState)
        {
            if (_selectState == selectState)
            {
                return;
            }

            _selectState = selectState;
            UpdateImage();
        }

        private void UpdateImage()
        {
            // Without an Image the flags still change but nothing is drawn.
            if (Image != null)
            {
                // Selection wins: SetStates(true, false) still shows SelectSprite, and only when
                // selection is off does _state choose between OnSprite and OffSprite.
                if (_selectState)
                {
                    Image.sprite = SelectSprite;
                }
                else if (State)
                {
                    Image.sprite = OnSprite;
                }
                else
                {
                    Image.sprite = OffSprite;
                }
            }
        }
    }
}
