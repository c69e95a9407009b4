/*
 * Source of a player's controls: one of two channels, or AI.
 */
namespace Assets.Scripts.Screens.LevelScreen
{
    public enum PlayerControlType
    {
        Undefined,
        Channel1,
        Channel2,
        AI
    }
}
