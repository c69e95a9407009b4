/*
 * Shows the rewards after a level. SetRewards fills a chest card, pooled card displays and pooled
 * currency displays, and records them in reveal order. A click on the chest button then plays the
 * open animation and starts a coroutine that switches each recorded reward on, one after another,
 * on unscaled time; the video reward may follow. The skip button, shown during the reveal, stops
 * the coroutine and switches everything on at once. Both paths end in OnAnimationEnded, which
 * clears the recorded list and dispatches OnAnimationDoneSignal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Data;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Mobile;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic
{
	public class CardRewardsDisplay : MonoBehaviour
	{
		public GameObject CardRewardDisplayPrefab;
		public GameObject CurrencyRewardDisplayPrefab;
		public ChestRewardCard ChestRewardCard;
		public AfterLevelVideoReward AfterLevelVideoReward;
		public RectTransform RewardContainerTransform;
		public Button ChestButton;
		public Button SkipButton;
		public Animator ChestAnimator;
		/// <summary>
		/// Seconds of real time between the chest click and the first reward, which is also when
		/// the skip button appears.
		/// </summary>
		public float DelayDelayFromChestOpeninig = 0.5f;
		/// <summary>
		/// Real-time pause after each reward, and once more after the video reward when it is
		/// shown.
		/// </summary>
		public float DelayBetweenRewards = 0.7f;

		private List<CurrencyDisplay> _currencyRewardsList = new List<CurrencyDisplay>();
		private List<RewardedCardController> _cardRewardsList = new List<RewardedCardController>();
		/// <summary>
		/// Reward objects in reveal order: the chest card (if any), then cards, then currencies.
		/// SetRewards builds it; ClearRewards, DeleteRewards and OnAnimationEnded set it to null.
		/// </summary>
		private GameObject[] _rewardsToDisplay;
		/// <summary>
		/// Set when the chest is clicked; SkipAnimation does nothing unless this is non-null.
		/// </summary>
		private Coroutine _animateCoroutine;

		/// <summary>
		/// Write-only; this is how callers enable the chest after Start has disabled it.
		/// </summary>
		public bool ChestInteractable { set { if (ChestButton != null) ChestButton.interactable = value; } }

		private Signal _onAnimationDoneSignal = new Signal();
		public Signal OnAnimationDoneSignal { get { return _onAnimationDoneSignal; } }

		/// <summary>
		/// The skip button stays hidden and the chest locked until the reveal starts or a caller
		/// sets ChestInteractable.
		/// </summary>
		void Start()
		{
			if (SkipButton != null)
				SkipButton.gameObject.SetActive(false);
			if (ChestButton != null)
				ChestButton.interactable = false;
		}

		/// <summary>
		/// Listeners are added here and removed in OnDisable, so repeated enable cycles never stack
		/// duplicate handlers.
		/// </summary>
		void OnEnable()
		{
			if (ChestButton != null)
				ChestButton.onClick.AddListener(OnChestClick);
			if (SkipButton != null)
				SkipButton.onClick.AddListener(OnSkipClick);
		}

		void OnDisable()
		{
			if (ChestButton != null)
				ChestButton.onClick.RemoveListener(OnChestClick);
			if (SkipButton != null)
				SkipButton.onClick.RemoveListener(OnSkipClick);
		}

		void OnDestroy()
		{
			DeleteRewards();
		}

		/// <summary>
		/// Destroys every pooled display and nulls both pool lists, so the pools are not rebuilt
		/// after this; OnDestroy calls it.
		/// </summary>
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
		/// Only hides the pooled displays and the chest and video objects, keeping them for reuse
		/// by the next SetRewards.
		/// </summary>
		public void ClearRewards()
		{
			ChestRewardCard.gameObject.SetActive(false);
			AfterLevelVideoReward.gameObject.SetActive(false);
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
		/// Grows the pool until it holds at least the requested count, creating each instance
		/// inactive. Returns true when any instance was created, so the caller knows to reorder
		/// siblings. Example: pool of 2, request 5, gives 3 new instances and true; request 1 gives
		/// false. A prefab without CurrencyDisplay is logged and then throws.
		/// </summary>
		private bool PrepareCurrencyRewards(int currencyRewardAmount)
		{
			var needResort = false;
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
				// SetParent with false keeps the prefab's local layout values. An instance that is
				// not a RectTransform stays where Instantiate put it.
				var rectTransform = obj.transform as RectTransform;
				if (rectTransform != null)
					rectTransform.SetParent(RewardContainerTransform, false);
				needResort = true;
			}
			
			return needResort;
		}

		/// <summary>
		/// Same pooling as PrepareCurrencyRewards, applied to RewardedCardController instances.
		/// </summary>
		private bool PrepareCardRewards(int cardRewardAmount)
		{
			var needResort = false;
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
				if (rectTransform != null)
					rectTransform.SetParent(RewardContainerTransform, false);
				needResort = true;
			}
			
			return needResort;
		}

		/// <summary>
		/// When these share the container, the resulting order is video reward, chest card, any
		/// other children, then cards and currencies in pool order. The chest moves first, then the
		/// video reward is placed before it.
		/// </summary>
		private void ReorderCards()
		{
			ChestRewardCard.transform.SetAsFirstSibling();
			for (int i = 0; i < _cardRewardsList.Count; i++) {
				_cardRewardsList[i].transform.SetAsLastSibling();
			}
			for (int i = 0; i < _currencyRewardsList.Count; i++) {
				_currencyRewardsList[i].transform.SetAsLastSibling();
			}
			AfterLevelVideoReward.transform.SetAsFirstSibling();
		}

		/// <summary>
		/// Returns the number of recorded slots: the chest counts once when non-null, plus one per
		/// card and per currency. Example: a chest, 2 cards and 1 currency give 4. Pooled displays
		/// beyond the requested counts keep their last data and visibility.
		/// </summary>
		public int SetRewards(List<CurrencyAmount> currencyRewards, List<CardAmount> cardRewards, Chest chest, bool chestAvailable)
		{
			if (CurrencyRewardDisplayPrefab == null) {
				Debug.LogError("[CardRewardsDisplay] CardRewardDisplayPrefab is null");
				throw new Exception("[CardRewardsDisplay] CurrencyRewardDisplayPrefab is null");
			}
			if (CardRewardDisplayPrefab == null) {
				Debug.LogError("[CardRewardsDisplay] CardRewardDisplayPrefab is null");
				throw new Exception("[CardRewardsDisplay] CardRewardDisplayPrefab is null");
			}

			bool needResort = false;
			var rewardCount = 0;
			if (chest != null)
				rewardCount++;
			if (currencyRewards != null)
				rewardCount += currencyRewards.Count;
			if (cardRewards != null)
				rewardCount += cardRewards.Count;
			_rewardsToDisplay = new GameObject[rewardCount];
			var rewardsToDisplayIndex = 0;

			if (ChestRewardCard != null && chest != null) {
				ChestRewardCard.Setup(chestAvailable, chest);
				_rewardsToDisplay[rewardsToDisplayIndex] = ChestRewardCard.gameObject;
				rewardsToDisplayIndex++;
			}

			if (cardRewards != null) {
				needResort = PrepareCardRewards(cardRewards.Count);
				for (int i = 0; i < _cardRewardsList.Count; i++) {
					var card = _cardRewardsList[i];
					if (i < cardRewards.Count) {
						var cardReward = cardRewards[i];
						card.LinkCard(cardReward.CardID);
						card.SetNumOfRewardedCards(cardReward.Value);
						card.SetProgressBar();
						_rewardsToDisplay[rewardsToDisplayIndex] = card.gameObject;
						rewardsToDisplayIndex++;
					}
				}
			}

			if (currencyRewards != null) {
				// The call stands before the || so it always runs, even when card preparation
				// already asked for a resort.
				needResort = PrepareCurrencyRewards(currencyRewards.Count) || needResort;
				for (int i = 0; i < _currencyRewardsList.Count; i++) {
					var currencyDisplay = _currencyRewardsList[i];
					if (i < currencyRewards.Count) {
						currencyDisplay.SetCurrency(currencyRewards[i]);
						_rewardsToDisplay[rewardsToDisplayIndex] = currencyDisplay.gameObject;
						rewardsToDisplayIndex++;
					}
				}
			}

			// Reused instances keep their sibling positions, so reordering is needed only after
			// new ones were created.
			if (needResort) {
				ReorderCards();
			}

			return _rewardsToDisplay != null ? _rewardsToDisplay.Length : 0;
		}

		/// <summary>
		/// Ends the reveal early: stops the coroutine, switches on every recorded reward that is
		/// still off and offers the video reward, then runs the normal end path.
		/// </summary>
		public void SkipAnimation()
		{
			if (SkipButton != null)
				SkipButton.gameObject.SetActive(false);
			if (_animateCoroutine != null) {
				StopCoroutine(_animateCoroutine);
				for (int i = 0; i < _rewardsToDisplay.Length; i++) {
					var reward = _rewardsToDisplay[i];
					if (!reward.activeSelf)
						reward.SetActive(true);
				}

				if (!AfterLevelVideoReward.gameObject.activeSelf)
					AfterLevelVideoReward.ActivateIfReady(true);

				OnAnimationEnded();
			}
		}

		/// <summary>
		/// With nothing recorded, the animation ends at once and still dispatches the done signal.
		/// WaitForSecondsRealtime keeps the timing unaffected by Time.timeScale.
		/// </summary>
		private IEnumerator AnimateRewards()
		{
			if (_rewardsToDisplay == null || _rewardsToDisplay.Length == 0) {
				OnAnimationEnded();
				yield break;
			}

			yield return new WaitForSecondsRealtime(DelayDelayFromChestOpeninig);

			if (SkipButton != null)
				SkipButton.gameObject.SetActive(true);

			for (int i = 0; i < _rewardsToDisplay.Length; i++) {
				var rewardToDisplay = _rewardsToDisplay[i];
				
				rewardToDisplay.SetActive(true);
				yield return new WaitForSecondsRealtime(DelayBetweenRewards);
			}

			// The video reward is offered only when CanBeActivated allows it, followed by one
			// extra pause.
			if (AfterLevelVideoReward.CanBeActivated()) {
				AfterLevelVideoReward.ActivateIfReady(true);
				yield return new WaitForSecondsRealtime(DelayBetweenRewards);
			}

			if (SkipButton != null)
				SkipButton.gameObject.SetActive(false);

			OnAnimationEnded();
		}

		/// <summary>
		/// Clearing the list before dispatching leaves no recorded rewards for listeners that react
		/// to the signal.
		/// </summary>
		private void OnAnimationEnded()
		{
			_rewardsToDisplay = null;
			OnAnimationDoneSignal.Dispatch();
		}

		/// <summary>
		/// The sound and the "open" trigger play only when an animator is assigned.
		/// </summary>
		private void OnChestClick()
		{
			if (ChestAnimator != null) {
				SoundManager.PlaySFX(SoundModel.Instance.PlayerUpgradeComplete);
				ChestAnimator.SetBool("open", true);
			}
			if (ChestButton != null)
				ChestButton.interactable = false;

			// Starts the reveal even without an animator; the button is off, so it starts once.
			_animateCoroutine = StartCoroutine(AnimateRewards());
		}

		private void OnSkipClick()
		{
			SkipAnimation();
		}
	}
}
