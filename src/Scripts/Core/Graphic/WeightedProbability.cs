using System;
using UnityEngine;

namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// One entry of a weighted pool: the chance of an entry is its Weight over the sum of the
    /// pool's weights, so entries with weight 0 are never picked.
    /// </summary>
    [Serializable]
    public abstract class WeightedProbability
    {
        public float Weight = 1f;

        /// <summary>
        /// Null when the pool is null, empty or has no positive weight.
        /// </summary>
        protected static T Pick<T>(T[] pool) where T : WeightedProbability
        {
            if (pool == null)
            {
                return null;
            }

            float total = 0f;
            for (int i = 0; i < pool.Length; i++)
            {
                if (pool[i] != null && pool[i].Weight > 0)
                {
                    total += pool[i].Weight;
                }
            }

            if (total <= 0)
            {
                return null;
            }

            float roll = UnityEngine.Random.value * total;
            T last = null;
            for (int i = 0; i < pool.Length; i++)
            {
                if (pool[i] == null || pool[i].Weight <= 0)
                {
                    continue;
                }

                last = pool[i];
                roll -= pool[i].Weight;
                if (roll < 0)
                {
                    return pool[i];
                }
            }

            return last;
        }
    }
}
