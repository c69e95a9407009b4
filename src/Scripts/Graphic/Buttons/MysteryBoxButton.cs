/*
 * Opens the mystery box window on click and shows an alert badge until the mystery video has been
 * watched during the current app-open count. The badge is decided on each enable from saved
 * counters and is hidden at once when the static OnMysteryAdWatched signal fires. The click
 * listener is added in Start and removed in OnDestroy, so it stays attached across disable and
 * enable.
 */
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Timers;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Buttons
{
	[RequireComponent(typeof(Button))]
	public class MysteryBoxButton : MonoBehaviour
	{
	    public GameObject AlertGameObject;

	    private Button _mysteryBoxButton;

		private void Awake()
		{
			_mysteryBoxButton = GetComponent<Button>();
		}

		void Start()
		{
			if (_mysteryBoxButton != null)
			{
				_mysteryBoxButton.onClick.AddListener(OnButtonClick);
			}
		}

        void OnEnable()
        {
            // The alert shows when the last watch was recorded at a lower open count, e.g. watched
            // at 4 with the app now opened 5 times.
            if (ApplicationData.MysteryVideoLastWatch < ApplicationData.AppOpenCount)
            {
                if (AlertGameObject != null)
                {
                    AlertGameObject.SetActive(true);
                }
            }
            else if (AlertGameObject != null)
            {
                AlertGameObject.SetActive(false);
            }

            MysteryBoxWindowController.OnMysteryAdWatched.AddListener(HideAlertObject);
        }

        private void OnDisable()
        {
            MysteryBoxWindowController.OnMysteryAdWatched.RemoveListener(HideAlertObject);
        }

        private void OnDestroy()
		{
			if (_mysteryBoxButton != null)
			{
				_mysteryBoxButton.onClick.RemoveListener(OnButtonClick);
			}
		}

		private void OnButtonClick()
		{
			WindowMgr.OpenWindow(WindowID.MysteryBoxWindow);
		}

        private void HideAlertObject()
        {
            if (AlertGameObject != null)
            {
                AlertGameObject.SetActive(false);
            }
        }
    }
}
