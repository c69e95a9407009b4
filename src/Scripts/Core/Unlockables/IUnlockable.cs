/*
 * Unlock state, an unlocked ratio, and a check with optional deep mode.
 */
namespace Assets.Scripts.Core.Unlockables
{
    public interface IUnlockable
    {
        bool Unlocked { get; }

        float GetUnlockedRatio();
        
        bool CheckUnlocked(bool deepCheck = false);
    }
}
