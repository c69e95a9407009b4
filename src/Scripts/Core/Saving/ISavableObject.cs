/*
 * Object that saves itself through Save, which returns a bool result.
 */
namespace Assets.Scripts.Core.Saving
{
    public interface ISavableObject
    {
        bool Save();
    }
}
