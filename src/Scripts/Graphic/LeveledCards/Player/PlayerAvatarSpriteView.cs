/*
 * Holds the four SpriteRenderer parts of an avatar, which PlayerAvatarController fills with
 * sprites.
 */
using UnityEngine;

namespace Assets.Scripts.Graphic.LeveledCards.Player
{
    public class PlayerAvatarSpriteView : MonoBehaviour
    {
        public SpriteRenderer Head;
        public SpriteRenderer Body;
        public SpriteRenderer LeftHand;
        public SpriteRenderer RightHand;
    }
}
