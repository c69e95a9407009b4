using System;
using UnityEngine;

namespace Assets.Scripts.Core.Dough
{
    /// <summary>
    /// How one currency looks: its icons by size and the colours of its amount and background.
    /// </summary>
    [Serializable]
    public class CurrencyDefinition
    {
        public enum SpriteSize
        {
            Normal,
            Small
        }

        #region Serialized data

        public CurrencyID ID;
        public Sprite NormalSprite;
        public Sprite SmallSprite;
        public Color TextColor = Color.white;
        public Color BackgroundColor = Color.white;

        #endregion Serialized data

        #region General Methods

        /// <summary>
        /// The icon of that size; null when the definition has none.
        /// </summary>
        public Sprite GetSprite(SpriteSize size)
        {
            switch (size)
            {
                case SpriteSize.Small:
                    return SmallSprite;
                default:
                    return NormalSprite;
            }
        }

        #endregion General Methods
    }
}
