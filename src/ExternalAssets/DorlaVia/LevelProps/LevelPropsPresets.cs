using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Objects.LevelObjects;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.LevelProps
{
    /// <summary>
    /// Holds the prop and obstacle prefab of each LevelObjectID and places the ones a level asks
    /// for. The props of the previous level are removed first; IDs without a prefab are skipped.
    /// </summary>
    public class LevelPropsPresets : Singleton<LevelPropsPresets>
    {
        [Serializable]
        public class LevelProp
        {
            public LevelObjectID ID;
            public GameObject Prefab;
        }

        public List<LevelProp> Props = new List<LevelProp>();

        private readonly List<GameObject> _instantiated = new List<GameObject>();

        protected LevelPropsPresets() { }

        /// <summary>
        /// A null list only clears the previous props.
        /// </summary>
        public void InstantiateLevelObjects(List<LevelObjectID> levelObjects)
        {
            for (int i = 0; i < _instantiated.Count; i++)
            {
                if (_instantiated[i] != null)
                {
                    Destroy(_instantiated[i]);
                }
            }
            _instantiated.Clear();

            if (levelObjects == null)
            {
                return;
            }

            foreach (LevelObjectID id in levelObjects)
            {
                LevelProp prop = Props.Find(p => p.ID == id);
                if (prop != null && prop.Prefab != null)
                {
                    _instantiated.Add(Instantiate(prop.Prefab));
                }
            }
        }
    }
}
