/*
 * Scrolls the album's ScrollRect to the first card in NewCards when the button is clicked, then
 * selects that card once the scroll ends. SetNewCards fills the list, or hides the object when
 * there is nothing to show. The static CardData.OnNewStateCancle event removes cards from the list
 * and hides the object once the list is empty. The click listener and the event handler are
 * attached in OnEnable and removed in OnDisable, so the component only reacts while active.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Graphic.LeveledCards;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.ExtensionMethods;

namespace Assets.Scripts.Screens.AlbumScreen
{
    [RequireComponent(typeof(Button))]
    public class AlbumSelectedCardScroller : MonoBehaviour
    {
        public ScrollRect Scroller;
        public RectTransform ContentPanel;
        public CardController CardToScrollTo;
        /// <summary>
        /// Queue of cards still marked new; index 0 is the next scroll target, and a card is dropped
        /// when its new state is cancelled.
        /// </summary>
        public List<CardController> NewCards;
        public float ScrollSpeed = 80f;
        public float DistanceToStop = 10f;

        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(ScrollToObject);
            CardData.OnNewStateCancle += OnNewStateCancle;
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ScrollToObject);
            CardData.OnNewStateCancle -= OnNewStateCancle;
        }

        /// <summary>
        /// A null or empty list deactivates the GameObject, which also runs OnDisable and drops
        /// both subscriptions. Otherwise the list reference itself is kept, so later removals
        /// change the caller's list too.
        /// </summary>
        public void SetNewCards(List<CardController> newCards)
        {
            if (newCards == null || newCards.Count == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                NewCards = newCards;
            }
        }

        /// <summary>
        /// Reads NewCards[0], so it expects at least one card. SetNewCards and OnNewStateCancle
        /// hide the button whenever the list would be empty.
        /// </summary>
        private void ScrollToObject()
        {
            CardToScrollTo = NewCards[0];
            if (CardToScrollTo == null)
                return;
            RectTransform itemRect = CardToScrollTo.GetComponent<RectTransform>();

            // First, we need to ensure the canvases are updated
            Canvas.ForceUpdateCanvases();

            // Both points are converted into the ScrollRect's local space, so their difference is
            // the offset the content panel must move by.
            Vector2 viewportLocalPosition =
                Scroller.transform.InverseTransformPoint(ContentPanel.position);
            Vector2 itemLocalPosition = Scroller.transform.InverseTransformPoint(itemRect.position);

            var targetVector = viewportLocalPosition - itemLocalPosition;

            // Only the Y of anchoredPosition is replaced. The target is lowered by 0.7 of the
            // card's height: a card 200 units tall lowers the target Y by 140.
            StartCoroutine(ScrollTowardsTheCard(
                        ContentPanel.anchoredPosition.WithY(targetVector.y - 0.7f * (itemRect.rect.height)),
                        CardToScrollTo));
        }

        /// <summary>
        /// Moves ContentPanel toward the target at ScrollSpeed units per second until it is within
        /// DistanceToStop, then selects the card. At 80 units/s and 60 fps, each frame moves about
        /// 1.33 units.
        /// </summary>
        IEnumerator ScrollTowardsTheCard(Vector2 to, CardController selectedCard)
        {
            // A negative normalized position is reset to 0.1 so that the break check inside the
            // loop does not end the scroll on the first frame.
            if (Scroller.verticalNormalizedPosition < 0f)
            {
                Scroller.verticalNormalizedPosition = 0.1f;
            }
            while (Vector2.Distance(ContentPanel.anchoredPosition, to) > DistanceToStop)
            {
                // Scrolling past the bottom ends the loop early, and the card is still selected
                // after it.
                if (Scroller.verticalNormalizedPosition < 0f)
                    break;

                ContentPanel.anchoredPosition = 
                    Vector2.MoveTowards(ContentPanel.anchoredPosition, to, ScrollSpeed * Time.deltaTime);
                yield return null;
            }
            selectedCard.SelectCard();
        }

        /// <summary>
        /// Drops the card whose new state was cancelled, wherever it stands in the queue.
        /// </summary>
        private void OnNewStateCancle(CardData data)
        {
            // Each card's cached data is looked up through its LinkedCardID and compared with the
            // cancelled data.
            NewCards.RemoveAll(card => CardData.GetCachedCardData(card.LinkedCardID) == data);
            if (NewCards.Count == 0)
                gameObject.SetActive(false);
        }
    }
}
