/*
 * Entry button for the lucky wheel window, driven by the shared lucky-wheel timer: each tick
 * writes the remaining time into TimerText, and expiry grants a free spin through ResetLuckyWheel.
 * CheckState shows the alert while free spins are available and the countdown otherwise. A click
 * opens the window once, and the _buttonClicked latch blocks further opens until the close
 * callback clears it. Spin state lives in CampaignGlobalData and is saved after every reset.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Timers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Buttons
{
	public class LuckyWheelButton : MonoBehaviour
	{
		#region Fields

		public Button WheelButton;
		public GameObject AlertObject;
		public Text TimerText;

		[SerializeField]
		private Animator animator;

		private bool _listenerRegistered;
		/// <summary>
		/// Latch against opening the window twice; only OnWindowClosedCallback clears it.
		/// </summary>
		private bool _buttonClicked;

		#endregion

		#region Interface

		private void OnEnable()
		{
			if (WheelButton != null && !_listenerRegistered)
			{
				_listenerRegistered = true;
                WheelButton.onClick.AddListener(OnWheelClick);
			}

            if (QUAROVIOTimerManager.LuckyWheelTimerRef != null)
            {
                QUAROVIOTimerManager.LuckyWheelTimerRef.SignalOnTimeChange.AddListener(OnTimeChange);
                QUAROVIOTimerManager.LuckyWheelTimerRef.OnTimerExpiredSignal.AddListener(OnTimerEnd);

                // Catches an expiry that happened while this button was disabled and had no
                // OnTimerEnd listener, as long as the reset flag is still set.
                if (CampaignGlobalData.LuckyWheelReset && QUAROVIOTimerManager.LuckyWheelTimerRef.State == TimerController.TimerState.Expired)
                {
                    ResetLuckyWheel();
                }          
            }

            // With no free spins left and the timer not running, a new countdown is started so the
            // button has a time to show.
            if (QUAROVIOTimerManager.LuckyWheelTimerRef != null && QUAROVIOTimerManager.LuckyWheelTimerRef.State != TimerController.TimerState.Running && CampaignGlobalData.LuckyWheelFreeSpins <= 0)
            {
                QUAROVIOTimerManager.LuckyWheelTimerRef.StartFreeSpinTimer();
            }

            CheckState();
		}

		private void OnDisable()
		{
			if (WheelButton != null)
			{
				WheelButton.onClick.RemoveListener(OnWheelClick);
			}

		    if (QUAROVIOTimerManager.LuckyWheelTimerRef != null)
		    {
                QUAROVIOTimerManager.LuckyWheelTimerRef.SignalOnTimeChange.RemoveListener(OnTimeChange);
                QUAROVIOTimerManager.LuckyWheelTimerRef.OnTimerExpiredSignal.RemoveListener(OnTimerEnd);
            }
	        // Cleared so the next OnEnable adds the click listener that was just removed.
	        _listenerRegistered = false;   
		}

		public void OnWindowClosedCallback(WindowDetail detail, object ctx)
        {
            _buttonClicked = false;
            CheckState();
        }

        public void PlayCoinSound()
        {
            SoundManager.PlaySFX(SoundModel.Instance.CoinOneTime);
        }

	    private void CheckState()
	    {
            if (CampaignGlobalData.LuckyWheelFreeSpins > 0)
            {
                TimerText.gameObject.SetActive(false);
                AlertObject.SetActive(true);
            }
            else
            {
                TimerText.gameObject.SetActive(true);
                AlertObject.SetActive(false);
            }
	    }

        [ContextMenu("reset")]
        public static void ResetLuckyWheel()
        {
            // The flag makes this one-shot: it is cleared and saved here, so repeated expiry or
            // enable calls grant one spin until the flag is set again.
            if (CampaignGlobalData.LuckyWheelReset)
            {
                // A negative stored count is raised to 0 before the spin is added, e.g. -2 becomes
                // 1 and 3 becomes 4.
                CampaignGlobalData.LuckyWheelFreeSpins = Mathf.Max(0, CampaignGlobalData.LuckyWheelFreeSpins) + 1;
                CampaignGlobalData.LuckyWheelVideoSpin = false;
                CampaignGlobalData.LuckyWheelDiamondsSpin = 0;
                CampaignGlobalData.LuckyWheelReset = false;
                CampaignGlobalData.Save();
            }
        }

        [ContextMenu("reset")]
        private void reset()
        {
            CampaignGlobalData.LuckyWheelFreeSpins = Mathf.Max(0, CampaignGlobalData.LuckyWheelFreeSpins) + 1;
            CampaignGlobalData.LuckyWheelVideoSpin = false;
            CampaignGlobalData.LuckyWheelDiamondsSpin = 0;
            CampaignGlobalData.LuckyWheelReset = false;
            CampaignGlobalData.Save();
        }

        #endregion

        #region Private

        private void OnTimeChange(double time)
        {
            if (TimerText != null)
            {
                TimerText.text = DateTimeHelper.TimeToStringHighest2(time);
            }
        }

        private void OnTimerEnd()
        {
            ResetLuckyWheel();
            CheckState();
        }

        private void OnWheelClick()
        {
            if (!_buttonClicked)
            {
                SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
                // Passing OnWindowClosedCallback lets the window's closing clear the latch and
                // refresh the alert.
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.LuckyWheelWindow, WindowManager.GetParentWindowDetail(gameObject), this, OnWindowClosedCallback);
                _buttonClicked = true;
            }
        }

        #endregion
	}
}
