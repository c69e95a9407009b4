using UnityEngine;

namespace Assets.Scripts.Core
{
    /// <summary>
    /// Base for the game's managers: one component of type T that lives across scene loads.
    /// Instance returns the one in the scene, or creates it on a new "(singleton)" object when none
    /// exists. Subclasses declare a protected constructor and set themselves up in Initialize,
    /// which runs once per component.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static readonly object _lock = new object();
        private static bool _applicationIsQuitting = false;

        private bool _isInitialized;

        public static T Instance
        {
            get
            {
                // Once any instance has been destroyed this stays true, and from then on no new
                // object is created; null is returned instead.
                if (_applicationIsQuitting)
                {
                    Debug.LogWarningFormat(
                        "[Singleton] Instance '{0}' already destroyed on application quit. Won't create again - returning null.",
                        typeof(T));
                    return null;
                }

                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = (T)FindObjectOfType(typeof(T));

                        // With more than one instance in the scene the first found is returned as
                        // it is, without being renamed, kept across scene loads or initialized.
                        if (FindObjectsOfType(typeof(T)).Length > 1)
                        {
                            Debug.LogError("[Singleton] Something went really wrong " +
                                           " - there should never be more than 1 singleton!" +
                                           " Reopenning the scene might fix it.");
                            return _instance;
                        }

                        // When none exists a new object is created and kept across scene loads.
                        // AddComponent runs its Awake, which initializes it.
                        if (_instance == null)
                        {
                            GameObject singleton = new GameObject("(singleton) " + typeof(T));
                            _instance = singleton.AddComponent<T>();

                            DontDestroyOnLoad(singleton);
                        }
                        else
                        {
                            KeepAcrossScenes(_instance);
                        }
                    }

                    // The scene's instance may be asked for before its own Awake has run (another
                    // object's Awake came first); it is initialized here in that case.
                    InitializeOnce(_instance);

                    return _instance;
                }
            }
        }

        protected virtual void Awake()
        {
            // The first instance to wake up becomes the one Instance returns, and is kept across
            // scene loads like one found by Instance.
            lock (_lock)
            {
                if (_instance == null && !_applicationIsQuitting)
                {
                    _instance = this as T;
                    KeepAcrossScenes(_instance);
                }
            }

            InitializeOnce(this);
        }

        /// <summary>
        /// Runs once per component: from its Awake, or from the first Instance access if that
        /// comes first. Overrides call base.Initialize().
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Any destruction, not only on quit, sets the quitting flag, so Instance never creates a
        /// ghost object from another object's OnDestroy or OnDisable while the game shuts down.
        /// </summary>
        protected virtual void OnDestroy()
        {
            _applicationIsQuitting = true;
        }

        #region Internal

        private static void KeepAcrossScenes(T instance)
        {
            if (!instance.gameObject.name.Contains("(singleton)"))
            {
                instance.gameObject.name = "(singleton) " + instance.gameObject.name;
            }

            // Only a root object can be kept across loads (the engine ignores a child); a
            // singleton placed under another object lives as long as that object's scene.
            if (instance.transform.parent == null)
            {
                DontDestroyOnLoad(instance.gameObject);
            }
        }

        private static void InitializeOnce(MonoBehaviour component)
        {
            Singleton<T> singleton = component as Singleton<T>;

            if (singleton == null || singleton._isInitialized)
            {
                return;
            }

            // Set before the call, so an Initialize that reads Instance does not run twice.
            singleton._isInitialized = true;
            singleton.Initialize();
        }

        #endregion Internal
    }
}
