using UnityEngine;

namespace Assets.Scripts.Core.Structs
{
    /// <summary>
    /// Limits the ends a RangedInt field can be given in the inspector.
    /// </summary>
    public class MinMaxIntRangeAttribute : PropertyAttribute
    {
        public readonly int Min;
        public readonly int Max;

        public MinMaxIntRangeAttribute(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
