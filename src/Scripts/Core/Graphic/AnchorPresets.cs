/*
 * Named anchor layouts for UI rects: nine fixed points in a three-by-three grid, plus stretching
 * along the bottom, vertically, horizontally or on both axes.
 */
namespace Assets.Scripts.Core.Graphic
{
    public enum AnchorPresets
    {
        TopLeft,
        TopCenter,
        TopRight,

        MiddleLeft,
        MiddleCenter,
        MiddleRight,

        BottomLeft,
        BottonCenter,
        BottomRight,
        BottomStretch,

        VertStretchLeft,
        VertStretchRight,
        VertStretchCenter,

        HorStretchTop,
        HorStretchMiddle,
        HorStretchBottom,

        StretchAll
    }
}
