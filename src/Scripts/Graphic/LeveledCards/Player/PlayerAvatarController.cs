/*
 * Puts a player avatar's head, body and hand sprites onto either or both of two views, one made of
 * UI Images and one made of SpriteRenderers. SetCardID looks the avatar up through the card
 * presets singleton, while SetPlayer takes the definition directly. ResetHandRotation straightens
 * the hands in both views. Every view and every part is optional and is skipped when unassigned.
 */
using UnityEngine;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;

namespace Assets.Scripts.Graphic.LeveledCards.Player
{
    public class PlayerAvatarController : MonoBehaviour
    {
        /// <summary>
        /// Either view may be left unassigned; SetPlayer and ResetHandRotation check each one
        /// before using it.
        /// </summary>
        public PlayerAvatarImageView ImageView;
        public PlayerAvatarSpriteView SpriteView;

        #region Public methods

        /// <summary>
        /// A null definition leaves both views unchanged. Both hands receive the same HandSprite.
        /// </summary>
        public void SetPlayer(PlayerAvatarDefinition playerAvatarDefinition)
        {
            if (ImageView != null && playerAvatarDefinition != null)
            {
                if (ImageView.Head != null)
                {
                    ImageView.Head.sprite = playerAvatarDefinition.HeadSprite;
                }
                if (ImageView.Body != null)
                {
                    ImageView.Body.sprite = playerAvatarDefinition.BodySprite;
                }
                if (ImageView.LeftHand != null)
                {
                    ImageView.LeftHand.sprite = playerAvatarDefinition.HandSprite;
                }
                if (ImageView.RightHand != null)
                {
                    ImageView.RightHand.sprite = playerAvatarDefinition.HandSprite;
                }
            }

            if (SpriteView != null && playerAvatarDefinition != null)
            {
                if (SpriteView.Head != null)
                {
                    SpriteView.Head.sprite = playerAvatarDefinition.HeadSprite;
                }
                if (SpriteView.Body != null)
                {
                    SpriteView.Body.sprite = playerAvatarDefinition.BodySprite;
                }
                if (SpriteView.LeftHand != null)
                {
                    SpriteView.LeftHand.sprite = playerAvatarDefinition.HandSprite;
                }
                if (SpriteView.RightHand != null)
                {
                    SpriteView.RightHand.sprite = playerAvatarDefinition.HandSprite;
                }
            }
        }

        public void ResetHandRotation()
        {
            if (ImageView != null)
            {
                if (ImageView.LeftHand != null)
                {
                    // Sets the world rotation to identity, so a rotated parent does not carry its
                    // rotation over to the hands.
                    ImageView.LeftHand.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                if (ImageView.RightHand != null)
                {
                    ImageView.RightHand.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
            }

            if (SpriteView != null)
            {
                if (SpriteView.LeftHand != null)
                {
                    SpriteView.LeftHand.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                if (SpriteView.RightHand != null)
                {
                    SpriteView.RightHand.transform.rotation = Quaternion.Euler(0, 0, 0);
                }
            }
        }

        public void SetCardID(CardID cardID)
        {
            // The lookup result is passed to SetPlayer, so a definition without an avatar leaves
            // the views as they were.
            CardDefinition definition = Core.Singleton<LeveledCardPresets>.Instance.GetCardDefinition(cardID);
            SetPlayer(definition.AvatarDefinition);
        }

        #endregion
    }
}
