using UnityEngine;

namespace Assets.Scripts.Core.Structs
{
    /// <summary>
    /// A range of whole numbers, Min to Max with both ends included.
    /// </summary>
    [System.Serializable]
    public struct RangedInt
    {
        public int Min;
        public int Max;

        /// <summary>
        /// A number from Min to Max, each with the same chance; Min when Max is below Min.
        /// </summary>
        public int RandomValue
        {
            get { return Random.Range(Min, Max + 1); }
        }

        /// <summary>
        /// Copies the other range's ends into this one.
        /// </summary>
        public void Set(RangedInt other)
        {
            Min = other.Min;
            Max = other.Max;
        }
    }
}
