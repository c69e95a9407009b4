/*
 * Drives the piggy bank window, which mirrors PiggyBankManager's balance and full state and lets
 * the player break the bank and claim what it holds. Button and manager listeners are added in
 * OnEnable and removed in OnDisable. PrepareToOpenWindow picks the free or paid break button and
 * may open a tutorial window over them. The bank breaks either for free, while free uses remain,
 * or through OnPurchaseComplete after a purchase. Breaking turns the window into a claim-only
 * state, whose claim button calls PiggyBankManager.Claim and closes the window.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Windows.Tutorial;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Scripts.Windows
{
	public class PiggyBankWindowController : PuppetBaseWindowController
	{
		/// <summary>
		/// Both break buttons share OnBreakButtonClicked, which breaks only while free uses remain,
		/// so the paid path breaks the bank through OnPurchaseComplete instead.
		/// </summary>
		public Button BreakButtonPaid;
		public Button BreakButtonFree;
		public Button ClaimButton;
		public Button CloseButton;

		public Core.Dough.View.CurrencyDisplay BalanceDisplay;
		public Core.Dough.View.CurrencyDisplay ClaimAmountDisplay;

		public GameObject PiggyDefault;
		public GameObject PiggyBroken;

		public GameObject RibbonFull;

		public TutorialTask Tutorial14;

		//----------------------------------------------------------------
		private long _claimAmount;

		//UNITY--------------------------------------------------------------
		private void OnEnable()
		{
			if(BreakButtonPaid != null)
				BreakButtonPaid.onClick.AddListener(OnBreakButtonClicked);

			if(BreakButtonFree != null)
				BreakButtonFree.onClick.AddListener(OnBreakButtonClicked);

			if(ClaimButton != null)
				ClaimButton.onClick.AddListener(OnClaimButtonClicked);

			if(CloseButton != null)
				CloseButton.onClick.AddListener(OnCloseButtonClicked);

			// These are removed again in OnDisable, so balance and full-state updates only reach
			// the window while it is enabled.
			PiggyBankManager.Instance.SignalOnPiggyBankBalanceChanged.AddListener(OnBalanceChanged);
			PiggyBankManager.Instance.SignalOnPiggyBankFull.AddListener(OnFullChanged);
		}

		//--------------------------------------------------------------------
		private void OnDisable()
		{
			if(BreakButtonPaid != null)
				BreakButtonPaid.onClick.RemoveListener(OnBreakButtonClicked);

			if(BreakButtonFree != null)
				BreakButtonFree.onClick.RemoveListener(OnBreakButtonClicked);

			if(ClaimButton != null)
				ClaimButton.onClick.RemoveListener(OnClaimButtonClicked);

			if(CloseButton != null)
				CloseButton.onClick.RemoveListener(OnCloseButtonClicked);

			PiggyBankManager.Instance.SignalOnPiggyBankBalanceChanged.RemoveListener(OnBalanceChanged);
			PiggyBankManager.Instance.SignalOnPiggyBankFull.RemoveListener(OnFullChanged);
		}

		//--------------------------------------------------------------------
		public void OnPurchaseComplete(Product product)
		{
			GAWrapper.Instance.LogRealMoneyPurchase(product.definition.id);
			// The balance is logged before BreakPiggyBank calls Break, so the log records the
			// amount held at the moment of breaking.
			GAWrapper.Instance.LogPiggyBankBreak(PiggyBankManager.Instance.Balance, GAWrapper.PiggyBankBreakType.InApp);
			BreakPiggyBank();
		}

		//--------------------------------------------------------------------
		private IEnumerator WaitingForAnimationEnd(TutorialMainWindow window)
		{
			window.gameObject.SetActive(false);

			yield return new WaitForSecondsRealtime(2.0f);

			window.gameObject.SetActive(true);
		}

		//--------------------------------------------------------------------
		public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
		{
			if(eventID == DestroyPig.UpdateScreenID && param != null)
			{
				// The parameter is unboxed straight to int, so anything other than a boxed int
				// throws here.
				int step = (int)param;

				if(step == 1)
				{
					// Step 1 breaks the bank as the free button would, which only happens while
					// free uses remain.
					OnBreakButtonClicked();

					TutorialMainWindow[] objects = FindObjectsOfType(typeof(TutorialMainWindow)) as TutorialMainWindow[];

					if(objects.Length != 0)
						StartCoroutine(WaitingForAnimationEnd(objects[0]));
				}

				// Any step of this event is consumed here; all other events are passed on.
				stopPropagation = true;
				return;
			}
			stopPropagation = false;
		}

		//--------------------------------------------------------------------
		private void TutorialBtnDestroyCallback(WindowDetail wd, object context)
		{
			OnClaimButtonClicked();

			GlobalData.HintsData.Tutorial14Played = true;
			GlobalData.HintsData.Save();
		}

		//--------------------------------------------------------------------
		private void OnBreakButtonClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);

			if(PiggyBankManager.Instance.FreeUsesRemaining > 0)
			{
				GAWrapper.Instance.LogPiggyBankBreak(PiggyBankManager.Instance.Balance, GAWrapper.PiggyBankBreakType.Free);
				BreakPiggyBank();
			}
		}

		//--------------------------------------------------------------------
		private void OnClaimButtonClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);
			SoundManager.PlaySFX(SoundModel.Instance.Coins, false, 0f, float.MaxValue, float.MaxValue);

			PiggyBankManager.Instance.Claim();
			CloseWindow();
		}

		//--------------------------------------------------------------------
		private void OnCloseButtonClicked()
		{
			CloseWindow();
		}

		//--------------------------------------------------------------------
		private void OnBalanceChanged(int newBalance, int oldBalance)
		{
			UpdateBalanceText(newBalance);
		}

		//--------------------------------------------------------------------
		private void OnFullChanged(bool isFull)
		{
			DisplayRibbonFull(isFull);
		}

		//--------------------------------------------------------------------
		private void BreakPiggyBank()
		{
			//We don't want the balance updated, we want our claim amount to be locked in
			PiggyBankManager.Instance.SignalOnPiggyBankBalanceChanged.RemoveListener(OnBalanceChanged);

			SoundManager.PlaySFX(SoundModel.Instance.PiggyBankBreak, false, 0.5f, float.MaxValue, float.MaxValue);
			PiggyBankManager.Instance.Break();

			// Swaps to the broken piggy and leaves only the claim button, with the close button
			// hidden, so the player leaves by claiming.
			if(PiggyDefault != null)
				PiggyDefault.SetActive(false);

			if(PiggyBroken != null)
				PiggyBroken.SetActive(true);

			if(BreakButtonFree != null)
				BreakButtonFree.gameObject.SetActive(false);
			if(BreakButtonPaid != null)
				BreakButtonPaid.gameObject.SetActive(false);

			if(ClaimButton != null)
				ClaimButton.gameObject.SetActive(true);

			if(CloseButton != null)
				CloseButton.gameObject.SetActive(false);
		}

		//--------------------------------------------------------------------
		private void UpdateBalanceText(int balance)
		{
			//Maintain max balance claim if anything
			_claimAmount = MathHelper.Max(balance, _claimAmount);

			if(BalanceDisplay != null)
				BalanceDisplay.SetCurrency(balance);

			if(ClaimAmountDisplay != null)
				ClaimAmountDisplay.SetCurrency(_claimAmount);
		}

		//--------------------------------------------------------------------
		private void DisplayRibbonFull(bool display)
		{
			if(RibbonFull != null)
				RibbonFull.SetActive(display);
		}

		//--------------------------------------------------------------------
		protected internal override void PrepareToOpenWindow(object context)
		{
			PiggyBankManager pbm = PiggyBankManager.Instance;
			UpdateBalanceText(pbm.Balance);

			// The paid and free buttons depend on opposite tests of FreeUsesRemaining, so at most
			// one of them is shown.
			if(BreakButtonPaid != null)
				BreakButtonPaid.gameObject.SetActive(pbm.FreeUsesRemaining <= 0);
			if(BreakButtonFree != null)
			{
				BreakButtonFree.gameObject.SetActive(pbm.FreeUsesRemaining > 0);

				//Show tutorial
				if(Tutorial14 != null &&
					PiggyBankManager.Instance.IsFull &&
					!GlobalData.HintsData.Tutorial14Played)
				{
					// The tutorial points at the free break button and the claim button, and it
					// receives this window in its context.
					List<GameObject> tutorialTargets = new List<GameObject>() { BreakButtonFree.gameObject, ClaimButton.gameObject };
					WindowManager.Instance.OpenWindow(WindowID.TutorialMainWindow, null, new TutorialContext(Tutorial14, TutorialMainWindow.GetObjectTransforms(tutorialTargets), this), TutorialBtnDestroyCallback, null);
				}
			}

			DisplayRibbonFull(pbm.IsFull);
		}
	}
}
