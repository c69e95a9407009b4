/*
 * Serializable set of head, body and hand sprites for a player avatar.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    [System.Serializable]
    public class PlayerAvatarDefinition
    {
        public Sprite HeadSprite;
        public Sprite BodySprite;
        public Sprite HandSprite;
    }
}
