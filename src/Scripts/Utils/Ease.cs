/*
 * Static quintic easing curve: 0 maps to 0, 0.5 to 0.5, and 1 to 1.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class Ease : MonoBehaviour
    {
        public static float SmoothInOut(float t)
        {
            return t * t * t * (t * (6f * t - 15f) + 10f);
        }
    }

}
