/*
 * Reveals a chest's contents one reward per click. SetRewards fills pooled card and currency
 * displays, hides them all, records them with cards first, and sets a counter to the number left
 * hidden. Each chest click switches on the first hidden reward and lowers the counter. After the
 * last reward, the chest click that ends the reveal disables the button, hides the counter and
 * dispatches OnAnimationDoneSignal. When OpenChestVideoReward can be activated, that click comes
 * one later and activates the video reward. Pooled displays are created on demand, reused across
 * calls, hidden by ClearRewards and destroyed by DeleteRewards.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Mobile;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic
{
	public class ChestRewardsDisplay : MonoBehaviour
	{
		public GameObject CardRewardDisplayPrefab;
		public GameObject CurrencyRewardDisplayPrefab;
		[Space(10)]
		public OpenChestVideoReward OpenChestVideoReward;

		public Button ChestButton;
		public Animator ChestAnimator;
		public RectTransform RewardContainerTransform;

		[Space(10)]
		public Image ChestOpenedImage;
		public Image ChestClosedImage;
		[Header("Counter")]
		public GameObject CounterGameObject;
		public Text CounterText;

		private List<CurrencyDisplay> _currencyRewardsList = new List<CurrencyDisplay>();
		private List<RewardedCardController> _cardRewardsList = new List<RewardedCardController>();
		private GameObject[] _rewardsToDisplay;
		private Coroutine _animateCoroutine;
		/// <summary>
		/// Set on the first revealing click, which plays PlayerUpgradeComplete; later clicks play
		/// UpgradeBought. It goes back to false only on the closing click that offers the video
		/// reward.
		/// </summary>
		private bool _chestOpened;

		public bool ChestInteractable { set { if (ChestButton != null) ChestButton.interactable = value; } }

		private Signal _onAnimationDoneSignal = new Signal();
		public Signal OnAnimationDoneSignal { get { return _onAnimationDoneSignal; } }

		void Start()
		{
			if (ChestButton != null)
				ChestButton.interactable = false;
		}

		void OnEnable()
		{
			if (ChestButton != null)
				ChestButton.onClick.AddListener(OnChestClick);
		}

		void OnDisable()
		{
			if (ChestButton != null)
				ChestButton.onClick.RemoveListener(OnChestClick);
		}

		void OnDestroy()
		{
			DeleteRewards();
		}

		public void DeleteRewards()
		{
			if (_cardRewardsList != null) {
				for (int i = 0; i < _cardRewardsList.Count; i++) {
					Destroy(_cardRewardsList[i].gameObject);
				}
				_cardRewardsList = null;
			}

			if (_currencyRewardsList != null) {
				for (int i = 0; i < _currencyRewardsList.Count; i++) {
					Destroy(_currencyRewardsList[i].gameObject);
				}
				_currencyRewardsList = null;
			}

			_rewardsToDisplay = null;
		}

		/// <summary>
		/// Shows the counter again and hides the video reward and every pooled display, keeping
		/// them for reuse.
		/// </summary>
		public void ClearRewards()
		{
			if (CounterGameObject != null)
				CounterGameObject.SetActive(true);
			
			OpenChestVideoReward.gameObject.SetActive(false);

			if (_cardRewardsList != null) {
				for (int i = 0; i < _cardRewardsList.Count; i++) {
					_cardRewardsList[i].gameObject.SetActive(false);
				}
			}

			if (_currencyRewardsList != null) {
				for (int i = 0; i < _currencyRewardsList.Count; i++) {
					_currencyRewardsList[i].gameObject.SetActive(false);
				}
			}

			_rewardsToDisplay = null;
		}

		/// <summary>
		/// Each new currency display is moved just before the container's last child. Example: 4
		/// children after SetParent puts the new one at index 3, then it moves to index 2. As the
		/// only child it stays at 0.
		/// </summary>
		private void PrepareCurrencyRewards(int currencyRewardAmount)
		{
			while (_currencyRewardsList.Count < currencyRewardAmount) {
				var obj = Instantiate(CurrencyRewardDisplayPrefab);
				obj.SetActive(false);
				var currencyDisplay = obj.GetComponent<CurrencyDisplay>();
				if (currencyDisplay != null) {
					_currencyRewardsList.Add(currencyDisplay);
				} else {
					Debug.LogError("[CardRewardsDisplay] CurrencyRewardDisplayPrefab does not contain currencyDisplay");
					throw new Exception("[CardRewardsDisplay] CurrencyRewardDisplayPrefab does not contain currencyDisplay");
				}
				var rectTransform = obj.transform as RectTransform;
				if (rectTransform != null) {
					rectTransform.SetParent(RewardContainerTransform, false);
					if(RewardContainerTransform.childCount > 1)
						rectTransform.SetSiblingIndex(RewardContainerTransform.childCount - 2);
				}
			}
		}

		/// <summary>
		/// Each new card's sibling index equals its pool position, so the third card goes to index
		/// 2 and cards lead the container in pool order.
		/// </summary>
		private void PrepareCardRewards(int cardRewardAmount)
		{
			while (_cardRewardsList.Count < cardRewardAmount) {
				var obj = Instantiate(CardRewardDisplayPrefab);
				obj.SetActive(false);
				var rewardedCard = obj.GetComponent<RewardedCardController>();
				if (rewardedCard != null) {
					_cardRewardsList.Add(rewardedCard);
				} else {
					Debug.LogError("[CardRewardsDisplay] CardRewardDisplayPrefab does not contain RewardedCardController");
					throw new Exception("[CardRewardsDisplay] CardRewardDisplayPrefab does not contain RewardedCardController");
				}
				var rectTransform = obj.transform as RectTransform;
				if (rectTransform != null) {
					rectTransform.SetParent(RewardContainerTransform, false);
					rectTransform.SetSiblingIndex(_cardRewardsList.Count - 1);
				}
			}
		}

		/// <summary>
		/// A null sprite or unassigned image leaves that image unchanged.
		/// </summary>
		public void SetChestSprites(Sprite openedChest, Sprite closedChest)
		{
			if (ChestOpenedImage != null && openedChest != null) {
				ChestOpenedImage.sprite = openedChest;
			}
			if (ChestClosedImage != null && closedChest != null) {
				ChestClosedImage.sprite = closedChest;
			}
		}

		/// <summary>
		/// Returns currencies plus cards; there is no chest slot here. Every pooled display is
		/// switched off, whether used or not, so the click-by-click reveal starts with all rewards
		/// hidden.
		/// </summary>
		public int SetRewards(List<CurrencyAmount> currencyRewards, List<CardAmount> cardRewards)
		{
			if (CurrencyRewardDisplayPrefab == null) {
				Debug.LogError("[CardRewardsDisplay] CardRewardDisplayPrefab is null");
				throw new Exception("[CardRewardsDisplay] CurrencyRewardDisplayPrefab is null");
			}
			if (CardRewardDisplayPrefab == null) {
				Debug.LogError("[CardRewardsDisplay] CardRewardDisplayPrefab is null");
				throw new Exception("[CardRewardsDisplay] CardRewardDisplayPrefab is null");
			}

			var rewardCount = 0;
			if (currencyRewards != null)
				rewardCount += currencyRewards.Count;
			if (cardRewards != null)
				rewardCount += cardRewards.Count;
			_rewardsToDisplay = new GameObject[rewardCount];
			var rewardsToDisplayIndex = 0;

			if (cardRewards != null) {
				PrepareCardRewards(cardRewards.Count);

				for (int i = 0; i < _cardRewardsList.Count; i++) {
					var card = _cardRewardsList[i];
					if (i < cardRewards.Count) {
						var cardReward = cardRewards[i];
						card.LinkCard(cardReward.CardID);
						card.SetNumOfRewardedCards(cardReward.Value);
						card.SetProgressBar();

						// Must stay inactive, because GetHiddenCardsCount and AnimateOneReward
						// treat an inactive entry as not yet revealed.
						card.gameObject.SetActive(false);
						_rewardsToDisplay[rewardsToDisplayIndex] = card.gameObject;
						rewardsToDisplayIndex++;
					}
					else
						card.gameObject.SetActive(false);
				}
			}
			else {
				for (int i = 0; i < _cardRewardsList.Count; i++) {
					_cardRewardsList[i].gameObject.SetActive(false);
				}
			}

			if (currencyRewards != null) {
				PrepareCurrencyRewards(currencyRewards.Count);

				for (int i = 0; i < _currencyRewardsList.Count; i++) {
					var currencyDisplay = _currencyRewardsList[i];
					if (i < currencyRewards.Count) {
						currencyDisplay.SetCurrency(currencyRewards[i]);
						currencyDisplay.gameObject.SetActive(false);
						_rewardsToDisplay[rewardsToDisplayIndex] = currencyDisplay.gameObject;
						rewardsToDisplayIndex++;
					}
					else
						currencyDisplay.gameObject.SetActive(false);
				}
			}
			else {
				for (int i = 0; i < _currencyRewardsList.Count; i++) {
					_currencyRewardsList[i].gameObject.SetActive(false);
				}
			}

			// Keeps the video reward after the reward displays in its parent.
			if(OpenChestVideoReward != null)
				OpenChestVideoReward.transform.SetAsLastSibling();

			// Every recorded reward is hidden at this point, so the counter starts at the full
			// reward count.
			if (CounterText != null)
				CounterText.text = GetHiddenCardsCount().ToString();

			return _rewardsToDisplay != null ? _rewardsToDisplay.Length : 0;
		}

		/// <summary>
		/// Switches on the first inactive entry and returns how many come after it, which relies on
		/// rewards being revealed strictly in order. Example: 5 rewards with indices 0 and 1 shown,
		/// so index 2 is switched on and 2 is returned.
		/// </summary>
		private int AnimateOneReward()
		{
			if (_rewardsToDisplay == null || _rewardsToDisplay.Length == 0) {
				return 0;
			}

			var i = 0;
			for (; i < _rewardsToDisplay.Length; i++) {
				var reward = _rewardsToDisplay[i];
				
				if (!reward.activeSelf) {
					reward.SetActive(true);
					break;
				}
			}

			return _rewardsToDisplay.Length - i - 1;
		}

		/// <summary>
		/// Counts from the first inactive entry to the end: length minus its index. Example: 5
		/// rewards with the first 2 shown gives 3; all shown gives 0. _rewardsToDisplay must have
		/// been set by SetRewards.
		/// </summary>
		public int GetHiddenCardsCount()
		{
			var i = 0;
			for (; i < _rewardsToDisplay.Length; i++) {
				var reward = _rewardsToDisplay[i];

				if (!reward.activeSelf) {
					break;
				}
			}

			return _rewardsToDisplay.Length - i;
		}

		private void OnChestClick()
		{
			if (ChestAnimator != null) {
				ChestAnimator.SetBool("open", true);
			}
			var restCount = GetHiddenCardsCount();
			if (restCount > 0) {
				if (!_chestOpened) {
					_chestOpened = true;
					SoundManager.PlaySFX(SoundModel.Instance.PlayerUpgradeComplete);
				}
				else
					SoundManager.PlaySFX(SoundModel.Instance.UpgradeBought);
				restCount = AnimateOneReward();
				if (CounterText != null)
					CounterText.text = restCount.ToString();
				// Finishes at once when nothing is left and no video reward can be offered.
				// Otherwise the counter shows 0 and the next click takes the else branch.
				if (restCount == 0 && !OpenChestVideoReward.CanBeActivated()) {
					if (CounterGameObject != null)
						CounterGameObject.SetActive(false);
					ChestButton.interactable = false;
					_onAnimationDoneSignal.Dispatch();
				}
			}
			else {
				// Closing click: offers the video reward and resets the first-click sound state.
				OpenChestVideoReward.ActivateIfReady(true);
				ChestButton.interactable = false;
				_chestOpened = false;
				if (CounterGameObject != null)
					CounterGameObject.SetActive(false);
				_onAnimationDoneSignal.Dispatch();
			}
		}
	}
}
