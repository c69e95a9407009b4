/*
 * Controls the campaign map screen. On each focus it opens at most one tutorial window, testing
 * the tutorials in a fixed order. If a tutorial opened, it returns; otherwise it may auto-open
 * daily rewards, show the reward from a tapped notification, and show a special offer. While
 * enabled, it opens the pre-level window for selected matches and flags Tutorial11 when the free
 * chest timer expires. PrepareScreen can scroll to a given campaign, and OnGameEvent redirects
 * special offer events to other screens.
 */
using UnityEngine;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Windows;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Windows.Tutorial;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Data;
using Assets.Scripts.Mobile;
using Assets.Scripts.Data.Offers;
using Assets.Scripts.Timers;
using Assets.Scripts.Graphic;
using Assets.Scripts.Graphic.Navigation;
using Assets.Scripts.Core.View.Window;
using Assets.ExternalAssets.DorlaVia.CampaignSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Graphic.Rewards;
using Assets.Scripts;
using Assets.Scripts.Screens.CampaignScreen;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Screens.CampaignScreen
{
    public class CampaignScreenController : PuppetBaseScreenController
    {
        [Space(10)]
        public CampaignScrollController CampaignScrollController;


        /// <summary>
        /// OnFocus checks these tutorials in field order. Each one, except Tutorial11, also needs
        /// TutorialMainWindow.IsTimeToStart for its season and match. Tutorial11 depends instead on
        /// the Tutorial11ShouldPlay flag.
        /// </summary>
        [Space(5)]
        [Header("Tutorial refs")]
        public TutorialTask Tutorial1; // Basics
        public TutorialTask Tutorial2; // Controls
        public TutorialTask Tutorial3; // Open first album
        public TutorialTask Tutorial3_1; // Play first Chest match
        public TutorialTask Tutorial4; // Open first album
        public TutorialTask Tutorial5; // Try first Enemy
        public TutorialTask Tutorial11; // First chest after 7 min

        /// <summary>
        /// Step target for Tutorial1, Tutorial2 and Tutorial3_1. Those branches read its gameObject
        /// without a null check.
        /// </summary>
        public LastLevelPointerController LastLevelPointer;


        /// <summary>
        /// Its star animation runs in ActivateScreen when its PlayAnimation flag is set.
        /// </summary>
        [Space(5)] public ChestStarTimer StarChest;


        public override void PrepareScreen(params object[] list)
        {
            // The first parameter is cast to string as the campaign ID, so a value of another type
            // throws here. A null or empty ID is ignored.
            if (list != null && list.Length > 0)
            {
                var campaignID = (string)list[0];//campaignID
                if(string.IsNullOrEmpty(campaignID) == false && CampaignScrollController != null)
                {
                    CampaignScrollController.JumpToCampaign(campaignID);
                }
            }
        }

        public override void OnGameEvent(string eventID, out bool stopPropagation, object param = null)
        {
            // Every event is reported as handled, whatever its ID.
            stopPropagation = true;

            if (eventID == SpecialOfferWindowController.SpecialOfferEventID)
            {
                var screenID = (string)param;
                // A screen ID that maps to Undefined or to Campaign is ignored, so a special offer
                // event never reloads this screen.
                if (ScreenUtils.ScreenIDToEnum(screenID) != ScreenID.Undefined && ScreenUtils.ScreenIDToEnum(screenID) != ScreenID.Campaign)
                {
                    ScreenMgr.ChangeScreen(ScreenUtils.ToStringID(ScreenUtils.ScreenIDToEnum(screenID)));
                }
            }

        }

        public override void OnFocus()
        {
            base.OnFocus();

            WindowExt.CheckSpecialOfferButtonState();

            //tutorial stuff
            var anyTutorialPlayed = false;

            // In this else-if chain, the first tutorial that is not yet played and is due wins,
            // and the rest wait for a later focus. This controller sets a played flag only for
            // Tutorial11, in its callback.
            if (Tutorial1 != null && !GlobalData.HintsData.Tutorial1Played && TutorialMainWindow.IsTimeToStart(Tutorial1.SeasonID, Tutorial1.MatchID))
            {
                var tutorialStepGameObjects = new List<GameObject>
                {
                    LastLevelPointer.gameObject
                };
                // When this tutorial window reports back, its callback opens the pre-level window
                // for the current match.
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial1, TutorialMainWindow.GetObjectTransforms(tutorialStepGameObjects)),
                    OnSelectPlayerTutorialCallback);
                anyTutorialPlayed = true;
            }
            else if (Tutorial2 != null && !GlobalData.HintsData.Tutorial2Played && TutorialMainWindow.IsTimeToStart(Tutorial2.SeasonID, Tutorial2.MatchID))
            {
                var tutorialStepGameObjects = new List<GameObject>
                {
                    LastLevelPointer.gameObject
                };
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial2, TutorialMainWindow.GetObjectTransforms(tutorialStepGameObjects)),
                    OnSelectPlayerTutorialCallback);
                anyTutorialPlayed = true;
            }
            else if (Tutorial3 != null && !GlobalData.HintsData.Tutorial3Played && TutorialMainWindow.IsTimeToStart(Tutorial3.SeasonID, Tutorial3.MatchID))
            {
                var tutorialStepGameObjects = new List<GameObject>
                {
                    WindowExt.GetNavigationButton(NavigationBarController.NavigationButtons.Album)
                };
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial3, TutorialMainWindow.GetObjectTransforms(tutorialStepGameObjects)),
                    TutorialOpenAlbumCallback);
                anyTutorialPlayed = true;
            }
            else if (Tutorial3_1 != null && !GlobalData.HintsData.Tutorial3_1Played && TutorialMainWindow.IsTimeToStart(Tutorial3_1.SeasonID, Tutorial3_1.MatchID))
            {
                var tutorialStepGameObjects = new List<GameObject>();
                tutorialStepGameObjects.Add(LastLevelPointer.gameObject);
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial3_1, TutorialMainWindow.GetObjectTransforms(tutorialStepGameObjects)),
                    OnSelectPlayerTutorialCallback);
                anyTutorialPlayed = true;
            }
            else if (Tutorial4 != null && !GlobalData.HintsData.Tutorial4Played && TutorialMainWindow.IsTimeToStart(Tutorial4.SeasonID, Tutorial4.MatchID))
            {
                var tutorialStepGameObjects = new List<GameObject>
                {
                    WindowExt.GetNavigationButton(NavigationBarController.NavigationButtons.Album)
                };
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial4, TutorialMainWindow.GetObjectTransforms(tutorialStepGameObjects)),
                    TutorialOpenAlbumCallback);
                anyTutorialPlayed = true;
            }
            else if (Tutorial5 != null && !GlobalData.HintsData.Tutorial5Played && TutorialMainWindow.IsTimeToStart(Tutorial5.SeasonID, Tutorial5.MatchID))
            {
                var tutorialStepGameObjects = new List<GameObject>
                {
                    WindowExt.GetNavigationButton(NavigationBarController.NavigationButtons.Stadium)
                };
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial5, TutorialMainWindow.GetObjectTransforms(tutorialStepGameObjects)),
                    TutorialOpenStadiumCallback);
                anyTutorialPlayed = true;
            }
            else if (Tutorial11 != null && !GlobalData.HintsData.Tutorial11Played && GlobalData.HintsData.Tutorial11ShouldPlay)
            {
                var tutorialStepGameObjects = new List<GameObject>
                {
                    WindowExt.GetNavigationButton(NavigationBarController.NavigationButtons.Shop)
                };
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.TutorialMainWindow, null,
                    new TutorialContext(Tutorial11, TutorialMainWindow.GetObjectTransforms(tutorialStepGameObjects)),
                    TutorialOpenShopCallback);
                anyTutorialPlayed = true;
            }

            // Returning here keeps daily rewards, notification rewards and offers from opening on
            // top of a tutorial.
            if (anyTutorialPlayed)
            {
                return;
            }

            //DailyRewardWindow
            if (GlobalData.DailyRewardsAutoOpened == false && DailyRewardsMgr.Claimable)
            {
                GlobalData.DailyRewardsAutoOpened = true; //set first in case opening the window triggers OnFocus again somehow
                Singleton<WindowManager>.Instance.OpenWindow(WindowID.DailyRewardWindow);
            }

            // Only the first generated currency amount is shown, in a single reward window. Card
            // amounts are not shown, and this method adds nothing to any balance itself.
            var reward = Singleton<MobileManager>.Instance.NotificationsManager.ClickReward;
            if (reward != null)
            {
                List<CurrencyAmount> currencyAmounts = new List<CurrencyAmount>();
                List<CardAmount> cardAmounts = new List<CardAmount>();
                Singleton<MobileManager>.Instance.NotificationsManager.ClickReward.ConditionalReward.GenerateRewards(ref currencyAmounts, ref cardAmounts, true);
                if (currencyAmounts.Count > 0)
                {
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.SingleRewardWindow, null, currencyAmounts[0]);
                }
                // Cleared after use, so a notification reward is handled on one focus only.
                Singleton<MobileManager>.Instance.NotificationsManager.ClickReward = null;
            }

            // The offer is shown only while the offer reward timer runs and the last-shown open
            // count is below the current app open count. A null offer opens nothing.
            if (Singleton<OfferManager>.Instance.RewardTimerRunning && GlobalData.ApplicationData.SpecialOfferLastShown < GlobalData.ApplicationData.AppOpenCount)
            {
                var rewards = Singleton<OfferManager>.Instance.GetActualOffer();

                if (rewards != null)
                {
                    Singleton<WindowManager>.Instance.OpenWindow(WindowID.SpecialOfferWindow, null, rewards);
                }
            }
        }

        public override void ActivateScreen()
        {
            base.ActivateScreen();
            if (StarChest != null && StarChest.PlayAnimation)
            {
                StarChest.StarsAnim();
            }
        }


        private void OnEnable()
        {
            // Subscriptions are paired with OnDisable. OnDisable checks the campaigns manager
            // instance for null before removing, while this method assumes it exists.
            SoccerCampaignsManager.Instance.SignalOnMatchSelected.AddListener(OnMatchClicked);
            ConsumedTimersChecker.OnFreeChestTimerExpired.AddListener(ChestAvailable);
        }

        private void OnDisable()
        {
            if (SoccerCampaignsManager.Instance != null)
            {
                SoccerCampaignsManager.Instance.SignalOnMatchSelected.RemoveListener(OnMatchClicked);
            }

            ConsumedTimersChecker.OnFreeChestTimerExpired.RemoveListener(ChestAvailable);
        }
        private void ChestAvailable()
        {
            // Read by OnFocus, which opens Tutorial11 at the next focus if it has not been played.
            GlobalData.HintsData.Tutorial11ShouldPlay = true;
        }

        // on click
        private void OnMatchClicked(string campaignID, string matchID)
        {
            // Opens the pre-level window with the settings of the clicked campaign and match.
            WindowMgr.OpenWindow(WindowID.PreLevelWindow, null, SoccerCampaignsManager.Instance.GetCampaignLevelSettings(campaignID, matchID));
        }

        private void OnSelectPlayerTutorialCallback(WindowDetail wd, object context)
        {
            string campaignID, matchID;
            // Uses the manager's current match, not a clicked one, because the tutorial points the
            // player at that match.
            SoccerCampaignsManager.Instance.GetCurrentMatch(out campaignID, out matchID);
            WindowMgr.OpenWindow(WindowID.PreLevelWindow, null, SoccerCampaignsManager.Instance.GetCampaignLevelSettings(campaignID, matchID));
        }

        private void TutorialOpenAlbumCallback(WindowDetail wd, object context)
        {
            ScreenMgr.ChangeScreen(ScreenIDs.ALBUM_SCREEN);
        }
        
        private void TutorialOpenStadiumCallback(WindowDetail wd, object context)
        {
            ScreenMgr.ChangeScreen(ScreenIDs.STADIUM_SCREEN);
        }

        private void TutorialOpenShopCallback(WindowDetail wd, object context)
        {
            string campaignID, matchID;
            SoccerCampaignsManager.Instance.GetCurrentMatch(out campaignID, out matchID);
            // Opens the shop on its Chests tab and marks Tutorial11 played, so OnFocus will not
            // offer it again.
            WindowExt.ShowShop(NewShopWindowController.Tab.Chests);
            GlobalData.HintsData.Tutorial11Played = true;
        }
    }
}
