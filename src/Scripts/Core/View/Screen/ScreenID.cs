/*
 * Top-level screens; Menu is zero, so a default ScreenID is Menu, and Undefined comes last.
 */
namespace Assets.Scripts.Core.View.Screen
{
    public enum ScreenID
    {
        Menu = 0,
        Level,
        Campaign,
        Album,
        Stadium,
        Rewards,
        Championship,

        Undefined
    }
}
