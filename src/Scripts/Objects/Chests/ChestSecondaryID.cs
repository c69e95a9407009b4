/*
 * Secondary chest identifiers; Undefined is zero, so a default value names none.
 */
namespace Assets.Scripts.Objects.Chests
{
    public enum ChestSecondaryID
    {
        Undefined = 0,
        Base,
        Free,
        Better,
        Best,
        Worse,
        Worst,
        Shop,
        Special_1,
        Special_2,
        Special_3
    }
}
