/*
 * Special abilities a player can have; None is zero, the default.
 */
namespace Assets.Scripts.Objects.Ability
{
    public enum AbilityType
    {
        None,
        Boot,
        Farts,
        Boxer,
        ScorpionMagnet
    }
}
