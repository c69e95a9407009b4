/*
 * Named pivot points forming a three-by-three grid, from top-left to bottom-right.
 */
namespace Assets.Scripts.Core.Graphic
{
    public enum PivotPresets
    {
        TopLeft,
        TopCenter,
        TopRight,

        MiddleLeft,
        MiddleCenter,
        MiddleRight,

        BottomLeft,
        BottomCenter,
        BottomRight,
    }
}
