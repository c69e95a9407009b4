/*
 * Player slot; None is zero, so a default index names no player.
 */
namespace Assets.Scripts.Objects.Player
{
    public enum PlayerIndex
    {
        None = 0,
        Player1,
        Player2
    }
}
