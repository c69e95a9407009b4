/*
 * Chest tiers; Undefined is zero, so a default ChestID names no chest.
 */
namespace Assets.Scripts.Objects.Chests
{
    public enum ChestID
    {
        Undefined = 0,
        Wooden,
        Silver,
        Gold,
        Diamond,
    }
}
