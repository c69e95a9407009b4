/*
 * Weighted pool entry carrying a sprite: PickSprite draws one entry by weight, and that entry is
 * then shown on a SpriteRenderer.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.Graphic
{
    [Serializable]
    public class WeightedProbabilitySprite : WeightedProbability
    {
        public Sprite Sprite;

        public static WeightedProbabilitySprite PickSprite(WeightedProbabilitySprite[] pool)
        {
            // Null when no entry has a positive weight, so check the result before applying it.
            return Pick(pool);
        }

        public void ApplyToSpriteRenderer(SpriteRenderer spriteRenderer)
        {
            spriteRenderer.sprite = Sprite;
        }
    }
}
