/*
 * Power-up effects on a player; None is zero, the default.
 */
namespace Assets.Scripts.Objects.PowerUp
{
    public enum EffectType
    {
        None = 0,
        Freeze,
        SpeedUp,
        SpeedDown,
        KickUp,
        KickOff,
        JumpOff,
        JumpUp
    }
}
