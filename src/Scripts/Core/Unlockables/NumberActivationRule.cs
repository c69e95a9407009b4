/*
 * Comparison used to test a number against an activation value.
 */
namespace Assets.Scripts.Core.Unlockables
{
    public enum NumberActivationRule
    {
        EqualsTo,
        GreaterThan,
        LessThan,
        GreaterOrEqualsTo,
        LessOrEqualsTo
    }
}
