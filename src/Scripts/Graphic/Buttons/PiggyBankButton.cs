/*
 * Piggy bank button that mirrors PiggyBankManager: balance and full-state signals update the
 * display, the full indicator and a coin animation, and a click opens the piggy bank window once
 * until it closes. With a TriggerButton assigned, the first enable hides the object until that
 * button shows it. ParentWindow ties the button to a window controller whose close-animation
 * signal deactivates this object, and the setter moves that listener from the old window to the
 * new one. The manager listeners exist only between enable and disable.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough.View;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects;
using Assets.Scripts.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Buttons
{
	public class PiggyBankButton : MonoBehaviour
	{
		#region Fields

		public Button PigButton;
		public GameObject IndicatorFull;
		public CurrencyDisplay BalanceDisplay;
        [Tooltip("The pig button will hide until this button is clicked. Leave blank (null) if the pig button should appear straight away")]
	    public Button TriggerButton;

		[SerializeField]
		private Animator animator;

		/// <summary>
		/// Window this button belongs to, used to stop the after-level countdown and to hook the
		/// close animation; set it through ParentWindow.
		/// </summary>
		private WindowDetail _parentWindow;

		private readonly int _animatorHashAddCoins = Animator.StringToHash("AddCoins");
        private readonly int _animatorHashSlideIn = Animator.StringToHash("SlideIn");

        private bool _listenerRegistered;
		private bool _buttonClicked;
	    private bool _triggerButtonRegistered;

        #endregion

		#region Properties

		public WindowDetail ParentWindow
		{
            get
            {
                return _parentWindow;
            }
            set
            {
                // Unregistering first keeps the close listener on one window at a time; assigning
                // the same window twice leaves it attached once.
                UnregisterParentWindowClosedCallback();

                _parentWindow = value;

                RegisterParentWindowClosedCallback();
            }
		}

        public bool SlideInAnimation = true;

        #endregion

        #region Interface

        private void OnEnable()
        {
            if (TriggerButton != null && !_triggerButtonRegistered)
            {
                TriggerButton.onClick.AddListener(OnTriggerButtonClicked);
                _triggerButtonRegistered = true;

                // SetActive(false) inside OnEnable runs OnDisable, so the registration below
                // is skipped for this call.
                gameObject.SetActive(false);
                return;
            }

            if (PigButton != null && !_listenerRegistered)
            {
                _listenerRegistered = true;
                PigButton.onClick.AddListener(OnPigClick);
            }

            Singleton<PiggyBankManager>.Instance.SignalOnPiggyBankBalanceChanged.AddListener(OnBalanceChanged);
            Singleton<PiggyBankManager>.Instance.SignalOnPiggyBankFull.AddListener(OnPiggyFullChanged);

            if (BalanceDisplay != null)
            {
                // Seeds the display and indicator from the manager's current values, since the
                // signals only report later changes.
                BalanceDisplay.SetCurrency(Singleton<PiggyBankManager>.Instance.Balance);
            }

            SetPiggyFull(Singleton<PiggyBankManager>.Instance.IsFull);

            if (SlideInAnimation && animator != null)
            {
                animator.SetTrigger(_animatorHashSlideIn);
            }

            // Adds back the close listener that OnDisable removed.
            RegisterParentWindowClosedCallback();
        }

        private void OnDisable()
        {
            if (PigButton != null)
            {
                PigButton.onClick.RemoveListener(OnPigClick);
            }

            _listenerRegistered = false;

            if (Singleton<PiggyBankManager>.Instance != null)
            {
                Singleton<PiggyBankManager>.Instance.SignalOnPiggyBankBalanceChanged.RemoveListener(OnBalanceChanged);
                Singleton<PiggyBankManager>.Instance.SignalOnPiggyBankFull.RemoveListener(OnPiggyFullChanged);
            }

            UnregisterParentWindowClosedCallback();
        }

        public void OnWindowClosedCallback(WindowDetail detail, object ctx)
        {
            _buttonClicked = false;
        }

        public void DisableButton()
        {
            // Also used as the parent window's close-animation listener, so the button goes
            // inactive once that window finishes closing.
            gameObject.SetActive(false);
        }

        public void PlayCoinSound()
        {
            SoundManager.PlaySFX(SoundModel.Instance.CoinOneTime);
        }

        #endregion

		#region Private

		private void OnBalanceChanged(int newBalance, int oldBalance)
		{
            // Updates are skipped when the button is not in the active window context; see
            // IsParentWindowActive.
            if (IsParentWindowActive() == false)
		    {
		        return;
		    }

			if (BalanceDisplay != null)
			{
				BalanceDisplay.SetCurrency(newBalance);
			}

			// The coin animation plays only for gains of 3 or more, e.g. 10 to 13 animates while
			// 10 to 12 or any drop does not.
			if (newBalance - oldBalance >= 3 && animator != null)
			{
				animator.SetTrigger(_animatorHashAddCoins);
			}
		}

		private void OnPiggyFullChanged(bool isFull)
		{
			SetPiggyFull(isFull);
		}

		private void OnPigClick()
		{
			if (!_buttonClicked)
			{
				SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.PiggyBankWindow, WindowManager.GetParentWindowDetail(gameObject), null, OnWindowClosedCallback);
				_buttonClicked = true;

				// Opening the piggy bank from the after-level window stops that window's
				// countdown.
				if (_parentWindow != null && _parentWindow.WindowId == WindowID.AfterLevelWindow)
                {
                    if (_parentWindow.WindowController != null)
                    {
                        AfterLevelController ctrl = _parentWindow.WindowController as AfterLevelController;

                        if (ctrl != null)
                        {
                            ctrl.StopCountdown();
                        }
                    }
                }
			}
		}

        private void RegisterParentWindowClosedCallback()
        {
            if (_parentWindow != null && _parentWindow.WindowController != null)
            {
                _parentWindow.WindowController.OnCloseAnimationFinishedSignal.AddListener(DisableButton);
            }
        }

        private void UnregisterParentWindowClosedCallback()
        {
            if (_parentWindow != null && _parentWindow.WindowController != null)
            {
                _parentWindow.WindowController.OnCloseAnimationFinishedSignal.RemoveListener(DisableButton);
            }
        }

        private void OnTriggerButtonClicked()
	    {
	        // SetActive(true) runs OnEnable while _triggerButtonRegistered is still true, so that
	        // enable registers normally; the flag is cleared afterward, so a later enable hides
	        // the object and waits for the trigger again.
	        gameObject.SetActive(true);

            if (TriggerButton != null)
	        {
	            TriggerButton.onClick.RemoveListener(OnTriggerButtonClicked);
	        }
	        _triggerButtonRegistered = false;
	    }

		private void SetPiggyFull(bool isFull)
		{
			IndicatorFull.SetActive(isFull);
		}

        private bool IsParentWindowActive()
        {
            WindowDetail parentDetail = WindowManager.GetParentWindowDetail(gameObject);
            if (parentDetail == null)
            {
                // With no parent window the button counts as active only when no windows are open;
                // with a parent it always counts as active.
                return WindowMgr.OpenedWindows.Count < 1;
            }

            return true;
        }

		#endregion
	}
}
