using System.IO;
using UnityEngine;

namespace Assets.Scripts.Core.Saving
{
    /// <summary>
    /// A store that keeps one save object in a file named after its save key, in
    /// Application.persistentDataPath.
    /// </summary>
    public abstract class ADataStorage : ISavableObject
    {
        /// <summary>
        /// Writes the stored object to its file; false when the file could not be written.
        /// </summary>
        public abstract bool Save();

        /// <summary>
        /// Removes the save file of that key, if there is one. Used to start over after a file
        /// that fails to load.
        /// </summary>
        public static void DeleteSaveFile(string saveKey)
        {
            string path = GetSaveFilePath(saveKey);

            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// For example the key "_adt" is stored in "_adt.json".
        /// </summary>
        protected static string GetSaveFilePath(string saveKey)
        {
            return Path.Combine(Application.persistentDataPath, saveKey + ".json");
        }
    }
}
