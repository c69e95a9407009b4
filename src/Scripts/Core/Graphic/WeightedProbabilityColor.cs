/*
 * Weighted pool entry carrying a colour: PickColor draws one entry by weight, and that entry then
 * tints a SpriteRenderer.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.Graphic
{
    [Serializable]
    public class WeightedProbabilityColor : WeightedProbability
    {
        public Color Color = Color.white;

        public static WeightedProbabilityColor PickColor(WeightedProbabilityColor[] pool)
        {
            return Pick(pool);
        }

        public void ApplyToSpriteRenderer(SpriteRenderer spriteRenderer)
        {
            // Replaces the renderer's whole tint, alpha included.
            spriteRenderer.color = Color;
        }
    }
}
