using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Helpers
{
    /// <summary>
    /// Clamping and random picks. The random ones use UnityEngine.Random, so they follow its seed.
    /// </summary>
    public static class MathHelper
    {
        #region Limits

        /// <summary>
        /// The value kept within min and max (both included).
        /// </summary>
        public static int Limit(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }

            return value > max ? max : value;
        }

        public static float Limit(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }

            return value > max ? max : value;
        }

        /// <summary>
        /// The value kept within 0 and 1.
        /// </summary>
        public static float Saturate(float value)
        {
            return Limit(value, 0f, 1f);
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static long Min(long a, long b)
        {
            return a < b ? a : b;
        }

        public static long Max(long a, long b)
        {
            return a > b ? a : b;
        }

        /// <summary>
        /// Turns an angle in degrees as Atan2 gives it (-180 to 180) into 0 to 360, e.g. -90 gives
        /// 270.
        /// </summary>
        public static float Atan2Normalize(float degrees)
        {
            return degrees < 0f ? degrees + 360f : degrees;
        }

        #endregion Limits

        #region Random

        /// <summary>
        /// Index of one weight, picked with a chance proportional to its weight; a weight of zero
        /// or below is never picked. -1 when no weight is above zero.
        /// </summary>
        public static int RandomWeighted(float[] weights)
        {
            float total = 0f;
            int lastPickable = -1;

            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] > 0f)
                {
                    total += weights[i];
                    lastPickable = i;
                }
            }

            if (lastPickable < 0)
            {
                return -1;
            }

            float roll = Random.Range(0f, total);

            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] <= 0f)
                {
                    continue;
                }

                if (roll < weights[i])
                {
                    return i;
                }

                roll -= weights[i];
            }

            // A roll equal to the total (or lost to rounding) lands on the last pickable weight.
            return lastPickable;
        }

        /// <summary>
        /// One item of a non-empty list, each with the same chance.
        /// </summary>
        public static T RandomItem<T>(List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Puts the list in a random order, in place (Fisher-Yates).
        /// </summary>
        public static void ShuffleList<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        #endregion Random
    }
}
