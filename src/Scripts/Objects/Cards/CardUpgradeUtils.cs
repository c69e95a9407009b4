/*
 * Tracks card upgrades as named timers in the shared TimerManager. Each timer name is a fixed
 * prefix plus the card's full ID, so a card's upgrade state can be read from its timer and a timer
 * name can be turned back into a card ID. A timer that exists and has expired means the upgrade
 * has finished, one still running means it is in progress, and no timer means neither.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Timer;

namespace Assets.Scripts.Objects.Cards
{
    public class CardUpgradeUtils
    {
        private static readonly string UpgradePrefix = "UPG_C#";

        public static void StartCardUpgrade(CardID cardID, int durationInSecond)
        {
            Singleton<TimerManager>.Instance.tm.CreateTimer(UpgradePrefix + cardID.FullID, durationInSecond, null);
        }

        /// <summary>
        /// False both when no timer exists and when the timer is still running.
        /// </summary>
        public static bool IsCardUpgraded(CardID cardID)
        {
            TimerInfoSO timerInfo = Singleton<TimerManager>.Instance.tm.GetTimerInfo(UpgradePrefix + cardID.FullID);
            if (timerInfo != null && timerInfo.IsExpired)
                return true;

            return false;
        }

        public static bool IsCardBeingUpgraded(CardID cardID)
        {
            TimerInfoSO timerInfo = Singleton<TimerManager>.Instance.tm.GetTimerInfo(UpgradePrefix + cardID.FullID);
            if (timerInfo != null && !timerInfo.IsExpired)
                return true;

            return false;   
        }

        public static string GetTimerIDForCardID(CardID cardID)
        {
            return UpgradePrefix + cardID.FullID;
        }

        /// <summary>
        /// Returns null for timers without the prefix and for suffixes that are not a valid full
        /// ID.
        /// </summary>
        public static CardID GetCardIDFromTimerID(string timerID)
        {
            if (timerID.StartsWith(UpgradePrefix))
            {
                string cardFullID = timerID.Substring(UpgradePrefix.Length);
                return CardID.GetNewFromFullIDIfValid(cardFullID);
            }

            return null;
        }

        public static bool IsCardUpgradeTimerID(string timerID)
        {
            return timerID.StartsWith(UpgradePrefix);
        }

        /// <summary>
        /// Returns the same string as GetTimerIDForCardID and reads no timer.
        /// </summary>
        public static string IsAnyCardUpgraded(CardID cardID)
        {
            return UpgradePrefix + cardID.FullID;
        }
    }
}
