/*
 * Builds the boot objects for achievements and notifications, and the settings, language,
 * controls, credits and rate-app windows. AddServices keeps the achievements object inactive while
 * it loads each achievement and its "Req" requirement asset, gives each achievement its
 * requirement, and then activates the object. The window builders make a controller through
 * Ui.Window, add named children, and assign them to the controller's fields. The notifications
 * manager and the rate-app window have their fields overwritten from JSON files under
 * Resources.ResourcesRoot before code sets any object references. SoundToggleCalls connects the
 * sound and music toggles to SoundModel at runtime on every instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.Unlockables.Achievements;
using Assets.Scripts.Core.Unlockables.Requirements;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Data.Achievements;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Mobile;
using Assets.Scripts.Windows;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The services around the game: the achievements manager and the notification definitions in
    /// the boot objects (data from Resources/Achievements and Resources/Notifications), and the
    /// settings, language, controls, credits and rate-app windows.
    /// </summary>
    public static class ServicesScenes
    {
        /// <summary>
        /// NotificationsData and RateAppData are read as "PATH.json" under the resources root,
        /// while DailyRewardClickReward is loaded as an asset.
        /// </summary>
        public const string NotificationsData = "Notifications/NotificationsManager";
        public const string DailyRewardClickReward = "Notifications/DailyRewardClick";
        public const string RateAppData = "Windows/RateAppWindow";

        /// <summary>The control schemes the controls window offers (the Level screen's presets carry the same IDs).</summary>
        public static readonly string[] ControlSchemes = { "ctrl_1", "ctrl_2" };

        /// <summary>The achievements (Resources/Achievements/ID) and the type of the requirement in ID + "Req".</summary>
        private static readonly KeyValuePair<string, Type>[] Achievements =
        {
            new KeyValuePair<string, Type>("FirstWin", typeof(MatchesWonReq)),
            new KeyValuePair<string, Type>("Goals10", typeof(GoalsScoredReq)),
        };

        // ------------------------------------------------------------------ boot

        [Boot]
        public static void AddServices(GameObject bootRoot)
        {
            GameObject go = Ui.Obj("AchievementsManager", bootRoot);
            // Unity does not wake components on an inactive object, so the manager's Awake and
            // OnEnable wait until GameAchievements is assigned and SetActive(true) runs.
            go.SetActive(false);
            var manager = go.AddComponent<PSZAchievementsManager>();
            var achievements = new List<AchievementBase>();
            foreach (KeyValuePair<string, Type> entry in Achievements)
            {
                // The table pairs an asset name with a requirement type: "FirstWin" loads
                // Achievements/FirstWin, then Achievements/FirstWinReq as a MatchesWonReq.
                var achievement = Resources.Load<BasicAchievement>("Achievements/" + entry.Key);
                var requirement = (ARequirement)Resources.Load("Achievements/" + entry.Key + "Req", entry.Value);
                // The field is replaced with a one-element array, so each achievement ends up with
                // exactly its one loaded requirement.
                Ui.SetField(achievement, "_requirements", new[] { requirement });
                achievements.Add(achievement);
            }
            // The array keeps the order of the Achievements table.
            manager.GameAchievements = achievements.ToArray();
            go.SetActive(true);
        }

        /// <summary>
        /// The NotificationsManager beside MobileManager, with its definitions set before it wakes
        /// (it reads the launch callback in Awake).
        /// </summary>
        public static NotificationsManager AddNotificationsManager(GameObject mobileObject)
        {
            var notifications = mobileObject.AddComponent<NotificationsManager>();
            // Only the fields present in the JSON are overwritten; the others keep the values the
            // component was created with.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, NotificationsData + ".json")), notifications);
            // The click reward is an asset reference that the JSON does not set, so it is loaded
            // and assigned after the overwrite, which then cannot clear it.
            notifications.DailyRewardNotification.ClickReward = Resources.Load<MultiReward>(DailyRewardClickReward);
            return notifications;
        }

        // ------------------------------------------------------------------ windows

        /// <summary>
        /// Sound and Music are toggles wired to SoundModel as the prefab's events were; the
        /// notification toggles keep their own state.
        /// </summary>
        [WindowPrefab(WindowID.GlobalSettingsWindow)]
        public static GameObject BuildSettings()
        {
            var window = Ui.Window<SettingsWindowController>("GlobalSettingsWindow");
            GameObject root = window.gameObject;
            Localized(root, "Title", "Settings/Title");
            window.SoundButton = Ui.Button(root, "Sound", "Sound");
            // The true passed here is only the starting value; SoundToggleCalls.OnEnable replaces
            // it with the saved setting each time the window shows.
            Ui.Toggle(root, "SoundToggle", true).gameObject.AddComponent<SoundToggleCalls>();
            // This is the same component with Music set, so its listener and displayed value use
            // the music setting instead of the sound setting.
            Ui.Toggle(root, "MusicToggle", true).gameObject.AddComponent<SoundToggleCalls>().Music = true;
            window.ControlsButton = Ui.Button(root, "Controls", "Controls");
            window.LanguageButton = Ui.Button(root, "Language", "Language");
            window.CreditsButton = Ui.Button(root, "Credits", "Credits");
            NotificationToggle<DailyRewardNotificationToggle>(root, "DailyRewardNotifications");
            NotificationToggle<StadiumNotificationToggle>(root, "StadiumNotifications");
            CloseButton(root);
            return root;
        }

        [WindowPrefab(WindowID.LanguageWindow)]
        public static GameObject BuildLanguage()
        {
            var window = Ui.Window<LanguageWindowController>("LanguageWindow");
            GameObject root = window.gameObject;
            Localized(root, "Title", "Settings/Language");
            var buttons = new List<GameObject>();
            // There is one button per language that the localization manager reports, named and
            // labelled with that language and in the same order.
            foreach (string language in LocalizationManager.GetAllLanguages())
            {
                Button button = Ui.Button(root, language, language);
                button.gameObject.AddComponent<SetLanguage>()._Language = language;
                buttons.Add(button.gameObject);
            }
            window.LanguageButtonGameObjects = buttons.ToArray();
            // Selection is a separate image and not a child of any button.
            window.Selection = Ui.Image(root, "Selection").rectTransform;
            CloseButton(root);
            return root;
        }

        [WindowPrefab(WindowID.ControlsWindow)]
        public static GameObject BuildControls()
        {
            var window = Ui.Window<ControlsWindowController>("ControlsWindow");
            GameObject root = window.gameObject;
            Localized(root, "Title", "Settings/Controls");
            var buttons = new List<GameObject>();
            foreach (string scheme in ControlSchemes)
            {
                // Buttons are named after the scheme IDs and get no label.
                buttons.Add(Ui.Button(root, scheme).gameObject);
            }
            window.ControlsButtonGameObjects = buttons.ToArray();
            // The array is cloned because readonly only fixes the reference: the window gets its
            // own copy, and ControlSchemes stays unchanged. Its index i pairs with
            // ControlsButtonGameObjects[i].
            window.ControlButtonsIds = (string[])ControlSchemes.Clone();
            window.Selection = Ui.Image(root, "Selection").rectTransform;
            CloseButton(root);
            return root;
        }

        [WindowPrefab(WindowID.CreditsWindow)]
        public static GameObject BuildCredits()
        {
            var window = Ui.Window<DefaultWindowController>("CreditsWindow");
            Ui.Text(window.gameObject, "Credits", "Credits");
            CloseButton(window.gameObject);
            return window.gameObject;
        }

        /// <summary>The reward comes from Resources/Windows/RateAppWindow.</summary>
        [WindowPrefab(WindowID.RateAppWindow)]
        public static GameObject BuildRateApp()
        {
            var window = Ui.Window<RateAppWindowController>("RateAppWindow");
            GameObject root = window.gameObject;
            // Overwriting from RateAppWindow.json must happen before the next line, which reads
            // Reward from the loaded data.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, RateAppData + ".json")), window);
            // The label is Reward.Value and Reward.ID joined by one space.
            Ui.Text(root, "Reward", window.Reward.Value + " " + window.Reward.ID);
            window.RateButton = Ui.Button(root, "Rate", "Rate");
            window.LaterButton = Ui.Button(root, "Later", "Later");
            // This close button gets no ClickClosesWindow; it is handed to the controller's
            // CloseButton field instead.
            window.CloseButton = Ui.Button(root, "Close");
            return root;
        }

        // ------------------------------------------------------------------ helpers

        private static void Localized(GameObject parent, string name, string term)
        {
            // The text gets no content here; the Localize component fills it from the term.
            Ui.Text(parent, name).gameObject.AddComponent<Localize>().Term = term;
        }

        /// <summary>A button with the ToggleImage that NotificationToggle shows its state on.</summary>
        private static void NotificationToggle<T>(GameObject parent, string name) where T : NotificationToggle
        {
            Button button = Ui.Button(parent, name, name);
            var image = button.gameObject.AddComponent<ToggleImage>();
            image.TargetImage = button.GetComponent<Image>();
            // Sprite names add On and Off to the button name, e.g. "DailyRewardNotificationsOn"
            // and "DailyRewardNotificationsOff".
            image.OnSprite = Sprite.Placeholder(name + "On");
            image.OffSprite = Sprite.Placeholder(name + "Off");
            button.gameObject.AddComponent<T>().ToglImage = image;
        }

        private static void CloseButton(GameObject parent)
        {
            // The button has no label; ClickClosesWindow closes the window that contains it.
            Ui.Button(parent, "Close").gameObject.AddComponent<ClickClosesWindow>();
        }

        // ------------------------------------------------------------------ events set in the prefabs

        /// <summary>
        /// The sound (or music) toggle's value event: SoundModel's SetIsSoundEnabled (SetIsMusicEnabled);
        /// the toggle shows the saved value when the window shows it.
        /// </summary>
        public class SoundToggleCalls : MonoBehaviour
        {
            /// <summary>
            /// false routes to the sound setting, true to the music setting.
            /// </summary>
            public bool Music;

            private void Awake()
            {
                // Listeners added from code are not stored in a prefab, so each instance registers
                // its own listener when it wakes.
                GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
            }

            private void OnEnable()
            {
                // Setting isOn raises onValueChanged only when the value changes, so syncing to
                // the saved setting also passes that value to SoundModel.
                GetComponent<Toggle>().isOn = Music ? GlobalData.ApplicationData.MusicEnabled : GlobalData.ApplicationData.SoundEnabled;
            }

            private void OnValueChanged(bool on)
            {
                if (Music)
                {
                    SoundModel.Instance.SetIsMusicEnabled(on);
                }
                else
                {
                    SoundModel.Instance.SetIsSoundEnabled(on);
                }
            }
        }
    }
}
