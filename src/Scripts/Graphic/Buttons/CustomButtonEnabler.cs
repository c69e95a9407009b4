/*
 * Wraps the sibling Button so that, while enabled, its clicks invoke the OnClickEvent action, and
 * SetState shows the DisabledSprite overlay when state is false. The Button is cached in Awake,
 * which runs before OnEnable, so the listener is attached on the first enable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Buttons
{
	[RequireComponent(typeof(Button))]
	public class CustomButtonEnabler : MonoBehaviour
	{
		public Image DisabledSprite;

		private Button _button;

		public Action OnClickEvent { get; set; }

		public void DispatchClickEvent()
		{
			// With no subscriber the click is ignored.
			if (OnClickEvent != null)
			{
				OnClickEvent();
			}
		}

		public Button Button
		{
			get { return _button; }
		}

		void Awake()
		{
			_button = GetComponent<Button>();
		}

        private void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(DispatchClickEvent);
            }

        }

        private void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(DispatchClickEvent);
            }

        }

        public void SetState(bool state)
        {
            if (DisabledSprite != null)
            {
                DisabledSprite.gameObject.SetActive(!state);
            }
        }

    }
}
