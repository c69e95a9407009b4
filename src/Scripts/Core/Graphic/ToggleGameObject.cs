using UnityEngine;

namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// Shows OnObject while the state is on and OffObject while it is off; either may be unset.
    /// </summary>
    public class ToggleGameObject : ToggleDisplays
    {
        public GameObject OnObject;
        public GameObject OffObject;

        [SerializeField]
        private bool _state;

        public bool State
        {
            get { return _state; }
            set { SetState(value); }
        }

        protected virtual void Awake()
        {
            // Shows the state the object was set up with.
            UpdateObjects();
        }

        public override void SetState(bool state)
        {
            _state = state;
            UpdateObjects();
        }

        private void UpdateObjects()
        {
            if (OnObject != null)
            {
                OnObject.SetActive(_state);
            }

            if (OffObject != null)
            {
                OffObject.SetActive(!_state);
            }
        }
    }
}
