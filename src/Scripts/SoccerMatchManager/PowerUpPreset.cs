using System.Collections.Generic;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.PowerUp;
using UnityEngine;

namespace Assets.Scripts.SoccerMatchManager
{
    /// <summary>
    /// What a match offers besides the ball: the pick-up effects with their weights, the timing and
    /// area of their spawning, and the setup (cooldown, strength, duration, prefab) of each
    /// ability a card can bring.
    /// </summary>
    [CreateAssetMenu(fileName = "PowerUpPreset", menuName = "DorlaVia/Presets/Power Up Preset")]
    public class PowerUpPreset : ScriptableObject
    {
        [Header("Spawning")]
        public float MinSpawnDelay = 4f;
        public float MaxSpawnDelay = 8f;
        /// <summary>
        /// Spawn height above the floor, picked between these two.
        /// </summary>
        public float MinSpawnHeight = 1.5f;
        public float MaxSpawnHeight = 3.5f;
        /// <summary>
        /// Pick-ups keep this distance from each goal line.
        /// </summary>
        public float GoalLineMargin = 1.5f;

        public List<Effect> Effects = new List<Effect>();

        [Header("Abilities")]
        public List<Ability> Abilities = new List<Ability>();

        /// <summary>
        /// The setup of the given ability, or null when this preset has none.
        /// </summary>
        public Ability GetAbility(AbilityType type)
        {
            return Abilities.Find(a => a.Type == type);
        }

        /// <summary>
        /// Picks an effect with a chance proportional to its ProbabilityWeight; null when no effect
        /// has a positive weight.
        /// </summary>
        public Effect PickEffect()
        {
            float total = 0f;
            foreach (Effect effect in Effects)
            {
                total += Mathf.Max(0f, effect.ProbabilityWeight);
            }

            if (total <= 0f)
            {
                return null;
            }

            float roll = Random.value * total;
            Effect picked = null;
            foreach (Effect effect in Effects)
            {
                if (effect.ProbabilityWeight <= 0f)
                {
                    continue;
                }

                picked = effect;
                roll -= effect.ProbabilityWeight;
                if (roll < 0f)
                {
                    break;
                }
            }
            return picked;
        }
    }
}
