/*
 * Numeric requirement exposing current, activation and start values, with a method to take the
 * current value as start.
 */
namespace Assets.Scripts.Core.Unlockables
{
    public interface INumericValueRequirement
    {
        float CurrentValue { get; }
        float ActivationValue { get; }
        float StartValue { get; }
        void LoadCurrentValueAsStartValue();
    }
}
