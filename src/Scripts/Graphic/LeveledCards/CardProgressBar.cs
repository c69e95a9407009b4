/*
 * Draws a card-collection bar in one of two modes. SetupProgressBar shows a blue fill in
 * proportion to owned over needed cards, or a green fill with an arrow once enough cards are
 * owned, and writes an "owned/needed" count. SetProgressBarToMax hides the count and the card icon
 * and shows the max label. Each image and text is optional and is skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class CardProgressBar : MonoBehaviour
    {
        public Image BlueFill;
        public Image CardsImg;
        public Image GreenFill;
        public Image GreenArrow;
        public Text CardsCount;
        public Text MaxText;

        #region MonoBehaviour methods

        private void Start()
        {

        }

        private void Update()
        {

        }

        #endregion

        #region Public methods

        /// <summary>
        /// The arrow and card icon are hidden only when GreenFill is assigned. BlueFill keeps
        /// whatever state and fill the last SetupProgressBar call gave it.
        /// </summary>
        public void SetProgressBarToMax()
        {
            if (GreenFill != null)
            {
                GreenFill.gameObject.SetActive(true);

                if (GreenArrow != null)
                    GreenArrow.gameObject.SetActive(false);

                if (CardsImg != null)
                    CardsImg.gameObject.SetActive(false);
            }

            if (CardsCount != null)
            {
                CardsCount.gameObject.SetActive(false);
            }

            if (MaxText != null)
            {
                MaxText.gameObject.SetActive(true);
            }
        }

        public void SetupProgressBar(int cardsOwned, int cardsToNextLevel)
        {
            if (MaxText != null)
            {
                MaxText.gameObject.SetActive(false);
            }

            if (CardsCount != null)
            {
                CardsCount.gameObject.SetActive(true);
            }

            // Reaching the target switches the bar to green, so the division below runs only when
            // owned is below needed. A target of 0 with a non-negative owned count lands here.
            if (cardsOwned >= cardsToNextLevel)
            {
                if (BlueFill != null)
                {
                    BlueFill.gameObject.SetActive(false);
                }

                if (GreenFill != null)
                {
                    GreenFill.gameObject.SetActive(true);
                }
                if (GreenArrow != null)
                    GreenArrow.gameObject.SetActive(true);
            }
            else
            {
                if (GreenFill != null)
                {
                    GreenFill.gameObject.SetActive(false);
                }
                if (GreenArrow != null)
                    GreenArrow.gameObject.SetActive(false);

                if (BlueFill != null)
                {
                    BlueFill.gameObject.SetActive(true);
                    // For example, 3 owned of 10 needed gives a fill of 0.3; the clamp keeps
                    // negative counts at 0.
                    BlueFill.fillAmount = Mathf.Clamp((float)cardsOwned / cardsToNextLevel, 0.0f, 1.0f);
                    if (CardsImg != null)
                        CardsImg.gameObject.SetActive(true);
                }
            }
            UpdateText(cardsOwned, cardsToNextLevel);
        }

        #endregion

        #region Private methods

        private void UpdateText(int cardsOwned, int cardsToNextLevel)
        {
            if (CardsCount != null)
            {
                // Written in both modes, so an owned count above the target reads, for example,
                // "12/10".
                CardsCount.text = cardsOwned + "/" + cardsToNextLevel;
            }
        }

        #endregion
    }
}
