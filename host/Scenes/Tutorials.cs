using System;
using System.IO;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Objects;
using Assets.Scripts.Windows.Tutorial;
using I2.Loc;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The tutorials: the TutorialMainWindow prefab and the task data for the screens' tutorial fields
    /// (Resources/Tutorials/&lt;Screen&gt;/&lt;Tn&gt;.json, the script named in the file). Which field takes which task:
    ///   CampaignScreenController: Tutorial1..5 = Campaign/T1..T5, Tutorial3_1 = Campaign/T3_1, Tutorial11 = Campaign/T11;
    ///   BeforeLevelController (PreLevelWindow): Tutorial1 = PreLevel/T1, Tutorial2 = PreLevel/T2, Tutorial3 = PreLevel/T3_1;
    ///   AlbumScreenController: Tutorial1 = Album/T3, Tutorial2 = Album/T4; UpgradeCardController: Tutorial1 = Upgrade/T4;
    ///   the stadium screen's TutorialStadiumController: Tutorial6 = Stadium/T6, Tutorial8 = Stadium/T8, Tutorial10 = Stadium/T10;
    ///   the building window's TutorialStadiumController: Tutorial7 = Building/T7, Tutorial9 = Building/T9;
    ///   the shop's TutorialShopWindowController: Tutorial12 = Shop/T12, Tutorial13 = Shop/T13;
    ///   PiggyBankWindowController.Tutorial14 = PiggyBank/T14.
    /// </summary>
    public static class TutorialsBoot
    {
        public const string TasksPath = "Tutorials/";

        /// <summary>The script a task file names ("Script"), else the plain TutorialTask.</summary>
        [Serializable]
        private class TaskScript
        {
            public string Script;
        }

        /// <summary>The task of that path under Resources/Tutorials (e.g. "Album/T3"), as the class its file names.</summary>
        public static TutorialTask Task(string path)
        {
            string file = Path.Combine(Resources.ResourcesRoot, TasksPath + path + ".json");
            string script = JsonUtility.FromJson<TaskScript>(File.ReadAllText(file)).Script;
            Type type = string.IsNullOrEmpty(script)
                ? typeof(TutorialTask)
                : typeof(TutorialTask).Assembly.GetType(typeof(TutorialTask).Namespace + "." + script, true);
            return (TutorialTask)Resources.Load(TasksPath + path, type);
        }

        /// <summary>
        /// The hole (a button: tapping it moves the task to its next step), the arrow and the guide with
        /// its text. A task hooks the hole's button each time it opens, so each opening gets a fresh copy.
        /// </summary>
        [WindowPrefab(WindowID.TutorialMainWindow, Preload = WindowPreloadSetting.LoadAndDestroy)]
        public static GameObject BuildTutorialMain()
        {
            var window = Ui.Window<TutorialMainWindow>("TutorialMainWindow");
            GameObject root = window.gameObject;
            window.TutorialHole = Ui.Button(root, "TutorialHole").gameObject;
            window.TutorialArrow = Ui.Add<TutorialArrowController>("TutorialArrow", root);
            window.TutorialGuide = Ui.Obj("TutorialGuide", root, typeof(RectTransform));
            window.GuideText = Ui.Text(window.TutorialGuide, "Text").gameObject.AddComponent<Localize>();
            return root;
        }
    }
}
