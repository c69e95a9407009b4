/*
 * Shows a card's player head sprite and its stars. SetCard takes the head sprite from the
 * CardPresets singleton's card definition, passes cardID.Stars to the stars controller, and skips
 * whichever display is unassigned.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Graphic.Player;
using Assets.Scripts.Objects.Cards;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class PlayerMiniDisplay : MonoBehaviour
    {
        public Image PlayerImage;
        public StarsController StarsController;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void SetCard(CardID cardID)
        {
            if (PlayerImage != null)
            {
                PlayerImage.sprite = Singleton<CardPresets>.Instance.GetCardDefinition(cardID).PlayerDefinition.AvatarDefinition.HeadSprite;
            }
            if (StarsController != null)
            {
                StarsController.SetVisibleStars(cardID.Stars);
            }
        }
    }
}
