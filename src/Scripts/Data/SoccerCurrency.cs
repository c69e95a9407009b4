/*
 * Currency component that also holds the configured chests and serves as a singleton that survives
 * scene loads. SoccerInstance finds an existing instance in the scene, or creates a new GameObject
 * for it, marks it DontDestroyOnLoad and caches it. Awake goes through that getter before the base
 * Awake runs. After any instance is destroyed, the getter returns null for the rest of the run.
 * Save data for this currency uses the name returned by GetDataStorageSaveName.
 */
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Objects.Chests;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class SoccerCurrency : Currency
    {

        public Chest[] Chests;

        static SoccerCurrency _instance;
        private static readonly object _lock = new object();
        static bool _applicationIsQuitting = false;


        /// <summary>
        /// Returns the first chest whose primary and secondary IDs both match, or null when none
        /// does.
        /// </summary>
        public Chest GetChest(ChestID chestID, ChestSecondaryID secondaryID)
        {
            for (int i = 0; i < Chests.Length; i++)
            {
                var chest = Chests[i];
                if (chest.ChestID == chestID && chest.SecondaryID == secondaryID)
                {
                    return chest;
                }
            }

            return null;
        }

        protected override string GetDataStorageSaveName
        {
            get { return "crc"; }
        }

        public static SoccerCurrency SoccerInstance
        {
            get
            {
                // OnDestroy on any instance sets this flag, so from then on the getter logs a
                // warning and returns null instead of creating a new object.
                if (_applicationIsQuitting)
                {
                    Debug.LogWarningFormat(
                        "[Singleton] Instance '{0}' already destroyed on application quit. Won't create again - returning null.",
                        typeof(SoccerCurrency).Name);
                    return null;
                }

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = (SoccerCurrency)FindObjectOfType(typeof (SoccerCurrency));

                        // When more than one instance exists, an error is logged and the first one
                        // found is returned. It is not renamed or marked DontDestroyOnLoad.
                        if (FindObjectsOfType(typeof(SoccerCurrency)).Length > 1)
                        {
                            Debug.LogError("[Singleton] Something went really wrong " +
                                           " - there should never be more than 1 singleton!" 
                                           +" Reopenning the scene might fix it.");
                            return _instance;
                        }

                        if (_instance == null)
                        {
                            GameObject singleton = new GameObject();
                            _instance = singleton.AddComponent<SoccerCurrency>();
                            singleton.name = "(singleton) " + typeof(SoccerCurrency).Name;

                            DontDestroyOnLoad(_instance.gameObject);
                        }
                        else
                        {
                            // The prefix is added only when missing, so repeated lookups do not
                            // stack it.
                            if(! _instance.gameObject.name.Contains("(singleton)"))
                                _instance.gameObject.name = "(singleton) " + _instance.gameObject.name;

                            DontDestroyOnLoad(_instance.gameObject);
                        }
                    }

                    return _instance;
                }
            }
        }

        protected override void Awake()
        {
            // Calling the getter here registers this object, or one found earlier in the scene,
            // before the base setup runs.
            _instance = SoccerInstance;
            base.Awake();
        }

        public void OnDestroy()
        {
            // The flag is static and never cleared, so it stays set for the rest of the process.
            _applicationIsQuitting = true;
        }
    }
}
