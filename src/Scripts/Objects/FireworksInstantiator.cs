using UnityEngine;

namespace Assets.Scripts.Objects
{
    /// <summary>
    /// Spawns a firework effect at each spawn point (or at itself): a small one after a goal and a
    /// big one on a win. Each effect is destroyed after LifeTime seconds.
    /// </summary>
    public class FireworksInstantiator : MonoBehaviour
    {
        public GameObject SmallFireworksPrefab;
        public GameObject BigFireworksPrefab;
        public Transform[] SpawnPoints;
        public float LifeTime = 3f;

        public void CreateFireworks(bool big)
        {
            GameObject prefab = big ? BigFireworksPrefab : SmallFireworksPrefab;
            if (prefab == null)
            {
                return;
            }

            if (SpawnPoints == null || SpawnPoints.Length == 0)
            {
                Destroy(Instantiate(prefab, transform.position, Quaternion.identity, transform), LifeTime);
                return;
            }

            for (int i = 0; i < SpawnPoints.Length; i++)
            {
                Destroy(Instantiate(prefab, SpawnPoints[i].position, Quaternion.identity, transform), LifeTime);
            }
        }
    }
}
