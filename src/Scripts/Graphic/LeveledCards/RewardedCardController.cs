using Assets.Scripts.Objects.LeveledCards;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards
{
    /// <summary>
    /// The card tile of a reward reveal: the linked card, how many copies the reward gives, and the
    /// progress of the owned copies towards the next level.
    /// </summary>
    public class RewardedCardController : CardController
    {
        public Text NumOfRewardedCardsText;

        public void SetNumOfRewardedCards(int numOfCards)
        {
            if (NumOfRewardedCardsText != null)
            {
                NumOfRewardedCardsText.text = "+" + numOfCards;
            }
        }

        public void SetProgressBar()
        {
            if (View == null || View.ProgressBar == null)
            {
                return;
            }
            var card = Card.GetCachedCard(LinkedCardID);
            if (CardUpgradeConstants.IsUpgradable(card))
            {
                View.ProgressBar.SetupProgressBar(card.Data.NumOfCardsOwned, CardUpgradeConstants.GetNeededCardsForLevelUpgrade(card.Data.Level + 1));
            }
            else
            {
                View.ProgressBar.SetProgressBarToMax();
            }
            View.ProgressBar.gameObject.SetActive(true);
        }
    }
}
