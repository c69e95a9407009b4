/*
 * Runs the results window shown after a match. PrepareToOpenWindow takes the MatchManager passed
 * as context, hides the navigation buttons, and decides victory, draw or defeat from the two
 * scores, with the right score being the player's. For campaign levels it also updates stats, star
 * objectives, rewards, the chest slot and the next match. Currency rewards are worked out during
 * setup but are credited only in DoAfterAnimation, which then reveals the buttons one after
 * another and starts a countdown that continues on its own. Continue may pass through a special
 * offer or lucky wheel window before ProceedContinue closes the window and goes to the next
 * campaign match or reopens the pre-level window.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using I2.Loc;

using DorlaVia.Adverts;

using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;

using Assets.Scripts;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.View;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;

using Assets.Scripts.Data;
using Assets.Scripts.Data.Offers;

using Assets.Scripts.Graphic;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts.Objects;

using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Windows.Extensions;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.I2Utils;
using Assets.Scripts.Mobile;

namespace Assets.Scripts.Windows
{
	public class AfterLevelController : PuppetBaseWindowController
	{
		/// <summary>
		/// Reused for the score label and emptied by setting Length to 0 before each format; Awake
		/// creates it with room for six characters.
		/// </summary>
		private StringBuilder _strBuilder;

		[Space(10)]
		public AnimatedStarsDisplay StarsDisplay;
		public CardRewardsDisplay RewardsDisplay;
		public Text RewardsText;

		public AfterLevelBonusDisplay AfterLevelBonusDisplay;

		/// <summary>
		/// Number of one-second ticks before the countdown calls OnContinueClicked by itself: with
		/// 9 the label shows 8 down to 0, and continue fires after about nine seconds; zero or less
		/// continues at once.
		/// </summary>
		public int ContinueTime = 9;

		public ToggleGameObject TrainerToggler;
		
		protected override void Awake()
		{
			base.Awake();
			_strBuilder = new StringBuilder(6);
		}
		
		[Header("Buttons")]
		public Button HomeButton;
		public Button DoubleButton;
		public Button NextButton;
		public Button BigHomeButton;
		public Button UpgradeButton;
		public Button ClaimBtn;
		public Image IconCurrency;
		public Button SpecialOfferButton;

		[Header("Window title")] public Text ScoreText;
		public Text LevelText;
		public Localize TitleLocalize;
		public I2ColoredTermSelector VictoryTerm;
		public I2ColoredTermSelector DrawTerm;
		public I2ColoredTermSelector DefeatTerm;

		[Header("Continue CountDown")] public Localize ContinueButtonLocalize;
		public Localize CountDownLocalize;
		public Text CountDownNumberText;

		[Header("Continue Localization")]
		public I2TermSelector NextMatchTerm;

		public I2TermSelector NextMatchBtnTerm;

		public I2TermSelector RestartMatchTerm;

		public I2TermSelector RestartMatchBtnTerm;

		public I2TermSelector ClaimableRewardTerm;

		public I2TermSelector ClaimableRewardBtnTerm;

		private MatchManager _matchManager;

		[Header("Particles")]
		public GameObject Particles;

		/// <summary>
		/// Filled only on victory by GetNextMatch and cleared in ResetWindow; ProceedContinue goes
		/// to the campaign screen only when both IDs are non-null, otherwise it reopens the
		/// pre-level window.
		/// </summary>
		private string _nextCampaignID;
		private string _nextMatchID;

	    /// <summary>
	    /// Rebuilt by UpdateObjectives on each victory, with coin entries already multiplied, and
	    /// credited to Currency in DoAfterAnimation.
	    /// </summary>
	    [SerializeField]
		[DisableInInspector]
		private List<CurrencyAmount> _currencyRewards;
		private List<CardAmount> _cardRewards;
		/// <summary>
		/// Written by SetupWindow and read later by OnWindowOpened and DoAfterAnimation, so
		/// SetupWindow has to run first.
		/// </summary>
		private MatchManager.Result _result;

		/// <summary>
		/// Name of the season that has a claimable reward, or null; picks between the
		/// claimable-reward terms and the next or restart terms for the continue labels.
		/// </summary>
		private string _claimableRewardAtCampaign;

		private CampaignLevelSettings _lvlSettings;
		private SoccerMatch _seasonMatch;

		/// <summary>
		/// Handle of the running countdown, so StopContinueCoroutine stops just that coroutine;
		/// null when no countdown runs.
		/// </summary>
		private Coroutine _currentCoroutine;

		[Header("Objectives")]
		public StarRequirementDisplay FirstStarRequirementDisplay;
		public StarRequirementDisplay SecondStarRequirementDisplay;
		public StarRequirementDisplay ThirdStarRequirementDisplay;

		/// <summary>
		/// Stars unlocked before this match, compared with _currentStars to decide whether the
		/// level's star count is saved.
		/// </summary>
		private int _previousStars;
		private int _currentStars;
		/// <summary>
		/// True when GetNextMatch returned a season or match different from the one just played; it
		/// selects Next over BigHome and shows the countdown label.
		/// </summary>
		private bool _nextMatchAvailable;
		
		/// <summary>
		/// Set by ProceedContinue when there is no next match, and read by OnWindowClosed to open
		/// the pre-level window once the close has finished.
		/// </summary>
		private bool _openBeforeLevel;

		/// <summary>
		/// Each listener added here is removed in OnDisable in the same pairs, so enabling the
		/// window again does not stack duplicate handlers; Home and BigHome share OnHomeClicked.
		/// </summary>
		private void OnEnable()
		{
			if (NextButton != null)
			{
				NextButton.onClick.AddListener(OnContinueClicked);
			}
			if (HomeButton != null)
			{
				HomeButton.onClick.AddListener(OnHomeClicked);
			}
			if (BigHomeButton != null)
			{
				BigHomeButton.onClick.AddListener(OnHomeClicked);
			}
			if (DoubleButton != null)
			{
				DoubleButton.onClick.AddListener(OnDoubleClicked);
			}
			if (UpgradeButton != null)
			{
				UpgradeButton.onClick.AddListener(OnUpgradeClicked);
			}
			if (SpecialOfferButton != null)
			{
				SpecialOfferButton.onClick.AddListener(OnSpecialOfferClicked);
			}
		}

		private void OnDisable()
		{
			if (NextButton != null)
			{
				NextButton.onClick.RemoveListener(OnContinueClicked);
			}
			if (HomeButton != null)
			{
				HomeButton.onClick.RemoveListener(OnHomeClicked);
			}
			if (BigHomeButton != null)
			{
				BigHomeButton.onClick.RemoveListener(OnHomeClicked);
			}
			if (DoubleButton != null)
			{
				DoubleButton.onClick.RemoveListener(OnDoubleClicked);
			}
			if (UpgradeButton != null)
			{
				UpgradeButton.onClick.RemoveListener(OnUpgradeClicked);
			}
			if (SpecialOfferButton != null)
			{
				SpecialOfferButton.onClick.RemoveListener(OnSpecialOfferClicked);
			}
		}

		/// <summary>
		/// Every event is marked to stop propagation, including the ones ignored here. For the
		/// special offer event, param must be a string screen ID: a known screen closes the window
		/// and then changes to it, and Undefined falls back to the normal continue flow.
		/// </summary>
		public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
		{
			stopPropagation = true;
			
			if (eventID == SpecialOfferWindowController.SpecialOfferEventID)
			{
				string returnScreenID = (string) param;
				ScreenID returnScreen = ScreenUtils.ScreenIDToEnum(returnScreenID);
				
				if (returnScreen != ScreenID.Undefined)
				{
					CloseWindow(null, delegate
					{
						ScreenMgr.ChangeScreen(ScreenUtils.ToStringID(returnScreen));
					});
				} 
				else
				{
					ProceedContinue();
				}
			}
		}

		/// <summary>
		/// Reached from the rewards animation callback, from AfterLoosingDelay, or directly from
		/// SetupWindow. Victory credits the currencies and then reveals the victory buttons; any
		/// other result, draw included, reveals the losing button set.
		/// </summary>
		public void DoAfterAnimation()
		{
			if (_result == MatchManager.Result.Victory)
			{

	            Currency.Instance.AddCurrencies(_currencyRewards);

	            StartCoroutine(ShowButtonsAfterVictory());
			}
			else
			{
				StartCoroutine(ShowButtonsAfterLoosing());
			}
		}

		/// <summary>
		/// The context is cast to MatchManager, so any other type throws InvalidCastException.
		/// ResetWindow runs before SetupWindow because SetupWindow can already start revealing
		/// buttons after a loss, and a later reset would hide them again.
		/// </summary>
		protected internal override void PrepareToOpenWindow(object context)
		{
			_matchManager = (MatchManager)context;

			ResetWindow();
			SetupWindow();
		}
		
		/// <summary>
		/// Stars animate from 0 to _currentStars only for campaign victories.
		/// </summary>
		protected internal override void OnWindowOpened()
		{
			base.OnWindowOpened();

			if (_matchManager.Settings is CampaignLevelSettings && _result == MatchManager.Result.Victory)
			{
	            if (StarsDisplay != null)
	            {
	                StarsDisplay.AnimateFromTo(0, _currentStars);
	            }
	        }


			// Removing before adding keeps exactly one subscription, however often the window
			// opens.
			RewardsDisplay.OnAnimationDoneSignal.RemoveListener(OnRewardsAnimationComplete);
			RewardsDisplay.OnAnimationDoneSignal.AddListener(OnRewardsAnimationComplete);
			RewardsDisplay.ChestInteractable = true;

	    }

		/// <summary>
		/// Hides every navigation button so the ShowButton coroutines can reveal them in order;
		/// HomeButton is also scaled to zero on x and y.
		/// </summary>
		private void ResetWindow()
		{
			_nextCampaignID = null;
			_nextMatchID = null;
			
			_openBeforeLevel = false;

			if (RewardsDisplay != null)
			{
				RewardsDisplay.gameObject.SetActive(true);
			}

			if (NextButton != null)
	        {
	            NextButton.gameObject.SetActive(false);
	        }
	        if (HomeButton != null)
	        {
	            HomeButton.gameObject.SetActive(false);
				HomeButton.transform.localScale = new Vector3(0,0,1);
	        }
	        if (BigHomeButton != null)
	        {
	            BigHomeButton.gameObject.SetActive(false);
	        }
	        if (UpgradeButton != null)
	        {
	            UpgradeButton.gameObject.SetActive(false);
	        }
			if (CountDownLocalize != null)
			{
				CountDownLocalize.gameObject.SetActive(false);
			}
			if (SpecialOfferButton != null)
			{
				SpecialOfferButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Goal stats and the bonus display are updated for every match type; results, stars,
		/// rewards and match stats only for CampaignLevelSettings.
		/// </summary>
		private void SetupWindow()
		{
		    if (AfterLevelBonusDisplay != null)
	        {
	            AfterLevelBonusDisplay.RewardAndDisplayBonus(
		            _matchManager.ScoreRight,
		            _matchManager.PowerUpManager.RightPlayerPowerUpsCollected,
		            _matchManager.SaveBonusReceived,
		            _matchManager.HitBonusReceived,
		            _matchManager.PowerUpManager.RightPlayerAbilityUsed
		            );
	        }

	        if (ScoreText != null)
	        {
	            // For example, left 1 and right 3 gives "1:3", with the opponent's score first.
	            _strBuilder.Length = 0;
	            _strBuilder.AppendFormat("{0}:{1}", _matchManager.ScoreLeft, _matchManager.ScoreRight);

	            ScoreText.text = _strBuilder.ToString();
	        }

	        // The right side is the player's: 1:3 is Victory, 3:1 Defeat, and 2:2 Draw, which
	        // takes the defeat branch below.
	        if (_matchManager.ScoreLeft < _matchManager.ScoreRight)
	        {
	            _result = MatchManager.Result.Victory;
	        }
	        else if (_matchManager.ScoreLeft > _matchManager.ScoreRight)
	        {
	            _result = MatchManager.Result.Defeat;
	        }
	        else
	        {
	            _result = MatchManager.Result.Draw;
	        }

	        // Left goals count as received and right goals as scored, matching the right side
	        // being the player's.
	        GlobalData.StatsData.ReceivedGoals += _matchManager.ScoreLeft;
	        GlobalData.StatsData.ScoredGoals += _matchManager.ScoreRight;

	        if (_matchManager.Settings is CampaignLevelSettings)
	        {
	            _lvlSettings = _matchManager.Settings as CampaignLevelSettings;

	            if (StarsDisplay != null)
	            {
	                StarsDisplay.SetContinuousToggledState(0);
	            }

	            // The season match found here gives the level number and is where UpdateObjectives
	            // stores improved stars.
	            SoccerSeason seasonData = SoccerCampaignsManager.Instance.GetSoccerSeason(_lvlSettings.SeasonID);
	            _seasonMatch = seasonData.GetSoccerSeasonMatch(_lvlSettings.MatchID);
	            if (LevelText != null)
	            {
	                LevelText.text = "Level " + _seasonMatch.LevelNumber;
	            }

	            // Runs before the victory branch's RefreshLatestMatchProperties and SaveIfNeeded
	            // calls, so any star count it sets is already in place for them.
	            UpdateObjectives(_result);

	            if (_result == MatchManager.Result.Victory)
	            {
	                if (TrainerToggler != null)
	                {
	                    TrainerToggler.State = true;
	                }

	                GlobalData.StatsData.MatchesWon++;
	                SoccerCampaignsManager.Instance.RefreshLatestMatchProperties();

	                SoccerCampaignsManager.Instance.GetNextMatch(_lvlSettings.SeasonID, _lvlSettings.MatchID,
	                    out _nextCampaignID, out _nextMatchID);

	                // If GetNextMatch returns the same season and match, Next is replaced by
	                // BigHome. The IDs are still non-null, so ProceedContinue still goes to the
	                // campaign screen.
	                _nextMatchAvailable = (_lvlSettings.SeasonID != _nextCampaignID) ||
	                                      (_lvlSettings.MatchID != _nextMatchID);

	                SoccerCampaignsManager.Instance.SaveIfNeeded();

	                if (Particles != null)
	                {
	                    Particles.SetActive(true);
	                }


	                if (TitleLocalize != null)
	                {
	                    TitleLocalize.Term = VictoryTerm.Term;
	                }

	                if (ScoreText != null)
	                {
	                    VictoryTerm.UpdateColor(ScoreText);
	                }

	                // The result decides the continue button term: a claim term if any season has
	                // a claimable reward, otherwise next match.
	                ASeason season = SoccerCampaignsManager.Instance.GetSeasonWithClaimableReward();
	                _claimableRewardAtCampaign = season != null ? season.SeasonName : null;

	                if (ContinueButtonLocalize != null)
	                {
	                    ContinueButtonLocalize.Term =
	                        _claimableRewardAtCampaign != null ? ClaimableRewardBtnTerm.Term : NextMatchBtnTerm.Term;
	                }

	                if (CountDownLocalize != null)
	                {
	                    CountDownLocalize.Term = _claimableRewardAtCampaign != null ? ClaimableRewardTerm.Term : NextMatchTerm.Term;
	                }
	            }
	            else
	            {
	                if (TrainerToggler != null)
	                {
	                    TrainerToggler.State = false;
	                }

	                GlobalData.StatsData.MatchesLost++;
	                if (Particles != null)
	                {
	                    Particles.SetActive(false);
	                }

	                if (TitleLocalize != null)
	                {
	                    TitleLocalize.Term = DefeatTerm.Term;
	                }

	                if (ScoreText != null)
	                {
	                    DefeatTerm.UpdateColor(ScoreText);
	                }

	                ASeason season = SoccerCampaignsManager.Instance.GetSeasonWithClaimableReward();
	                _claimableRewardAtCampaign = season != null ? season.SeasonName : null;

	                if (ContinueButtonLocalize != null)
	                {
	                    ContinueButtonLocalize.Term =
	                        _claimableRewardAtCampaign != null ? ClaimableRewardBtnTerm.Term : RestartMatchBtnTerm.Term;
	                }
	                if (StarsDisplay != null)
	                {
	                    // Needs an Animator on StarsDisplay or one of its parents; the buttons
	                    // wait for the length of its current layer-0 state.
	                    var lenght = StarsDisplay.GetComponentInParent<Animator>().GetCurrentAnimatorStateInfo(0).length;
	                    StartCoroutine(AfterLoosingDelay(lenght));
	                }
	                else
	                {
	                    DoAfterAnimation();
	                }
	            }

	            // Counted only for campaign levels; ShowAd compares this total with the
	            // interstitial threshold.
	            GlobalData.StatsData.MatchesPlayed++;
	            GlobalData.StatsDS.Save();

	            AchievementsMgr.DoOnLevelEndAchievementsCheck();
	        }
	    }

		/// <summary>
		/// Victory counts one star for the win plus one for each preset requirement met, each
		/// checked on its own, so meeting only the second still gives 2. Example: UnlockedStars 1,
		/// first requirement met, second not: reachedStars is 2, only awardTwoStars is true,
		/// RepeatReward is used because _previousStars is 1, and 2 is saved because 2 &gt; 1.
		/// </summary>
		private void UpdateObjectives(MatchManager.Result result)
		{
			if (result == MatchManager.Result.Victory)
			{
				int reachedStars = 1;

				bool requirement1Met = _lvlSettings.MatchStarsPreset != null && RequirementMet(_lvlSettings.MatchStarsPreset.Requrement1, _matchManager);
				bool requirement2Met = _lvlSettings.MatchStarsPreset != null && RequirementMet(_lvlSettings.MatchStarsPreset.Requrement2, _matchManager);

				if (_lvlSettings.MatchStarsPreset != null)
				{
					if (requirement1Met)
					{
						reachedStars++;
					}

					if (requirement2Met)
					{
						reachedStars++;
					}
				}

				// Each star tier pays its cards only the first time it is reached; replays that
				// reach the same stars get none of them.
				bool awardOneStar = _lvlSettings.UnlockedStars < 1;
				bool awardTwoStars = _lvlSettings.UnlockedStars < 2 && !(reachedStars < 2);
				bool awardThreeStars = _lvlSettings.UnlockedStars < 3 && !(reachedStars < 3);

				if (FirstStarRequirementDisplay != null)
				{
					FirstStarRequirementDisplay.Setup(StarRequirement.Requirement.Win, null, true);
				}

				if (_lvlSettings.MatchStarsPreset != null)
				{
					StarRequirement requirement = _lvlSettings.MatchStarsPreset.Requrement1;
					if (SecondStarRequirementDisplay != null)
					{
						SecondStarRequirementDisplay.gameObject.SetActive(true);
						SecondStarRequirementDisplay.Setup(requirement.RequirementType, requirement.RequirementValue.ToString(),
							requirement1Met);
					}

					requirement = _lvlSettings.MatchStarsPreset.Requrement2;
					if (ThirdStarRequirementDisplay != null)
					{
						ThirdStarRequirementDisplay.gameObject.SetActive(true);
						ThirdStarRequirementDisplay.Setup(requirement.RequirementType, requirement.RequirementValue.ToString(),
							requirement2Met);
					}
				}
				else
				{
					if (SecondStarRequirementDisplay != null)
					{
						SecondStarRequirementDisplay.gameObject.SetActive(false);
					}

					if (ThirdStarRequirementDisplay != null)
					{
						ThirdStarRequirementDisplay.gameObject.SetActive(false);
					}
				}

				_previousStars = _lvlSettings.UnlockedStars;
				_currentStars = reachedStars;

				// Stars are saved only when they improve, so a weaker replay never lowers the
				// stored count.
				if (_currentStars > _previousStars)
				{
					_seasonMatch.SetNumberOfUnlockedStars(reachedStars);
				}

				if (RewardsDisplay != null)
				{
	                // Fresh lists each victory; GenerateCardAmount and GenerateRewards add to them
	                // by ref.
	                _cardRewards = new List<CardAmount>();
	                _currencyRewards = new List<CurrencyAmount>();

	                if (_lvlSettings.MatchStarsPreset != null)
					{
						if (awardOneStar && _lvlSettings.MatchStarsPreset.WinReward != null)
						{
	                        _lvlSettings.MatchStarsPreset.WinReward.GenerateCardAmount(ref _cardRewards);
						}
						if (awardTwoStars && _lvlSettings.MatchStarsPreset.TwoStarsReward != null)
						{
	                        _lvlSettings.MatchStarsPreset.TwoStarsReward.GenerateCardAmount(ref _cardRewards);
						}
						if (awardThreeStars && _lvlSettings.MatchStarsPreset.ThreeStarsReward != null)
						{
	                        _lvlSettings.MatchStarsPreset.ThreeStarsReward.GenerateCardAmount(ref _cardRewards);
						}
	                }

	                SoccerSeason seasonData = SoccerCampaignsManager.Instance.GetSoccerSeason(_lvlSettings.SeasonID);

	                // A first clear (no stars before) uses MatchReward, and any replay uses
	                // RepeatReward.
	                if (_previousStars == 0)
	                {
	                    seasonData.MatchReward.ConditionalReward.GenerateRewards(ref _currencyRewards, ref _cardRewards);
	                }
	                else
	                {
	                    seasonData.RepeatReward.ConditionalReward.GenerateRewards(ref _currencyRewards, ref _cardRewards);
	                }

	                Truhla truhla = null;
	                Chest chest = null;

	                ChestProbability randomChest = seasonData.RandomChestDefinition.PickChest();

					// A chest is used only if the pick returns one with a defined ID. It goes into
					// a free slot if GetFreeSlot finds one, and the data is saved; SetRewards
					// later learns through truhla != null whether it was stored.
					if (randomChest != null && randomChest.ChestID != ChestID.Undefined)
					{
	                    chest = SoccerCurrency.SoccerInstance.GetChest(randomChest.ChestID, randomChest.ChestSecondaryID);

	                    truhla = GlobalData.TruhlyData.GetFreeSlot();



						if (truhla != null)
						{
							truhla.Set(randomChest.ChestID, randomChest.ChestSecondaryID);
							truhla.NewFlag = true;
							GlobalData.TruhlyDS.Save();
						}
						 
	                    
	                }

	                RewardsDisplay.ClearRewards();
					// Display and card unlocking both happen only inside this block, so rewards
					// with no currency entries show and unlock no cards.
					if (_currencyRewards.Count > 0)
					{

						for (int i = 0; i < _currencyRewards.Count; i++)
	                    {
	                        // Coins are multiplied in place: 50 coins with multiplier 2 become 100
	                        // and are credited later at that value.
	                        if (_currencyRewards[i].ID == CurrencyID.Coins && GlobalData.ApplicationData.CoinsMultiplier > 1)
	                        {
	                            _currencyRewards[i].Value = _currencyRewards[i].Value * GlobalData.ApplicationData.CoinsMultiplier;
	                        }
	                    }

						// With multiplier 2 the double button offers "x3"; at 3 it is hidden.
						if (GlobalData.ApplicationData.CoinsMultiplier == 2)
						{
							DoubleButton.GetComponentInChildren<Text>().text = "x3";
						}

						// Remove button after triple the coins (max multiplier)
						else if (GlobalData.ApplicationData.CoinsMultiplier == 3)
						{
	                        DoubleButton.gameObject.SetActive(false);
						}

						RewardsDisplay.SetRewards(_currencyRewards, _cardRewards, chest, truhla != null);

						CardUtils.UnlockAndAddCards(_cardRewards);
					}

					if (RewardsText != null)
					{
						RewardsText.enabled = _currencyRewards.Count > 0;
					}
				}
				else if (RewardsText != null)
				{
					RewardsText.enabled = false;
				}
			}
			else
			{
				// A non-victory hides the rewards and shows all three requirements as unmet.
				if (RewardsText != null)
				{
					RewardsText.enabled = false;
				}

				if (RewardsDisplay != null)
				{
					RewardsDisplay.gameObject.SetActive(false);
				}
				if (FirstStarRequirementDisplay != null)
				{
	                SecondStarRequirementDisplay.gameObject.SetActive(true);
	                FirstStarRequirementDisplay.Setup(StarRequirement.Requirement.Win, null, false);
				}

				StarRequirement requirement = _lvlSettings.MatchStarsPreset.Requrement1;
				if (SecondStarRequirementDisplay != null)
				{
					SecondStarRequirementDisplay.gameObject.SetActive(true);
					SecondStarRequirementDisplay.Setup(requirement.RequirementType, requirement.RequirementValue.ToString(), false);
				}

				requirement = _lvlSettings.MatchStarsPreset.Requrement2;
				if (ThirdStarRequirementDisplay != null)
				{
					ThirdStarRequirementDisplay.gameObject.SetActive(true);
					ThirdStarRequirementDisplay.Setup(requirement.RequirementType, requirement.RequirementValue.ToString(), false);
				}
			}
		}

		/// <summary>
		/// Right score is the player's: MinScoredGoals 3 is met by 3 or more goals, and
		/// MaxOpponentGoals 1 by 0 or 1 conceded. Any other type throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private bool RequirementMet(StarRequirement requirement, MatchManager manager)
		{
			switch (requirement.RequirementType)
			{
				case StarRequirement.Requirement.MinScoredGoals:
					return manager.ScoreRight >= requirement.RequirementValue;
				case StarRequirement.Requirement.MaxOpponentGoals:
					return manager.ScoreLeft <= requirement.RequirementValue;
				case StarRequirement.Requirement.Win:
					return manager.ScoreLeft < manager.ScoreRight;
			}

			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Unsubscribes itself, so a later signal cannot run DoAfterAnimation again until
		/// OnWindowOpened subscribes again.
		/// </summary>
		private void OnRewardsAnimationComplete()
		{


			RewardsDisplay.OnAnimationDoneSignal.RemoveListener(OnRewardsAnimationComplete);

			DoAfterAnimation();
		}

		private void StartContinueCoroutine()
		{
			_currentCoroutine = StartCoroutine(ContinueCoroutine());
		}

		/// <summary>
		/// Clearing the handle makes a second call do nothing.
		/// </summary>
		private void StopContinueCoroutine()
		{
			if (_currentCoroutine != null)
			{
				StopCoroutine(_currentCoroutine);
				_currentCoroutine = null;
			}
		}

		/// <summary>
		/// With ContinueTime 3 the label shows 2, 1, 0 with a one-second wait after each, then
		/// continue fires.
		/// </summary>
		private IEnumerator ContinueCoroutine()
		{
			int remainingTime = ContinueTime;
			while (remainingTime > 0)
			{
				remainingTime--;

				if (CountDownNumberText != null)
				{
					CountDownNumberText.text = remainingTime.ToString();
				}

				yield return new WaitForSecondsWindow(this, 1f);
			}

			// Cleared before OnContinueClicked so its StopContinueCoroutine does not stop this
			// coroutine while it runs.
			_currentCoroutine = null;
			OnContinueClicked();
		}

		/// <summary>
		/// Show buttons(Home/Next)
		/// </summary>
		private IEnumerator ShowButtonsAfterVictory()
		{
			// Worked out again here, after the currencies were credited in DoAfterAnimation.
			ASeason rewardAtSeason = SoccerCampaignsManager.Instance.GetSeasonWithClaimableReward();
			_claimableRewardAtCampaign = rewardAtSeason != null ? rewardAtSeason.SeasonName : null;

			// Each ShowButton waits for its button's animation, so the buttons appear one at a
			// time.
			yield return StartCoroutine(ShowButton(HomeButton));

			if (_nextMatchAvailable)
			{
				yield return StartCoroutine(ShowButton(NextButton));
			}
			else
			{
				yield return StartCoroutine(ShowButton(BigHomeButton));
			}
			
			if (OfferManager.Instance.RewardTimerRunning)
			{
				yield return StartCoroutine(ShowButton(SpecialOfferButton));
			}

			bool rateAppShown = false;

			// The rate prompt is tried only for a win by two or more: 1:3 qualifies, 2:3 does not.
			// If it opens, no countdown starts.
			if ((_matchManager.ScoreLeft + 2) <= _matchManager.ScoreRight)
			{
				rateAppShown = RateAppUtils.OpenWindowIfAppropriate();
			}

			if (rateAppShown)
			{
				yield break;
			}

			// The label appears only when a next match exists, but the countdown starts either
			// way, so continue still fires.
			if (_nextMatchAvailable)
	        {
	            CountDownLocalize.gameObject.SetActive(true);
	        }
			StartContinueCoroutine();
		}

		private IEnumerator AfterLoosingDelay(float lenght)
		{
			// Realtime wait, so the delay passes even when Time.timeScale is 0.
			yield return new WaitForSecondsRealtime(lenght);
			DoAfterAnimation();
		}

		/// <summary>
		/// Order is Home, then BigHome after a surrender or Upgrade otherwise, then Next, then the
		/// offer button if its timer runs.
		/// </summary>
		private IEnumerator ShowButtonsAfterLoosing()
		{
			yield return StartCoroutine(ShowButton(HomeButton));

			if (_matchManager.Surrended == true)
			{
				yield return StartCoroutine(ShowButton(BigHomeButton));
			}
			else
			{
				yield return StartCoroutine(ShowButton(UpgradeButton));
			}
			yield return StartCoroutine(ShowButton(NextButton));

			if (OfferManager.Instance.RewardTimerRunning)
			{
				yield return StartCoroutine(ShowButton(SpecialOfferButton));
			}

			CountDownLocalize.gameObject.SetActive(true);
			if (CountDownLocalize != null)
			{
				CountDownLocalize.Term = _claimableRewardAtCampaign != null ? ClaimableRewardTerm.Term : RestartMatchTerm.Term;
			}

			StartContinueCoroutine();
		}

		/// <summary>
		/// A null button is skipped without waiting. A non-null one needs an Animator, and the
		/// realtime wait ignores Time.timeScale.
		/// </summary>
		private IEnumerator ShowButton(Button btn)
		{
			if (btn != null)
			{
				btn.gameObject.SetActive(true);
				yield return new WaitForSecondsRealtime(btn.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
			}
		}

		/// <summary>
		/// Choices in order: a new special offer if no offer timer runs, then the lucky wheel from
		/// level 8 with free spins left, otherwise ProceedContinue. Only the wheel opened while a
		/// timer runs passes OnCloseWheel to continue after it closes; timeScale is set back to 1
		/// first if paused.
		/// </summary>
		private void OnContinueClicked()
		{
			SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

			StopContinueCoroutine();

			// Waiting for new Special Offer
			if (!OfferManager.Instance.RewardTimerRunning)
			{
				RewardPack pack = OfferManager.Instance.GetNewActualOffer();
				if (pack != null)
				{
					WindowManager.Instance.OpenWindow(WindowID.SpecialOfferWindow, GetOpenedWindowDetail(), pack);
				}
				else if (_seasonMatch.LevelNumber >= 8 && GlobalData.CampaignGlobalData.LuckyWheelFreeSpins > 0)
				{
					if (Time.timeScale == 0)
					{
					    Time.timeScale = 1;
					}
					WindowManager.Instance.OpenWindow(WindowID.LuckyWheelWindow, GetOpenedWindowDetail());
				}
				else
				{
					ProceedContinue();
				}
			}
			else
			{
				if (_seasonMatch.LevelNumber >= 8 && GlobalData.CampaignGlobalData.LuckyWheelFreeSpins > 0)
				{
					if (Time.timeScale == 0)
					{
					    Time.timeScale = 1;
					}
	                WindowManager.Instance.OpenWindow(WindowID.LuckyWheelWindow, GetOpenedWindowDetail(), null, OnCloseWheel);
				}
				else
				{
					ProceedContinue();
				}
			}
		}

		private void OnCloseWheel(WindowDetail returned, object obj)
		{
			ProceedContinue();
		}

		/// <summary>
		/// Stops only the countdown; the buttons already shown stay.
		/// </summary>
		private void OnSpecialOfferClicked()
		{
			CountDownLocalize.gameObject.SetActive(false);
			StopContinueCoroutine();
		}

		/// <summary>
		/// An ad may show first. After a victory the stored IDs lead to the campaign screen.
		/// Otherwise a campaign level sets _openBeforeLevel and closes, so OnWindowClosed reopens
		/// the same level's pre-level window. A non-campaign match without next IDs does nothing
		/// further.
		/// </summary>
		private void ProceedContinue()
		{
			ShowAd();

			CampaignLevelSettings lastSettings = null;

			if (_matchManager.Settings is CampaignLevelSettings)
			{
				lastSettings = _matchManager.Settings as CampaignLevelSettings;
			}

	        if (_nextCampaignID != null && _nextMatchID != null)
	        {
				CloseWindow(null, delegate
				{
					ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN,
						_nextCampaignID
					);
				});
			}
			else if (lastSettings != null)
			{
				_openBeforeLevel = true;

				CloseWindow();
			}
		}

		protected internal override void OnWindowClosed()
		{
			base.OnWindowClosed();

			if (_openBeforeLevel)
			{
				// Opened after the base close handling, with the same level settings, so the level
				// can be replayed.
				WindowMgr.OpenWindow(WindowID.PreLevelWindow, null, _lvlSettings);
			}
		}

		/// <summary>
		/// Shows the ad.
		/// </summary>
		private void ShowAd()
		{
			// Counts above the threshold only: with a threshold of 3 the interstitial is first
			// requested after the fourth counted match.
			if (GlobalData.StatsData.MatchesPlayed > MobileManager.Instance.MatchesPlayedForInterstitial)
			    AAdsManager.Instance.ShowInterstitialIfReady("AfterLevel");
		}

		/// <summary>
		/// Goes to the campaign screen of the latest season, whatever the result.
		/// </summary>
		private void OnHomeClicked()
	    {
	        SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

			ShowAd();

			CloseWindow(null, delegate
			{
				ScreenMgr.ChangeScreen(ScreenIDs.CAMPAIGN_SCREEN,
					SoccerCampaignsManager.Instance.LatestSeasonID
				);
			});
	    }

		private void OnUpgradeClicked()
		{
	        SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);

			ShowAd();

			CloseWindow(null, delegate
			{
				ScreenMgr.ChangeScreen(ScreenIDs.ALBUM_SCREEN);
			});
		}


		/// <summary>
		/// Public way to stop the auto-continue and hide its label, with the same effect as the
		/// special offer button.
		/// </summary>
		public void StopCountdown()
	    {
	        CountDownLocalize.gameObject.SetActive(false);
			StopContinueCoroutine();
	    }

		private void OnDoubleClicked()
		{
			// Stops every coroutine on this component, including the button reveal sequence and
			// the countdown, before opening the coins tab of the shop.
			StopAllCoroutines();
			if (CountDownLocalize != null)
			{
				CountDownLocalize.gameObject.SetActive(false);
			}
	        SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
			WindowExt.ShowShop(NewShopWindowController.Tab.Coins);
	    }
	}
}
