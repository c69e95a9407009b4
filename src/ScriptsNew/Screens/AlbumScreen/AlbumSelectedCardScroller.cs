/*
 * Scrolls a vertical ScrollRect toward the first of a list of new cards when this object's Button
 * is clicked, then selects that card. SetNewCards supplies the list, and cancelled new-state
 * events remove cards from it. The object deactivates itself once no cards remain. The click
 * listener and the event subscription are added in OnEnable and removed in OnDisable, so each pair
 * stays balanced.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.ScriptsNew.Data;
using Assets.ScriptsNew.Graphic.LeveledCards;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ScriptsNew.Screens.AlbumScreen
{
    [RequireComponent(typeof(Button))]
    public class AlbumSelectedCardScroller : MonoBehaviour
    {
        public ScrollRect Scroller;
        public RectTransform ContentPanel;
        public CardController CardToScrollTo;
        public float ScrollSpeed = 80f;
        public float DistanceToStop = 10f;
        public List<CardController> NewCards;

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
        /// A null or empty list deactivates the object and leaves any earlier NewCards in place.
        /// </summary>
        public void SetNewCards(List<CardController> newCards)
        {
            if (newCards == null || newCards.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            NewCards = newCards;
        }

        private void ScrollToObject()
        {
            // Always targets the list's first card.
            CardToScrollTo = NewCards[0];
            if (CardToScrollTo == null)
                return;
            var taskTransform = CardToScrollTo.GetComponent<RectTransform>();

            // Forces a layout pass so the positions read next are current.
            Canvas.ForceUpdateCanvases();
            Vector2 posDifference =
                  Scroller.transform.InverseTransformPoint(ContentPanel.position) - Scroller.transform.InverseTransformPoint(taskTransform.position);

            // Only Y changes: the panel-to-card offset minus 0.7 card heights, so a 100-unit card
            // shifts the target by 70.
            StartCoroutine(ScrollTowardsTheCard(ContentPanel.anchoredPosition.WithY(posDifference.y - 0.7F * taskTransform.rect.height), CardToScrollTo));
        }

        /// <summary>
        /// Moves ScrollSpeed units per second, about 1.3 per frame at 80 and 60 fps, until within
        /// DistanceToStop. The card is selected even when the loop exits early.
        /// </summary>
        private IEnumerator ScrollTowardsTheCard(Vector2 to, CardController selectedCard)
        {
            if (Scroller.verticalNormalizedPosition < 0)
            {
                // Resets a negative position so the in-loop check doesn't stop the scroll at once.
                Scroller.verticalNormalizedPosition = 0.1f;
            }
            while (Vector2.Distance(ContentPanel.anchoredPosition, to) > DistanceToStop)
            {
                if (Scroller.verticalNormalizedPosition < 0)
                    break;
                ContentPanel.anchoredPosition = Vector2.MoveTowards(ContentPanel.anchoredPosition, to, ScrollSpeed * Time.deltaTime);
                yield return null;
            }
            selectedCard.SelectCard();
        }

        private void OnNewStateCancle(CardData data)
        {
            // Drops every card whose cached data compares equal, using ==, to the cancelled data.
            NewCards.RemoveAll(card => CardData.GetCachedCardData(card.LinkedCardID) == data);
            if (NewCards.Count == 0)
                gameObject.SetActive(false);
        }
    }
}
