using UnityEngine;

namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// Base of the displays that show one of two looks, on or off (stars, tabs, switches); the
    /// subclass decides what the two looks are.
    /// </summary>
    public abstract class ToggleDisplays : MonoBehaviour, IToggleable
    {
        public abstract void SetState(bool state);
    }
}
