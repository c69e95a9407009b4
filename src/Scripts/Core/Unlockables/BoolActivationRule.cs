/*
 * Whether a boolean condition activates when its value is true or false.
 */
namespace Assets.Scripts.Core.Unlockables
{
    public enum BoolActivationRule
    {
        IsTrue,
        IsFalse
    }
}
