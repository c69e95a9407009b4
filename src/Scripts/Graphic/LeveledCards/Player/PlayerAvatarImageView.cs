/*
 * Holds the four UI Image parts of an avatar, which PlayerAvatarController fills with sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards.Player
{
    public class PlayerAvatarImageView : MonoBehaviour
    {
        public Image Head;
        public Image Body;
        public Image LeftHand;
        public Image RightHand;
    }
}
