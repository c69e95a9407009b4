using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Screen.ScreenTransition;
using Assets.Scripts.Core.View.Screen.ScreenTransition.transitions;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Mobile;
using Assets.Scripts.Screens;
using Assets.Scripts.Windows.Extensions;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The boot scenes: "Boot" holds the GameLoader, which loads "Managers" (the screen and window
    /// managers and their registration) and then "Main" (GameInitialization and the game's singletons,
    /// which each area adds with a [Boot] method).
    /// </summary>
    public static class BootScenes
    {
        public const string WindowsPath = "Windows/";
        public const string ManagersScene = "Managers";
        public const string MainScene = "Main";

        internal static List<WindowPrefabLink> WindowLinks = new List<WindowPrefabLink>();

        [Scene(HostSetup.BootScene)]
        public static void BuildBoot()
        {
            var loader = Ui.Obj("GameLoader").AddComponent<GameLoader>();
            loader.UnloadSelf = true;
            loader.SceneLoadList = new List<SceneSetup>
            {
                new SceneSetup { SceneName = ManagersScene, SetActiveOnLoad = false },
                new SceneSetup { SceneName = MainScene, SetActiveOnLoad = true },
            };
        }

        [Scene(ManagersScene)]
        public static void BuildManagers()
        {
            GameObject root = Ui.Obj("Managers");

            var transitions = Ui.Obj("TransitionManager").AddComponent<TransitionManager>();
            var slide = Ui.Obj("SlideTransition", transitions.gameObject).AddComponent<SlideTransition>();
            slide.AnimationCurveY = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            transitions.Slider = slide;

            var windows = Ui.Obj("WindowManager").AddComponent<WindowManager>();
            windows.WindowPrefabLinks = new List<WindowPrefabLink>(WindowLinks);
            // A serialized field of the scene's WindowManager: the engine fills it with a blank one, which the first window takes focus from.
            windows.FocusWindowDetail = JsonUtility.FromJson<WindowDetail>("{}");
            // The windows' layer lives here: WindowManager.Start would make it in the boot scene, which unloads.
            windows.MainUI = (RectTransform)Ui.Obj("MainUI", (Transform)null, typeof(RectTransform)).transform;
            // The camera that the screen transitions capture, for every screen.
            Ui.Obj("Camera", (Transform)null, typeof(Camera));

            var screens = Ui.Obj("ScreenManager").AddComponent<ScreenManager>();
            screens.WindowManager = windows;
            screens.TransitionManager = transitions;

            var extensions = Ui.Obj("WindowExtensions").AddComponent<WindowExtensions>();

            CoreBoot.AddTimers(root);
            GameObject dailyRewardsObject = Ui.Obj("DailyRewardsManager");
            var dailyRewards = dailyRewardsObject.AddComponent<DailyRewardsManager>();
            dailyRewards.DailyTimer = Ui.Obj("DailyTimer", dailyRewardsObject).AddComponent<TimerController>();
            CoreBoot.SetTimerID(dailyRewards.DailyTimer, "dailyReward");
            DailyRewardsScenes.LoadCalendar(dailyRewards);

            var register = root.AddComponent<RegisterScreenAndWindowManagers>();
            register.ScreenManager = screens;
            register.WindowManager = windows;
            register.WindowExtensions = extensions;
            register.DailyRewardsManager = dailyRewards;
        }

        [Scene(MainScene)]
        public static void BuildMain()
        {
            GameObject root = Ui.Obj("Game");
            foreach (var method in HostSetup.BootMethods())
            {
                method.Invoke(null, new object[] { root });
            }
            Scenes.Match.SetUpGameInitialization(root.AddComponent<GameInitialization>());
        }
    }
}
