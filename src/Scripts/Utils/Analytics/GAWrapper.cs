/*
 * Singleton that turns game events into Google Analytics V3 event and screen hits. Each Log method
 * builds an EventHitBuilder from one of the public category strings, plus an action and an
 * optional label assembled from its arguments, and sends it through the GoogleAnalytics reference.
 * Init must run after WindowManager.Instance exists; it routes window openings and screen changes
 * into LogScreen, which renames the level screen to a tutorial name in two cases. The nested enums
 * supply action and label text through their member names.
 */
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core;
using UnityEngine;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Data;

namespace Assets.Scripts.Utils.Analytics
{
    public class GAWrapper : Singleton<GAWrapper>
    {
        /// <summary>
        /// The bundle version is only written when the GoogleAnalytics reference is assigned. The
        /// Log methods below use it without a check, so it must be set before any of them runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (GoogleAnalytics != null)
                GoogleAnalytics.bundleVersion = Version.GetString(3, string.Empty, "003");
        }

        /// <summary>
        /// Subscribes to window events and screen changes; nothing in this class removes these
        /// listeners.
        /// </summary>
        public void Init()
        {
            // Window events reach LogScreen through OnWindowChangeEvent, which keeps only
            // openings; screen changes call LogScreen directly.
            WindowManager.Instance.OnWindowEventSignal.AddListener(OnWindowChangeEvent);
            ScreenMgr.OnScreenChangedSignal.AddListener(LogScreen);
        }

        public GoogleAnalyticsV3 GoogleAnalytics;

        /// <summary>
        /// Event category names. As public serialized fields, any values set in the Inspector
        /// replace these initializers and change the categories that are reported.
        /// </summary>
        public string Tutorial1String = "tutorial1";
        public string Tutorial2String = "tutorial2";
        public string BuildingString = "building";
        public string BriefcaseOpenedString = "briefcase_opened";
        public string ChestOpenedString = "chest_opened";
        public string BriefcasePurchasedString = "briefcase_purchased";
        public string BriefcaseRewardString = "briefcase_reward";
        public string BriefcaseSpeedUpString = "briefcase_speedUp";
        public string ChestSpeedUpString = "chest_speedUp";
        public string PlayerUpgradeString = "player_upgrade";
        public string PlayerCardUpgradeString = "player_card_upgrade";
        public string PlayerSpeedUpUpgradeString = "player_upgrade_speedUp";
        public string MatchStartString = "match_start";
        public string MatchEndString = "match_end";
        public string MatchUniqueString = "match_unique";
        public string ShieldRefillString = "shield_refill";
        public string BoostClickedString = "boost_clicked";
        public string SabotageClickedString = "sabotage_clicked";
        public string RateAppClickedString = "rateBox";
        public string SingleOfferClickedString = "singleOffer";
        public string SpecialOfferShowedString = "specialOffer_show";
        public string SpecialOfferBoughtString = "purchase_specialOffer";
        public string ShopShowString = "shopShow";
        public string AdWatchedString = "videoAd";
        public string GemsPurchaseString = "purchase_gemsForRealMoney";
        public string CoinsPurchaseString = "purchase_coinsForGems";
        public string ShieldsPurchaseString = "purchase_shieldsForGems";
        public string PlayerDataString = "PlayerData";
        public string LabCardCreatedClickedString = "lab_card_create_clicked";
        public string NotificationCallback = "notification_callback";
        public string DailyRewardClaim = "daily_reward_claim";
        public string FreeCoinsString = "free_coins_claim";
        public string LegendaryCardUnlockString = "legendary_card_unlock";
        public string CancelGoalString = "cancel_goal_in_overtime";
        public string MatchEndControlsString = "match_end_controls";
        public string PiggyBreakString = "piggy_bank_break";
        public string LinkClick = "link_click";

        /// <summary>
        /// Tutorial hits use the caller's tutorial name as the category, with "start", "stepN" or
        /// "end" as the action.
        /// </summary>
        public void LogTutorialStart(string tutorialName)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(tutorialName)
                                     .SetEventAction("start"));
        }

        /// <summary>
        /// The action is "step" followed by the number, so step 3 gives "step3".
        /// </summary>
        public void LogTutorialStep(string tutorialName, int step)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(tutorialName)
                                     .SetEventAction("step" + step));
        }

        public void LogTutorialEnd(string tutorialName)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(tutorialName)
                                     .SetEventAction("end"));
        }

        /// <summary>
        /// The level is zero-padded to four digits and followed by the stars, so level 7 with 2
        /// stars gives "match_0007_2"; levels of 10000 and above print in full.
        /// </summary>
        public void LogMatchStart(int level, string character, int starsPlayed)
        {
                GoogleAnalytics.LogEvent(new EventHitBuilder()
                                         .SetEventCategory(MatchStartString)
                                         .SetEventAction("match_" + level.ToString("0000") + "_" + starsPlayed)
                                         .SetEventLabel(character));
        }

        /// <summary>
        /// Uses the same action format as LogMatchStart, for example "match_0007_2", with the
        /// MatchManager.Result member name as the label.
        /// </summary>
        public void LogMatchEnd(int level, int starsPlayed, MatchManager.Result matchResult)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(MatchEndString)
                                     .SetEventAction("match_" + level.ToString("0000") + "_" + starsPlayed)
                                     .SetEventLabel(matchResult.ToString()));
        }

        /// <summary>
        /// The action leaves out the stars, so level 7 gives "match_0007".
        /// </summary>
        public void LogMatchUnique(int level, string character)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                      .SetEventCategory(MatchUniqueString)
                      .SetEventAction("match_" + level.ToString("0000"))
                      .SetEventLabel(character));
        }

        public void LogBriefcaseOpened(string briefcaseName)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(BriefcaseOpenedString)
                                     .SetEventAction(briefcaseName));
        }

        public void LogChestOpened(string chestName, string chestType)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(ChestOpenedString)
                                     .SetEventAction(chestName)
                                     .SetEventLabel(chestType));
        }

        /// <summary>
        /// The label is the price followed by the upper-cased first letter of currencyName, so 50
        /// and "gems" give "50G". An empty currencyName throws IndexOutOfRangeException and null
        /// throws NullReferenceException.
        /// </summary>
        public void LogBriefcasePurchased(string briefcaseName, string currencyName, int price)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(BriefcasePurchasedString)
                                     .SetEventAction(briefcaseName)
                                     .SetEventLabel(price + char.ToUpper(currencyName[0]).ToString()));
        }

        /// <summary>
        /// The label uses the first letter of the SkipPayment name, so Diamonds gives "D" and
        /// VideoAd gives "V"; with the default price of 1, an ad skip reports "1V".
        /// </summary>
        public void LogBriefcaseSpeedUp(string briefcaseName, SkipPayment paymentType, int price = 1)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(BriefcaseSpeedUpString)
                                     .SetEventAction(briefcaseName)
                                     .SetEventLabel(price + char.ToUpper(paymentType.ToString()[0]).ToString()));
        }

        public void LogChestSpeedUp(string chestName, SkipPayment paymentType, int price = 1)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(ChestSpeedUpString)
                                     .SetEventAction(chestName)
                                     .SetEventLabel(price + char.ToUpper(paymentType.ToString()[0]).ToString()));
        }

        public void LogBriefcaseReward(string briefcaseName, string obtainedItem)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(BriefcaseRewardString)
                                     .SetEventAction(briefcaseName)
                                     .SetEventLabel(obtainedItem));
        }

        /// <summary>
        /// The new level is zero-padded to four digits in the label, so 12 gives "0012".
        /// </summary>
        public void LogPlayerUpgrade(string character, int newLevel)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(PlayerUpgradeString)
                                     .SetEventAction(character)
                                     .SetEventLabel(newLevel.ToString("0000")));
        }

        /// <summary>
        /// Uses the same label format as LogPlayerUpgrade, under the card-upgrade category.
        /// </summary>
        public void LogPlayerCardUpgrade(string character, int newLevel)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(PlayerCardUpgradeString)
                                     .SetEventAction(character)
                                     .SetEventLabel(newLevel.ToString("0000")));
        }

        /// <summary>
        /// Uses the same label scheme as LogBriefcaseSpeedUp, so price 20 paid with Diamonds gives
        /// "20D".
        /// </summary>
        public void LogPlayerSpeedUpUpgrade(string character, SkipPayment paymentType, int price = 1)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(PlayerSpeedUpUpgradeString)
                                     .SetEventAction(character)
                                     .SetEventLabel(price + char.ToUpper(paymentType.ToString()[0]).ToString()));
        }

        /// <summary>
        /// The action is "level" plus the four-digit level, so 12 gives "level0012"; the label
        /// follows the price-and-initial scheme of LogBriefcasePurchased.
        /// </summary>
        public void LogShieldRefill(int level, string currencyName, int price)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(ShieldRefillString)
                                     .SetEventAction("level" + level.ToString("0000"))
                                     .SetEventLabel(price + char.ToUpper(currencyName[0]).ToString()));
        }

        /// <summary>
        /// Uses the same action and label scheme as LogShieldRefill, under the boost category.
        /// </summary>
        public void LogBoostClicked(int level, string currencyName, int price)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(BoostClickedString)
                                     .SetEventAction("level" + level.ToString("0000"))
                                     .SetEventLabel(price + char.ToUpper(currencyName[0]).ToString()));
        }

        public void LogSabotageClicked(int level, string currencyName, int price)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(SabotageClickedString)
                                     .SetEventAction("level" + level.ToString("0000"))
                                     .SetEventLabel(price + char.ToUpper(currencyName[0]).ToString()));
        }

        /// <summary>
        /// The action is the caller's text. The label follows the price-and-initial scheme, so even
        /// a zero price needs a non-empty currencyName.
        /// </summary>
        public void LogRateAppWindow(string action, string currencyName, int price)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(RateAppClickedString)
                                     .SetEventAction(action)
                                     .SetEventLabel(price + char.ToUpper(currencyName[0]).ToString()));
        }

        /// <summary>
        /// The item is the action, and the label follows the price-and-initial scheme, so 5 and
        /// "coins" give "5C".
        /// </summary>
        public void LogSingleOfferClicked(string item, string currencyName, int price)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(SingleOfferClickedString)
                                     .SetEventAction(item)
                                     .SetEventLabel(price + char.ToUpper(currencyName[0]).ToString()));
        }

        /// <summary>
        /// A null screenInvokedFrom is reported as the literal "NULL".
        /// </summary>
        public void LogShopScreenShow(string tabOpened, string screenInvokedFrom)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(ShopShowString)
                                     .SetEventAction(tabOpened)
                                     .SetEventLabel(screenInvokedFrom == null ? "NULL" : screenInvokedFrom));
        }

        /// <summary>
        /// The ActionContext member name is the action, so renaming a member changes the reported
        /// text.
        /// </summary>
        public void LogVideoAdWatched(ActionContext actionContext)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(AdWatchedString)
                                     .SetEventAction(actionContext.ToString()));
        }

        /// <summary>
        /// This overload adds a free-form label to the ad-watch hit; the one-argument version sends
        /// no label.
        /// </summary>
        public void LogVideoAdWatched(ActionContext actionContext, string label)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(AdWatchedString)
                                     .SetEventAction(actionContext.ToString())
                                     .SetEventLabel(label));
        }

        /// <summary>
        /// Every real-money purchase goes under the GemsPurchaseString category, with the product
        /// ID as the action.
        /// </summary>
        public void LogRealMoneyPurchase(string productID)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(GemsPurchaseString)
                                     .SetEventAction(productID));
        }

        /// <summary>
        /// The category comes from the caller. The action keeps the first letter's case, unlike the
        /// price labels, so 100 and "coins" give "100c"; an empty currency name throws.
        /// </summary>
        public void LogVirtualMoneyPurchase(string categoryName, string boughtCurrencyName, int amount)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(categoryName)
                                     .SetEventAction(amount + boughtCurrencyName[0].ToString()));
        }

        /// <summary>
        /// The level is not padded here, so 7 gives "7", unlike the four-digit levels elsewhere.
        /// </summary>
        public void LogBuildingUpgrade(string buildingName, int level)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(BuildingString)
                                     .SetEventAction(buildingName)
                                     .SetEventLabel(level.ToString()));
        }

        /// <summary>
        /// Both strings pass through unchanged, with the campaign as the action and the data as the
        /// label.
        /// </summary>
        public void LogPlayerData(string completedCampaign, string data)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(PlayerDataString)
                                     .SetEventAction(completedCampaign)
                                     .SetEventLabel(data));
        }

        public void LogSpecialOfferShow(string offerID)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(SpecialOfferShowedString)
                                     .SetEventAction(offerID));
        }

        public void LogSpecialOfferBought(string specialOfferName)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(SpecialOfferBoughtString)
                                     .SetEventAction(specialOfferName));
        }

        /// <summary>
        /// The price and currency initial go in the action, not the label, so 30 and "gems" give
        /// "30G".
        /// </summary>
        public void LogLabCardCreationClicked(string currencyName, int price)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(LabCardCreatedClickedString)
                                     .SetEventAction(price + char.ToUpper(currencyName[0]).ToString()));
        }

        public void LogNotificationCallback(string notificationID)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(NotificationCallback)
                                     .SetEventAction(notificationID));
        }

        /// <summary>
        /// The amount becomes the action as plain digits, so 250 gives "250".
        /// </summary>
        public void LogFreeCoins(int amount)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(FreeCoinsString)
                                     .SetEventAction(amount.ToString()));
        }

        /// <summary>
        /// The action joins the amount and currency ID with no separator, so 50 and "coins" give
        /// "50coins".
        /// </summary>
        public void LogDailyRewardClaim(string currecnyID, int amount, bool doubleAmount)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(DailyRewardClaim)
                                     .SetEventAction(amount + currecnyID)
                                     .SetEventLabel(doubleAmount ? "doubled" : "single"));
        }

        public void LogLinkClick(string linkOrID, bool rewarded)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(LinkClick)
                                     .SetEventAction(linkOrID)
                                     .SetEventLabel(rewarded ? "rewarded" : "noReward"));
        }

        /// <summary>
        /// Only the level screen is renamed. It becomes "Tutorial1" when no matches have been
        /// played and tutorial 1 has not, and "Tutorial2" when exactly 20 matches have been played
        /// and tutorial 2 has not; at 21 matches the plain screen name is sent.
        /// </summary>
        public void LogScreen(string sceneName)
        {
            if (sceneName == ScreenIDs.LEVEL_SCREEN)
            {
                if (GlobalData.StatsData.MatchesPlayed == 0 && !GlobalData.CampaignGlobalData.Tutorial1Played)
                    sceneName = "Tutorial1";
                else if (GlobalData.StatsData.MatchesPlayed == 20 && !GlobalData.CampaignGlobalData.Tutorial2Played)
                    sceneName = "Tutorial2";
            }
            // Sends a screen hit rather than an event.
            GoogleAnalytics.LogScreen(sceneName);
        }

        public void LogLegendaryCardUnlock(string legendaryCardName)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(LegendaryCardUnlockString)
                                     .SetEventAction(legendaryCardName));
        }

        /// <summary>
        /// Both the context and the amount paid arrive as strings and are sent unchanged.
        /// </summary>
        public void LogCancelGoal(string context, string moneyPaid)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(CancelGoalString)
                                     .SetEventAction(context)
                                     .SetEventLabel(moneyPaid));
        }

        public void LogMatchEndControls(int level, string controlType)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(MatchEndControlsString)
                                     .SetEventAction(controlType));
        }

        /// <summary>
        /// The label is the amount with a "C" suffix, so 300 gives "300C"; the action is the break
        /// type name, "Free" or "InApp".
        /// </summary>
        public void LogPiggyBankBreak(int amount, PiggyBankBreakType breakType)
        {
            GoogleAnalytics.LogEvent(new EventHitBuilder()
                                     .SetEventCategory(PiggyBreakString)
                                     .SetEventAction(breakType.ToString())
                                     .SetEventLabel(amount + "C"));
        }

        /// <summary>
        /// Only Open events are logged, as a screen hit named by the window ID's string form; all
        /// other event types are dropped.
        /// </summary>
        private void OnWindowChangeEvent(WindowEventType eventType, WindowDetail windowDetail)
        {
            if (eventType == WindowEventType.Open)
            {
                LogScreen(windowDetail.WindowId.ToString());
            }
        }

        /// <summary>
        /// Only the first letter of each name reaches the hits, so two members sharing an initial
        /// would report the same label.
        /// </summary>
        public enum SkipPayment
        {
            Diamonds,
            VideoAd
        }

        /// <summary>
        /// Member names are sent as they are, as ad-watch actions.
        /// </summary>
        public enum ActionContext
        {
            Undefined,
            SingleOffer,
            UpgradeSpeedUp,
            BuildingSpeedUp,
            Sabotage,
            DoubleDailyIncome,
            DoubleDailyReward,
            AfterLevelReward,
            BCBasicSpeedUp,
            BCRareSpeedUp,
            BCLegendarySpeedUp,
            BCBasicGift,
            BCRareGift,
            BCLegendaryGift,
            Lab_NextTry,
            FreeOfferDouble,
            MysteryBoxAd,
            ChestWoodenSpeedUp,
            ChestSilverSpeedUp,
            ChestGoldSpeedUp,
            ChestDiamondSpeedUp,
            ChestWoodenGift,
            ChestSilverGift,
            ChestGoldGift,
            ChestDiamondGift
        }

        /// <summary>
        /// Member names are sent as the piggy bank break action.
        /// </summary>
        public enum PiggyBankBreakType
        {
            Free,
            InApp
        }
    }
}
