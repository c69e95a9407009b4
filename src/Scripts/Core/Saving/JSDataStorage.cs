using System;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Core.Saving
{
    /// <summary>
    /// Keeps one save object of type T as JSON (JsonUtility: public and [SerializeField] fields)
    /// in the file "saveKey.json" under Application.persistentDataPath. The object is loaded
    /// when the storage is built, or starts from WriteDefaults when there is no file yet; a file
    /// that cannot be read as T makes the constructor throw, and callers that expect this
    /// (GlobalData.TableDS, LeagueCup) delete the file and build the storage again.
    /// </summary>
    public class JSDataStorage<T> : ADataStorage where T : ASaveObject, new()
    {
        private readonly string _saveKey;

        /// <summary>
        /// Each caller passes a short word naming the data ("karty", "kampan", "hra", ...; null
        /// for hints). Nothing reads it: it is kept as given and has no effect on the file.
        /// </summary>
        private readonly string _dataLabel;

        private T _data;

        public JSDataStorage(string saveKey, string dataLabel)
        {
            _saveKey = saveKey;
            _dataLabel = dataLabel;

            _data = Load();
            Attach(_data);
        }

        #region Properties

        public T Data
        {
            get { return _data; }
        }

        #endregion Properties

        #region Actions

        public override bool Save()
        {
            try
            {
                Write();
            }
            catch (IOException e)
            {
                Debug.LogErrorFormat("[JSDataStorage] '{0}' not saved: {1}", _saveKey, e.Message);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                Debug.LogErrorFormat("[JSDataStorage] '{0}' not saved: {1}", _saveKey, e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the save file and starts this storage over from the defaults. The object held
        /// before is let go: its Save no longer writes anything.
        /// </summary>
        public void DeleteData()
        {
            DeleteSaveFile(_saveKey);

            _data.OnSaveEvent = null;
            _data = CreateDefault();
            Attach(_data);
        }

        #endregion Actions

        #region Internal

        private T Load()
        {
            string path = GetSaveFilePath(_saveKey);

            if (!File.Exists(path))
            {
                return CreateDefault();
            }

            string json = File.ReadAllText(path);

            // An unreadable file is not replaced by defaults here: the exception goes to the
            // caller, which decides whether to give the saved data up. A saved object is always
            // written as one JSON object, so anything else (an empty file too) is unreadable;
            // broken JSON makes JsonUtility throw.
            if (json == null || !json.TrimStart().StartsWith('{'))
            {
                throw new InvalidDataException("Save file '" + path + "' does not hold a saved object.");
            }

            // Loaded over a new object, so what the constructor sets up (signals, lists) is there
            // for the fields the file does not hold.
            T data = new T();
            JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        private static T CreateDefault()
        {
            T data = new T();
            data.WriteDefaults();
            return data;
        }

        /// <summary>
        /// Connects the object to this storage first, so OnInitialized may already save it.
        /// </summary>
        private void Attach(T data)
        {
            data.OnSaveEvent = Write;
            data.OnInitialized();
        }

        /// <summary>
        /// Writes a temporary file and then puts it in place, so a write cut short leaves the
        /// previous save whole instead of a half-written one.
        /// </summary>
        private void Write()
        {
            string path = GetSaveFilePath(_saveKey);
            string temporaryPath = path + ".tmp";

            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(temporaryPath, JsonUtility.ToJson(_data));
            File.Move(temporaryPath, path, true);
        }

        #endregion Internal
    }
}
