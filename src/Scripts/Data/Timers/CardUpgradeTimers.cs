/*
 * Finishes a card upgrade when its timer is consumed: the timer ID is mapped to a card, the timer
 * is flagged consumed and all timers are saved, then the card's level rises by one and a save is
 * requested.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Objects.Cards;
using Assets.Scripts.Objects.Player.Data;

namespace Assets.Scripts.Data.Timers
{
    public class CardUpgradeTimers : AConsumeTimersListener
    {

        protected override void OnConsume(TimerInfoSO timer)
        {
            CardID cardID = CardUpgradeUtils.GetCardIDFromTimerID(timer.ID);
            // A timer whose ID maps to no card, or to a card with no cached data, is left
            // unconsumed and no level changes.
            if (cardID != null)
            {
                CardData cardData = CardData.GetCachedCardData(cardID);
                if (cardData != null)
                {
                    timer.IsConsumed = true;
                    Singleton<TimerManager>.Instance.tm.Save();

                    cardData.Level++;
                    cardData.RequestSave();
                }
            }
        }

    }

}
