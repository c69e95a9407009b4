/*
 * Loads a Unity object of the requested type from a bundle path.
 */
using System;
using Object = UnityEngine.Object;

namespace I2.Loc
{
    public interface IResourceManager_Bundles
    {
        T LoadFromBundle<T>(string path) where T : Object;
    }
}
