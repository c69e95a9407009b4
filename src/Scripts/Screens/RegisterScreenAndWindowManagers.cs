/*
 * Hands the scene's screen, window, window-extension and daily-rewards managers to the global Game
 * instance on Awake, then removes itself.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Mobile;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Screens
{
	public class RegisterScreenAndWindowManagers : UnityEngine.MonoBehaviour
	{
		public ScreenManager ScreenManager;
		public WindowManager WindowManager;
		public Windows.Extensions.WindowExtensions WindowExtensions;
		public DailyRewardsManager DailyRewardsManager;

		private void Awake()
		{
			// Only the screen manager and daily rewards manager are moved under the Game object;
			// the window manager and extensions stay where they are.
			ScreenManager.transform.SetParent(Game.Instance.transform);
			DailyRewardsManager.transform.SetParent(Game.Instance.transform);

			Game.Instance.RegisterScreenManager(ScreenManager);
			Game.Instance.RegisterWindowManager(WindowManager);
			Game.Instance.RegisterWindowExtensions(WindowExtensions);
			Game.Instance.RegisterDailyRewardsManager(DailyRewardsManager);

			// Destroys only this component, not its GameObject, so the registration runs once.
			Destroy(this);
		}
	}
}
