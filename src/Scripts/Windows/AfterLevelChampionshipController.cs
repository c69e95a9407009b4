/*
 * Shows the result of a finished league match and its rewards. The MatchManager passed as the open
 * context supplies the score, the bonuses and the settings, and the right side is always the
 * player. Setup fills in the score and both teams, records stats, reports the match to LeagueCup,
 * and pays the match reward, plus the final-place reward and a first-place chest once the league
 * has ended. After a victory the buttons appear only when the rewards animation ends; after a tie
 * or defeat they appear during setup. Next, pressed by hand or by the optional countdown, may
 * first open a special offer, then shows an ad, closes, and returns to the championship screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Assets.ExternalAssets.DorlaVia.CupSystem;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.ExternalAssets.DorlaVia.CupSystem.League;

using DorlaVia.Adverts;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using I2.Loc;

using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Data.Offers;
using Assets.Scripts.Graphic;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts.Mobile;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Data;
using Assets.Scripts.Utils.I2Utils;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Core;


namespace Assets.Scripts.Windows
{
	public class AfterLevelChampionshipController : PuppetBaseWindowController
	{
		[Space(10f)] public CardRewardsDisplay RewardsDisplay;
		public Text RewardsText;
		public AfterLevelBonusDisplay AfterLevelBonusDisplay;
		public ToggleGameObject TrainerToggler;
		[Header("Buttons")] public Button DoubleButton;
		public Button NextButton;
		public Button SpecialOfferButton;
		[Header("Window title")] public Text ScoreText;
		public Text LeftTeamText;
		public Text RightTeamText;
		public Image LeftTeamIcon;
		public Image RightTeamIcon;
		public Image ScoreBackground;
		public I2ColoredTermSelector VictoryTerm;
		public I2ColoredTermSelector DrawTerm;
		public I2ColoredTermSelector DefeatTerm;
		public Localize CountDownLocalize;
		public Text CountDownNumberText;
		[Header("Particles")] public GameObject Particles;
		/// <summary>
		/// Seconds the countdown runs before Next is pressed automatically. A negative value, as by
		/// default, hides the countdown and waits for a click; zero shows it but continues at once.
		/// </summary>
		[Header("Continue CountDown")] public int ContinueTime = -1;

		#region Internal properties

		/// <summary>
		/// Reused for the score text; the starting capacity only sizes the buffer and it grows as
		/// needed.
		/// </summary>
		private StringBuilder _strBuilder;
		private MatchManager _matchManager;

		/// <summary>
		/// Currency rewards for the current match: UpdateBasicReward replaces the list, and
		/// UpdateRewards appends the final-place reward and hands the list to the display.
		/// </summary>
		[SerializeField]
		[DisableInInspector] private List<CurrencyAmount> _currencyRewards;
		private List<CardAmount> _cardRewards;

		/// <summary>
		/// Outcome from the player's right side, set in SetupWindow and read again when the window
		/// opens and when the buttons are revealed.
		/// </summary>
		private MatchResult _result;
		/// <summary>
		/// Handle of the running countdown, kept so Next, the offer button and the countdown's own
		/// end can stop it.
		/// </summary>
		private Coroutine _currentCoroutine;

		#endregion

		protected override void Awake()
		{
			base.Awake();
			_strBuilder = new StringBuilder(6);
		}

		/// <summary>
		/// Listeners added here are removed in OnDisable, so enabling the window again does not
		/// register a second copy of each handler.
		/// </summary>
		private void OnEnable()
		{
			if(NextButton != null)
				NextButton.onClick.AddListener(OnContinueClicked);

			if(DoubleButton != null)
				DoubleButton.onClick.AddListener(OnDoubleClicked);

			if(SpecialOfferButton != null)
				SpecialOfferButton.onClick.AddListener(OnSpecialOfferClicked);
		}

		private void OnDisable()
		{
			if(NextButton != null)
				NextButton.onClick.RemoveListener(OnContinueClicked);

			if(DoubleButton != null)
				DoubleButton.onClick.RemoveListener(OnDoubleClicked);

			if(SpecialOfferButton != null)
				SpecialOfferButton.onClick.RemoveListener(OnSpecialOfferClicked);
		}

		/// <summary>
		/// The parameter is a screen ID string: a known screen is switched to and this window
		/// closed, while Undefined continues as Next would, with the ad. Propagation is stopped for
		/// every event, including ones not handled here.
		/// </summary>
		public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
		{
			stopPropagation = true;
			if(eventID == SpecialOfferWindowController.SpecialOfferEventID)
			{
				string screenID = (string) param;
				ScreenID screen = ScreenUtils.ScreenIDToEnum(screenID);
				if(screen != ScreenID.Undefined)
				{
					ScreenMgr.ChangeScreen(ScreenUtils.ToStringID(screen));
					CloseWindow();
				}
				else
				{
					ProceedContinue();
				}
			}
		}

		public void DoAfterAnimation()
		{
			if(_result == MatchResult.Victory)
				StartCoroutine(ShowButtonsAfterVictory());
			else
				StartCoroutine(ShowButtonsAfterLoosing());
		}

		/// <summary>
		/// ResetWindow must run before SetupWindow, because a tie or defeat starts revealing the
		/// buttons during setup and a later reset would hide them again.
		/// </summary>
		protected internal override void PrepareToOpenWindow(object context)
		{
			_matchManager = (MatchManager) context;
			ResetWindow();
			SetupWindow();
		}

		protected internal override void OnWindowOpened()
		{
			base.OnWindowOpened();
			// The listener is added on each open after a victory and removed in
			// OnRewardsAnimationComplete, or here when an opening left it, so one animation gives one
			// DoAfterAnimation call; a tie or defeat has already called it in SetupWindow.
			RewardsDisplay.OnAnimationDoneSignal.RemoveListener(OnRewardsAnimationComplete);
			if (_result == MatchResult.Victory)
				RewardsDisplay.OnAnimationDoneSignal.AddListener(OnRewardsAnimationComplete);
			RewardsDisplay.ChestInteractable = true;
		}

		/// <summary>
		/// Restores the state before any result is shown: rewards visible, while Next, the
		/// countdown label and the offer button stay hidden until ShowButton or the countdown
		/// reveals them.
		/// </summary>
		private void ResetWindow()
		{
			if (RewardsDisplay != null)
				RewardsDisplay.gameObject.SetActive(true);

			if (NextButton != null)
				NextButton.gameObject.SetActive(false);

			if (CountDownLocalize != null)
				CountDownLocalize.gameObject.SetActive(false);

			if (SpecialOfferButton != null)
				SpecialOfferButton.gameObject.SetActive(false);
		}

		private void SetupWindow()
		{
			if(AfterLevelBonusDisplay != null)
			{
				// Only right-side, player values are passed: the score, power-ups collected, save
				// and hit bonuses and ability use.
				AfterLevelBonusDisplay.RewardAndDisplayBonus(
					_matchManager.ScoreRight,
					_matchManager.PowerUpManager.RightPlayerPowerUpsCollected,
					_matchManager.SaveBonusReceived,
					_matchManager.HitBonusReceived,
					_matchManager.PowerUpManager.RightPlayerAbilityUsed);
			}

			if (ScoreText != null)
			{
				// Setting the length to zero reuses the builder; a match ending one to three reads
				// "1 : 3".
				_strBuilder.Length = 0;
				_strBuilder.AppendFormat("{0} : {1}", _matchManager.ScoreLeft, _matchManager.ScoreRight);
				ScoreText.text = _strBuilder.ToString();
			}

			// Team1 fills the left side and Team2 the right.
			LeagueLevelSetings setting = (LeagueLevelSetings)_matchManager.Settings;
			TeamDefinition team = TeamPresets.GetTeamDefinition(setting.MatchSetup.Team1);
			LeftTeamIcon.sprite = team.TeamSprite;
			LeftTeamText.text = team.NameTerm.GetTranslation();
			team = TeamPresets.GetTeamDefinition(setting.MatchSetup.Team2);
			RightTeamIcon.sprite = team.TeamSprite;
			RightTeamText.text = team.NameTerm.GetTranslation();

			// The player is on the right, so 1:3 is a Victory, 3:1 a Defeat and 2:2 a Tie.
			if (_matchManager.ScoreLeft < _matchManager.ScoreRight)
				_result = MatchResult.Victory;
			else if (_matchManager.ScoreLeft > _matchManager.ScoreRight)
				_result = MatchResult.Defeat;
			else
				_result = MatchResult.Tie;

			// Goals are counted from the player's view: right goals as scored, left goals as
			// received.
			GlobalData.StatsData.ReceivedGoalsLeague += _matchManager.ScoreLeft;
			GlobalData.StatsData.ScoredGoalsLeague += _matchManager.ScoreRight;

			if(_matchManager.Settings is LeagueLevelSetings)
			{
				UpdateBasicReward(_result);

				if(_result == MatchResult.Victory)
				{
					if(TrainerToggler != null)
						TrainerToggler.State = true;

					GlobalData.StatsData.MatchesWonLeague++;
					SoccerCampaignsManager.Instance.SaveIfNeeded();

					if(Particles != null)
						Particles.SetActive(true);

					if(ScoreText != null)
						VictoryTerm.UpdateColor(ScoreText);
				}
				else
				{
					if (TrainerToggler != null)
						TrainerToggler.State = false;

					if(Particles != null)
						Particles.SetActive(false);

					if(ScoreText != null)
						DefeatTerm.UpdateColor(ScoreText);

					DoAfterAnimation();
				}
				// Stats are saved once here, after both the win counter and the played counter
				// have changed.
				GlobalData.StatsData.MatchesPlayedLeague++;
				GlobalData.StatsDS.Save();

				// The final score is written into the match setup before it is handed to
				// CompleteCurrentMatch.
				BasicMatch info = (_matchManager.Settings as LeagueLevelSetings).MatchSetup;
				info.Score1 = _matchManager.ScoreLeft;
				info.Score2 = _matchManager.ScoreRight;

				LeagueCup.Instance.CompleteCurrentMatch(info);

				// Once SpiderSO has ended, place 1, 2 or 3 of the selected team adds a gold,
				// silver or bronze to its league stats and saves them; any other place records
				// nothing.
				if(LeagueCup.Instance.SpiderSO.SpiderEnded)
				{
					string teamID = LeagueCup.Instance.SelectedTeamID.ToStringID();
					int place = LeagueCup.Instance.SpiderSO.GetTeamPlace(teamID);

					switch (place)
					{
						case 1:
						{
							LeagueCup.Instance.LeagueStatsSO.GetTeamStat(LeagueCup.Instance.SelectedTeamID.ToStringID()).Gold++;
							LeagueCup.Instance.LeagueStatsSO.Save();
							break;
						}
						case 2:
						{
							LeagueCup.Instance.LeagueStatsSO.GetTeamStat(LeagueCup.Instance.SelectedTeamID.ToStringID()).Silver++;
							LeagueCup.Instance.LeagueStatsSO.Save();
							break;
						}
						case 3:
						{
							LeagueCup.Instance.LeagueStatsSO.GetTeamStat(LeagueCup.Instance.SelectedTeamID.ToStringID()).Bronze++;
							LeagueCup.Instance.LeagueStatsSO.Save();
							break;
						}
					}
				}

				// Runs after CompleteCurrentMatch, so the league state and final place it reads
				// are taken after this match is recorded.
				UpdateRewards(_result);

				AchievementsMgr.DoOnLevelEndAchievementsCheck();
			}
		}

		/// <summary>
		/// Builds the reward list from this match's reward for the result and adds that reward to
		/// the player's currency.
		/// </summary>
		private void UpdateBasicReward(MatchResult result)
		{
			CurrencyAmount reward = LeagueCup.Instance.GetCurrentMatchReward(result);

			// When there is no match reward the rewards area is hidden and the list is emptied, so
			// UpdateRewards shows no earlier match's rewards.
			if (reward == null)
			{
				_currencyRewards = new List<CurrencyAmount>();

				if(RewardsText != null)
					RewardsText.enabled = false;

				if(RewardsDisplay != null)
					RewardsDisplay.gameObject.SetActive(false);

				return;
			}

			_currencyRewards = new List<CurrencyAmount> { reward };

			// With a coin multiplier above 1, coins are scaled before being added: 100 coins at
			// multiplier 2 become 200. The double button then reads x3 at multiplier 2 and is
			// hidden at 3.
			if(reward.ID == CurrencyID.Coins && GlobalData.ApplicationData.CoinsMultiplier > 1)
			{
				reward.Value *= GlobalData.ApplicationData.CoinsMultiplier;
			}

			if(GlobalData.ApplicationData.CoinsMultiplier == 2)
				DoubleButton.GetComponentInChildren<Text>().text = "x3";
			else if(GlobalData.ApplicationData.CoinsMultiplier == 3)
				DoubleButton.gameObject.SetActive(false);

			Currency.Instance.AddCurrency(reward, true);
		}

		/// <summary>
		/// Adds the end-of-league extras and then fills the display with the whole list; it shows
		/// the display again even when UpdateBasicReward hid it.
		/// </summary>
		private void UpdateRewards(MatchResult result)
		{
			Chest victoryChest = null;
			Truhla freeSlot = null;

			if (LeagueCup.Instance.State == LeagueCupState.LeagueEnded)
			{
				int place = LeagueCup.Instance.SpiderSO.GetTeamPlace(LeagueCup.Instance.SelectedTeamID.ToStringID());

				CurrencyAmount reward = LeagueCup.Instance.GetEndPositionReward(place);

				if (reward != null)
				{
					_currencyRewards.Add(reward);

					// Same coin scaling and double-button handling as the basic match reward.
					if(reward.ID == CurrencyID.Coins && GlobalData.ApplicationData.CoinsMultiplier > 1)
					{
						reward.Value *= GlobalData.ApplicationData.CoinsMultiplier;
					}

					if(GlobalData.ApplicationData.CoinsMultiplier == 2)
						DoubleButton.GetComponentInChildren<Text>().text = "x3";
					else if(GlobalData.ApplicationData.CoinsMultiplier == 3)
						DoubleButton.gameObject.SetActive(false);

					Currency.Instance.AddCurrency(reward, true);
				}

				// Only first place earns the victory chest, and only when a free chest slot
				// exists: the slot is filled, flagged new and saved, and the display is told
				// whether a slot was found.
				if(place == 1)
				{
					victoryChest = LeagueCup.Instance.VictoryChest;
					freeSlot = GlobalData.TruhlyData.GetFreeSlot();

					if(victoryChest != null && freeSlot != null)
					{
						freeSlot.Set(victoryChest.ChestID, victoryChest.SecondaryID);
						freeSlot.NewFlag = true;
						GlobalData.TruhlyDS.Save();
					}
				}
			}

			if(RewardsDisplay != null)
			{
				RewardsDisplay.gameObject.SetActive(true);
				RewardsDisplay.ClearRewards();
				RewardsDisplay.SetRewards(_currencyRewards, null, victoryChest, (freeSlot != null));
			}

			// The rewards label shows only when at least one currency reward is listed.
			if(RewardsText != null)
				RewardsText.enabled = _currencyRewards.Count > 0;
		}

		private void OnRewardsAnimationComplete()
		{
			RewardsDisplay.OnAnimationDoneSignal.RemoveListener(OnRewardsAnimationComplete);
			DoAfterAnimation();
		}

		#region AfterLevel rewards

		private void StartContinueCoroutine()
		{
			_currentCoroutine = StartCoroutine(ContinueCoroutine());
		}

		private void StopContinueCoroutine()
		{
			if (_currentCoroutine != null)
			{
				StopCoroutine(_currentCoroutine);
				_currentCoroutine = null;
			}
		}

		private IEnumerator ContinueCoroutine()
		{
			if(ContinueTime < 0)
			{
				if(CountDownLocalize != null)
					CountDownLocalize.gameObject.SetActive(false);
				if(CountDownNumberText != null)
					CountDownNumberText.gameObject.SetActive(false);
				yield break;
			}

			if(CountDownLocalize != null)
				CountDownLocalize.gameObject.SetActive(true);
			if(CountDownNumberText != null)
				CountDownNumberText.gameObject.SetActive(true);

			// With ContinueTime 5 the text shows 4, 3, 2, 1 and 0, each for a second, so Next is
			// pressed after about five seconds; with 0 the loop is skipped and the window
			// continues at once.
			int remainingTime = ContinueTime;

			while (remainingTime > 0)
			{
				remainingTime--;
				if(CountDownNumberText != null)
					CountDownNumberText.text = remainingTime.ToString();

				yield return new WaitForSecondsWindow(this, 1f);
			}

			// Cleared before the call, so StopContinueCoroutine inside OnContinueClicked finds no
			// handle and does not stop this coroutine while it is finishing.
			_currentCoroutine = null;
			OnContinueClicked();
		}

		/// <summary>
		/// Next appears first, and the offer button follows after Next's animation, but only while
		/// the offer timer is running.
		/// </summary>
		private IEnumerator ShowButtonsAfterVictory()
		{
			yield return StartCoroutine(ShowButton(NextButton));

			if(Singleton<OfferManager>.Instance.RewardTimerRunning)
			{
				yield return StartCoroutine(ShowButton(SpecialOfferButton));
			}

			bool rateAppShown = false;

			// The rate-app window is tried only after a win by two or more goals (1:3 qualifies,
			// 2:3 does not); if it opens, no countdown starts and the player must press Next.
			if(_matchManager.ScoreLeft + 2 <= _matchManager.ScoreRight)
			{
				rateAppShown = RateAppUtils.OpenWindowIfAppropriate();
			}

			if(rateAppShown) yield break;

			StartContinueCoroutine();
		}

		private IEnumerator ShowButtonsAfterLoosing()
		{
			yield return StartCoroutine(ShowButton(NextButton));

			if(Singleton<OfferManager>.Instance.RewardTimerRunning)
				yield return StartCoroutine(ShowButton(SpecialOfferButton));

			StartContinueCoroutine();
		}

		/// <summary>
		/// Waits for the length of the button's current animator state on layer 0, in unscaled
		/// time, so the next button appears after this one's animation. The button needs an
		/// Animator.
		/// </summary>
		private IEnumerator ShowButton(Button btn)
		{
			if(btn != null)
			{
				btn.gameObject.SetActive(true);
				yield return new WaitForSecondsRealtime(btn.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
			}
		}

		/// <summary>
		/// Called both by the button and by the finished countdown. When no offer timer is running
		/// and an offer is available, the special offer window opens instead of this window
		/// closing.
		/// </summary>
		private void OnContinueClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);
			StopContinueCoroutine();

			if(!Singleton<OfferManager>.Instance.RewardTimerRunning)
			{
				RewardPack offer = Singleton<OfferManager>.Instance.GetNewActualOffer();
				if(offer != null)
					Singleton<WindowManager>.Instance.OpenWindow(WindowID.SpecialOfferWindow, GetOpenedWindowDetail(), offer, null, null);
				else
					ProceedContinue();
			}
			else
			{
				ProceedContinue();
			}
		}

		/// <summary>
		/// Only stops the countdown and hides its label, so the window stays open while the offer
		/// is used.
		/// </summary>
		private void OnSpecialOfferClicked()
		{
			CountDownLocalize.gameObject.SetActive(false);
			StopContinueCoroutine();
		}

		private void ProceedContinue()
		{
			ShowAd();
			CloseWindow();
		}

		#endregion

		/// <summary>
		/// However the window was closed, the screen returns to the championship screen.
		/// </summary>
		protected internal override void OnWindowClosed()
		{
			base.OnWindowClosed();
			ScreenMgr.ChangeScreen(ScreenIDs.CHAMPIONSHIP_SCREEN);
		}

		private void ShowAd()
		{
			// An interstitial is tried only once the total matches played exceed the mobile
			// threshold.
			if(GlobalData.StatsData.MatchesPlayed > MobileManager.Instance.MatchesPlayedForInterstitial)
				AAdsManager.Instance.ShowInterstitialIfReady("afterLevelChampionship");
		}

		/// <summary>
		/// StopAllCoroutines halts the countdown and any button reveal still running before the
		/// coin shop opens.
		/// </summary>
		private void OnDoubleClicked()
		{
			StopAllCoroutines();
			if(CountDownLocalize != null)
				CountDownLocalize.gameObject.SetActive(false);

			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick, false, 0f, float.MaxValue, float.MaxValue);
			WindowExt.ShowShop(NewShopWindowController.Tab.Coins);
		}
	}
}
