/*
 * Destroys its GameObject on the first frame the ParticleSystem on it is no longer alive; with no
 * ParticleSystem found, Update does nothing.
 */
using UnityEngine;

namespace Assets.Main.src.app.components
{
    public class ParticleSystemAutoDestroy : MonoBehaviour
    {
        private ParticleSystem ps;

        public void Start()
        {
            ps = GetComponent<ParticleSystem>();
        }

        public void Update()
        {
            if (ps)
            {
                if (!ps.IsAlive())
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
