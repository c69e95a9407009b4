using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Timers;
using Assets.Scripts.Mobile;
using Assets.Scripts.Timers;
using Assets.Scripts.Utils.Analytics;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The game's services in the main boot objects: the wallet (SoccerCurrency), the ads manager
    /// on Vungle, MobileManager, GAWrapper and SoundModel; the timers (QUAROVIOTimerManager with the
    /// stadium and lucky wheel timers) go in the managers scene.
    /// </summary>
    public static class CoreBoot
    {
        public const string StadiumDailyRewardTimerID = "stadiumDailyReward";
        public const string LuckyWheelTimerID = "luckyWheel";

        [Boot]
        public static void AddToBoot(GameObject bootRoot)
        {
            AddCurrency(bootRoot);
            AddAds(bootRoot);
            AddMobile(bootRoot);
            AddAnalytics(bootRoot);
            AddSound(bootRoot);
        }

        #region Services

        private static void AddCurrency(GameObject bootRoot)
        {
            GameObject go = Ui.Inactive("SoccerCurrency", bootRoot);
            var currency = go.AddComponent<SoccerCurrency>();
            currency.Definitions = Resources.Load<CurrencyDefinitions>(Currency.DefinitionsResourcePath);

            // No currency art exists: each icon is a blank named after its currency.
            foreach (CurrencyDefinition definition in currency.Definitions.List)
            {
                definition.NormalSprite = Sprite.Placeholder("Currency" + definition.ID);
                definition.SmallSprite = Sprite.Placeholder("Currency" + definition.ID + "Small");
            }
            // The chests, looked up by their two IDs (host/Scenes/Chests.cs).
            currency.Chests = Scenes.Chests.LoadChests();

            go.SetActive(true);
        }

        /// <summary>
        /// In the managers scene (BootScenes.BuildManagers), before the daily rewards timer: a timer
        /// that wakes before the manager makes a plain TimerManager the singleton.
        /// </summary>
        public static void AddTimers(GameObject bootRoot)
        {
            GameObject go = Ui.Inactive("TimerManager", bootRoot);
            var manager = go.AddComponent<QUAROVIOTimerManager>();
            // Active first: the timers below reach it through TimerManager.Instance.
            go.SetActive(true);

            manager.StadiumDailyRewardTimer = AddTimer<StadiumDailyRewardTimer>(go, StadiumDailyRewardTimerID);
            manager.LuckyWheelTimer = AddTimer<LuckyWheelTimer>(go, LuckyWheelTimerID);
        }

        private static void AddAds(GameObject bootRoot)
        {
            GameObject go = Ui.Inactive("AdsManager", bootRoot);
            // Set before the first OnEnable, which subscribes to the SDK only when enabled.
            go.AddComponent<VungleAdsManager>().Enabled = true;
            go.AddComponent<VungleAdverts>();
            // Starts Chartboost and answers its callbacks; interstitials come from it.
            go.AddComponent<ChartboostController>();
            go.SetActive(true);
        }

        private static void AddMobile(GameObject bootRoot)
        {
            GameObject go = Ui.Inactive("MobileManager", bootRoot);
            go.AddComponent<MobileManager>().NotificationsManager = ServicesScenes.AddNotificationsManager(go);
            go.SetActive(true);
        }

        private static void AddAnalytics(GameObject bootRoot)
        {
            GameObject go = Ui.Inactive("GAWrapper", bootRoot);
            go.AddComponent<GAWrapper>().GoogleAnalytics = go.AddComponent<GoogleAnalyticsV3>();
            go.SetActive(true);
        }

        /// <summary>
        /// Every clip is a blank named after its field; none is loaded later from Resources.
        /// </summary>
        private static void AddSound(GameObject bootRoot)
        {
            GameObject go = Ui.Inactive("SoundModel", bootRoot);
            var sound = go.AddComponent<SoundModel>();
            sound._IgnoreListOnBuild = new List<AudioClip>();
            foreach (FieldInfo field in typeof(SoundModel).GetFields())
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(sound, AudioClip.Placeholder(field.Name));
                }
            }
            go.SetActive(true);
        }

        #endregion Services

        #region Helpers

        private static T AddTimer<T>(GameObject parent, string timerID) where T : TimerController
        {
            GameObject go = Ui.Inactive(typeof(T).Name, parent);
            var timer = go.AddComponent<T>();
            SetTimerID(timer, timerID);
            go.SetActive(true);
            return timer;
        }

        /// <summary>
        /// The timer's serialized ID, set as a scene holds it: the TimerID setter reads the state at
        /// once through TimerManager.Instance, which would auto-create a plain TimerManager while the
        /// scene's own one is not awake yet.
        /// </summary>
        public static void SetTimerID(TimerController timer, string timerID)
        {
            typeof(TimerController).GetField("_timerID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(timer, timerID);
        }

        #endregion Helpers
    }
}
