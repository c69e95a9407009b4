/*
 * Shows the on/off state that flips on each click of the required Button and dispatches the button
 * itself, so listeners read Toggled for the new state. The state is serialized, so a start value
 * set in the inspector is shown when the component is enabled.
 */
using Assets.Scripts.Core.Graphic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// A button that flips between on and off at each click, shows the state on its optional
    /// display and dispatches the new state.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ToggleButton : MonoBehaviour
    {
        public ToggleDisplays Display;

        [SerializeField]
        private bool _toggled;

        private readonly Signal<ToggleButton> _onToggleChangedSignal = new Signal<ToggleButton>();

        public bool Toggled
        {
            get { return _toggled; }
        }

        public Signal<ToggleButton> OnToggleChangedSignal
        {
            get { return _onToggleChangedSignal; }
        }

        private void OnEnable()
        {
            // OnDisable removes the listener again, so re-enabling does not add a second listener.
            GetComponent<Button>().onClick.AddListener(OnClick);
            if (Display != null)
            {
                // The display is synced on each enable, so it matches the state even when the
                // stored value was set while disabled.
                Display.SetState(_toggled);
            }
        }

        private void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        private void OnClick()
        {
            _toggled = !_toggled;
            if (Display != null)
            {
                Display.SetState(_toggled);
            }
            // The signal is dispatched after the display updates; listeners read Toggled for the
            // new value.
            _onToggleChangedSignal.Dispatch(this);
        }
    }
}
