/*
 * Shop tab that extends ToggleImage and forwards its Button's clicks to the OnClickEvent action
 * while enabled. Awake calls base.Awake before caching the Button so the ToggleImage setup still
 * runs.
 */
using Assets.Scripts.Core.Graphic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Buttons
{
	[RequireComponent(typeof(Button))]
	public class ShopTabButton : ToggleImage
	{
		private Button _button;

        public Action OnClickEvent { get; set; }

        public void DispatchClickEvent()
        {
            // A click with no subscriber does nothing.
            if (OnClickEvent != null)
            {
                OnClickEvent();
            }
        }

		public Button Button
		{
			get { return _button; }
		}

		protected override void Awake()
		{
			base.Awake();
			_button = GetComponent<Button>();
		}

        void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(DispatchClickEvent);
            }
        }

        void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(DispatchClickEvent);
            }
        }
	}
}
