/*
 * Serializable data for one power-up effect: its type, a probability weight, a strength, a
 * duration in seconds that PlayerController counts down, and its icons. The constructor leaves
 * NegatedByShield and both sprites at their defaults.
 */
using System;
using Assets.Scripts.Objects.Player;
using UnityEngine;

namespace Assets.Scripts.Objects.PowerUp
{
    [Serializable]
    public class Effect
    {
        public EffectType Type;
        public float ProbabilityWeight;
        public float EffectStrength;

        public float Duration;
        public bool SelfEffect;
        public bool NegatedByShield;

        public Sprite IconSprite;
        public Sprite OverlayIconSprite;

        public Effect(EffectType type = EffectType.None, float probabilityWeight = 1, float effectStrength = 0, float duration = 0, bool selfEffect = false)
        {
            Type = type;
            ProbabilityWeight = probabilityWeight;
            Duration = duration;
            EffectStrength = effectStrength;
            SelfEffect = selfEffect;
        }
    }
}
