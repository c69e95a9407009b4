/*
 * Object saved to and loaded from an untyped object under its SaveID.
 */
namespace Assets.Scripts.Core.Unlockables
{
    public interface ISaveEnabled
    {
        string SaveID { get; }

        bool SaveToObject(object obj);
    
        bool LoadFromObject(object obj);

    }
}
