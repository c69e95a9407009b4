/*
 * Serializable pairing of a wheel currency with its sprite and background color.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.LuckyWheel
{
    [System.Serializable]
    public struct CurrencyVisual
    {
        public WheelCurrenci Type;
        public Sprite Image;
        public Color BgColor;
    }
}
