/*
 * Static entry points for analytics logging whose parameter lists parallel GAWrapper's, sharing
 * its SkipPayment enum and MatchManager.Result. Each method body is empty, so calls return without
 * effect, and none of the public name strings are read within this class.
 */
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Utils.Analytics;

namespace Assets.Scripts.Utils.Firebase
{
    public static class FirebaseQueryController
    {
        /// <summary>
        /// These fields are public static and not readonly, so any code can reassign the names at
        /// run time.
        /// </summary>
        public static string TutorialStepBaseString = "tutorial_step_";
        public static string MatchStartBaseString = "match_start_";
        public static string MatchEndBaseString = "match_end_";
        public static string SkipPlayerUpgradeString = "player_upgrade_speeded_up";
        public static string BriefcaseOpenedString = "briefcase_opened";
        public static string BriefcasePurchasedString = "briefcase_purchased";

        public static void LogTutorialStart()
        {
            
        }

        public static void LogTutorialEnd()
        {
            
        }

        public static void LogTutorialStep(int step)
        {
            
        }

        public static void LogMatchStart(int level, string character, int numOfStars, bool replayed)
        {
            
        }

        public static void LogMatchEnd(int level, string character, int numOfStars,
            int goalsOpponent, int goalsPlayer, bool replayed, MatchManager.Result matchResult)
        {
            
        }

        public static void LogPlayerUpgrade(int quality, string character, int price)
        {
            
        }

        /// <summary>
        /// Takes GAWrapper.SkipPayment, so the payment kinds are the same two values, Diamonds and
        /// VideoAd.
        /// </summary>
        public static void LogPlayerSpeedUpUpgrade(string character, int remainingSeconds, GAWrapper.SkipPayment paymentType, int price = 1)
        {
            
        }

        public static void LogVirtualCurrencyUsage(string itemName, string currencyName, int value)
        {

        }

        public static void LogBriefcaseOpened(string briefcaseName)
        {
            
        }

        public static void LogBriefcasePurchased(string briefcaseName, string currencyName, int price)
        {
            
        }
    }
}
