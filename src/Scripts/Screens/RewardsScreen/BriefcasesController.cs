using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Windows;
using I2.Loc;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Screens.RewardsScreen
{
	public class BriefcasesController : MonoBehaviour
	{
		public ChestID						ChestID;
		public ChestSecondaryID				ChestSecondaryID;
		public CurrencyAmount				PurchasePrice;

		public Text							TitleText;
		public Localize						TitleLocalize;
		public Image						ChestImage;
		public Image						BackgroundImage;
		public Button						OpenBtn;
		public CurrencyDisplay				PriceDisplay;

		[Space(10)] 
		public bool							UpdateChestImage = true;
		public bool							UpdateTitle = true;
		public bool							UpdateTitleColor = true;
		public bool							UpdateBackgroundColor = true;

		/// <summary>
		/// Listeners are added on enable and removed on disable, so a disabled briefcase ignores
		/// clicks and balance changes.
		/// </summary>
		private void OnEnable()
		{
			if(OpenBtn != null)
			{ OpenBtn.onClick.AddListener(OnBtnClicked); }
			if(Currency.Instance != null)
			{ Currency.Instance.SignalOnCurrencyChange.AddListener(OnCurrencyChange); }
			UpdateGraphic();
		}

		private void OnDisable()
		{
			if(OpenBtn != null)
			{ OpenBtn.onClick.RemoveListener(OnBtnClicked); }
			if(Currency.Instance != null)
			{ Currency.Instance.SignalOnCurrencyChange.RemoveListener(OnCurrencyChange); }
		}

		/// <summary>
		/// Any field left unset is skipped; a chest that cannot be found shows "N/A" instead of a
		/// price.
		/// </summary>
		public void UpdateGraphic()
		{
			Chest chest = SoccerCurrency.SoccerInstance.GetChest(ChestID, ChestSecondaryID);
			if(chest != null)
			{
				if(UpdateTitleColor && TitleText != null)
				{ chest.NameTerm.UpdateColor(TitleText); }
				if(UpdateTitle && TitleLocalize != null)
				{ TitleLocalize.Term = chest.NameTerm.Term; }
				if(UpdateBackgroundColor && BackgroundImage != null)
				{ BackgroundImage.color = chest.BackgroundColor; }
				if(UpdateChestImage && ChestImage != null)
				{ ChestImage.sprite = chest.ChestClosedIcon; }
			}
			if(PriceDisplay != null)
			{
				if(chest != null)
				{ PriceDisplay.SetCurrency(PurchasePrice); }
				else
				{ PriceDisplay.SetCurrencyText(CurrencyID.Undefined, "N/A", Currency.Instance.FreeTextColor); }
			}
		}

		/// <summary>
		/// Redrawn on every balance change, whatever currency changed.
		/// </summary>
		private void OnCurrencyChange(CurrencyID currencyID, long amount, long difference, Vector3 position)
		{
			UpdateGraphic();
		}

		private void OnBtnClicked()
		{
			Chest chest = SoccerCurrency.SoccerInstance.GetChest(ChestID, ChestSecondaryID);
			if(chest != null)
			{
				if(Currency.Instance.HasEnoughCurrency(PurchasePrice))
				{
					List<CurrencyAmount> rewards = new List<CurrencyAmount>();
					List<CardAmount> rewardCards = new List<CardAmount>();
					// Rewards are rolled before the price is spent, and the claim window gets the
					// same lists.
					chest.ConditionalReward.GenerateRewards(ref rewards, ref rewardCards, true);
					Currency.Instance.SpendCurrency(PurchasePrice);
					SoundManager.PlaySFX(SoundModel.Instance.Coins);
					WindowManager.Instance.OpenWindow(WindowID.ClaimBriefcaseWindow, windowParam: new ClaimChestParams(ChestID, ChestSecondaryID, rewards, rewardCards));
				}
				else
				{
					// A coin price opens the coins tab; any other currency opens the diamonds tab.
					NewShopWindowController.Tab currencyTabId = PurchasePrice.ID == CurrencyID.Coins ? NewShopWindowController.Tab.Coins : NewShopWindowController.Tab.Diamonds;
					GAWrapper.Instance.LogShopScreenShow(currencyTabId.ToString(), Game.ScreenMgr.CurrentScreenID);
					Game.WindowExt.ShowShop(currencyTabId);
				}
			}
		}
	}
}
