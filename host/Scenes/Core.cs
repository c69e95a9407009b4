using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Mobile;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The game's services in the main boot objects: the wallet (SoccerCurrency), the ads manager
    /// on Vungle, MobileManager, GAWrapper and SoundModel; the timers (QUAROVIOTimerManager with the
    /// stadium and lucky wheel timers) go in the managers scene. A class that is not in the build yet is looked up
    /// by name and left out (its fallback, where there is one, goes in instead).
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
            GameObject go = Inactive("SoccerCurrency", bootRoot);
            Currency currency = (Currency)go.AddComponent(GameType("Assets.Scripts.Data.SoccerCurrency") ?? typeof(Currency));
            currency.Definitions = Resources.Load<CurrencyDefinitions>(Currency.DefinitionsResourcePath);

            // No currency art exists: each icon is a blank named after its currency.
            foreach (CurrencyDefinition definition in currency.Definitions.List)
            {
                definition.NormalSprite = Sprite.Placeholder("Currency" + definition.ID);
                definition.SmallSprite = Sprite.Placeholder("Currency" + definition.ID + "Small");
            }

            go.SetActive(true);
        }

        /// <summary>
        /// In the managers scene (BootScenes.BuildManagers), before the daily rewards timer: a timer
        /// that wakes before the manager makes a plain TimerManager the singleton.
        /// </summary>
        public static void AddTimers(GameObject bootRoot)
        {
            GameObject go = Inactive("TimerManager", bootRoot);
            Type managerType = GameType("Assets.Scripts.Timers.QUAROVIOTimerManager");
            Component manager = go.AddComponent(managerType ?? typeof(TimerManager));
            // Active first: the timers below reach it through TimerManager.Instance.
            go.SetActive(true);

            if (managerType != null)
            {
                SetField(manager, "StadiumDailyRewardTimer", AddTimer(go, "StadiumDailyRewardTimer", "Assets.Scripts.Timers.StadiumDailyRewardTimer", StadiumDailyRewardTimerID));
                SetField(manager, "LuckyWheelTimer", AddTimer(go, "LuckyWheelTimer", "Assets.Scripts.Data.Timers.LuckyWheelTimer", LuckyWheelTimerID));
            }
        }

        private static void AddAds(GameObject bootRoot)
        {
            GameObject go = Inactive("AdsManager", bootRoot);
            // Set before the first OnEnable, which subscribes to the SDK only when enabled.
            go.AddComponent<VungleAdsManager>().Enabled = true;
            go.AddComponent<VungleAdverts>();
            go.SetActive(true);
        }

        private static void AddMobile(GameObject bootRoot)
        {
            Type mobileType = GameType("Assets.Scripts.Mobile.MobileManager");
            if (mobileType == null)
            {
                return;
            }

            GameObject go = Inactive("MobileManager", bootRoot);
            Component mobile = go.AddComponent(mobileType);
            Type notificationsType = GameType("Assets.Scripts.Mobile.NotificationsManager");
            if (notificationsType != null)
            {
                SetField(mobile, "NotificationsManager", ServicesScenes.AddNotificationsManager(go));
            }
            go.SetActive(true);
        }

        private static void AddAnalytics(GameObject bootRoot)
        {
            Type wrapperType = GameType("Assets.Scripts.Utils.Analytics.GAWrapper");
            if (wrapperType == null)
            {
                return;
            }

            GameObject go = Inactive("GAWrapper", bootRoot);
            Component wrapper = go.AddComponent(wrapperType);
            SetField(wrapper, "GoogleAnalytics", go.AddComponent<GoogleAnalyticsV3>());
            go.SetActive(true);
        }

        /// <summary>
        /// Every clip is a blank named after its field; none is loaded later from Resources.
        /// </summary>
        private static void AddSound(GameObject bootRoot)
        {
            Type soundType = GameType("Assets.Scripts.Data.SoundModel");
            if (soundType == null)
            {
                return;
            }

            GameObject go = Inactive("SoundModel", bootRoot);
            Component sound = go.AddComponent(soundType);
            SetField(sound, "_IgnoreListOnBuild", new List<AudioClip>());
            foreach (FieldInfo field in soundType.GetFields())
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

        private static TimerController AddTimer(GameObject parent, string name, string typeName, string timerID)
        {
            Type timerType = GameType(typeName);
            if (timerType == null)
            {
                return null;
            }

            GameObject go = Inactive(name, parent);
            TimerController timer = (TimerController)go.AddComponent(timerType);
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

        /// <summary>
        /// Built inactive, so Awake and OnEnable see the fields set up as a scene would have them.
        /// </summary>
        private static GameObject Inactive(string name, GameObject parent)
        {
            GameObject go = Ui.Obj(name, parent);
            go.SetActive(false);
            return go;
        }

        private static Type GameType(string fullName)
        {
            return typeof(Currency).Assembly.GetType(fullName);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        #endregion Helpers
    }
}
