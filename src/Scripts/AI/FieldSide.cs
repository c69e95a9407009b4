/*
 * Side of the field a player is on; Left is zero, the default.
 */
namespace Assets.Scripts.AI
{
    public enum FieldSide
    {
        Left = 0,
        Right
    }
}
