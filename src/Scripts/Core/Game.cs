using Assets.Scripts.Core.Unlockables.Achievements;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Mobile;
using Assets.Scripts.Windows.Extensions;

namespace Assets.Scripts.Core
{
    /// <summary>
    /// The object that lives for the whole game and holds the scene managers that
    /// RegisterScreenAndWindowManagers hands to it. Callers reach them through the statics
    /// (`using static Assets.Scripts.Core.Game;`); each is null until it has been registered, and
    /// all of them are null while the game is quitting.
    /// </summary>
    public class Game : Singleton<Game>
    {
        private ScreenManager _screenManager;
        private WindowManager _windowManager;
        private WindowExtensions _windowExtensions;
        private DailyRewardsManager _dailyRewardsManager;
        private AAchievementsManager _achievementsManager;

        protected Game() { }

        #region Properties

        public ScreenManager ScreenManager
        {
            get { return _screenManager; }
        }

        public static ScreenManager ScreenMgr
        {
            get
            {
                Game game = Instance;
                return game != null ? game._screenManager : null;
            }
        }

        public static WindowManager WindowMgr
        {
            get
            {
                Game game = Instance;
                return game != null ? game._windowManager : null;
            }
        }

        public static WindowExtensions WindowExt
        {
            get
            {
                Game game = Instance;
                return game != null ? game._windowExtensions : null;
            }
        }

        public static DailyRewardsManager DailyRewardsMgr
        {
            get
            {
                Game game = Instance;
                return game != null ? game._dailyRewardsManager : null;
            }
        }

        /// <summary>
        /// Nothing registers the achievements manager, so the first one found in the loaded scenes
        /// is used (and remembered); null when no scene has one.
        /// </summary>
        public static AAchievementsManager AchievementsMgr
        {
            get
            {
                Game game = Instance;
                if (game == null)
                {
                    return null;
                }

                if (game._achievementsManager == null)
                {
                    game._achievementsManager = FindObjectOfType<AAchievementsManager>();
                }

                return game._achievementsManager;
            }
        }

        #endregion Properties

        #region Registration

        public void RegisterScreenManager(ScreenManager screenManager)
        {
            _screenManager = screenManager;
        }

        public void RegisterWindowManager(WindowManager windowManager)
        {
            _windowManager = windowManager;
        }

        public void RegisterWindowExtensions(WindowExtensions windowExtensions)
        {
            _windowExtensions = windowExtensions;
        }

        public void RegisterDailyRewardsManager(DailyRewardsManager dailyRewardsManager)
        {
            _dailyRewardsManager = dailyRewardsManager;
        }

        #endregion Registration
    }
}
