/*
 * Boots the host on a new save folder, checks that a screen is current and appears in the host's
 * output, then boots again on that folder and expects the app-open count to rise by one.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Host;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheFirstScreenAndASecondStartReadsBackTheSave()
        {
            string dir = Saves.NewDir();
            HostSetup.Boot(dir);
            Assert.False(string.IsNullOrEmpty(Game.ScreenMgr.CurrentScreenID));
            Assert.Contains("screen: " + Game.ScreenMgr.CurrentScreenID, HostSetup.Show());
            int opens = GlobalData.ApplicationData.AppOpenCount;

            // Reusing dir makes this boot load the saved count rather than start from a new save.
            HostSetup.Boot(dir);
            Assert.Equal(opens + 1, GlobalData.ApplicationData.AppOpenCount);
        }
    }
}
