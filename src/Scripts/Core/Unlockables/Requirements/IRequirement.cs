/*
 * Unlockable requirement that can produce a copy of itself through GetCopy.
 */
namespace Assets.Scripts.Core.Unlockables.Requirements
{
    public interface IRequirement : IUnlockable
    {
        IRequirement GetCopy();
    }
}
