/*
 * Marks this object in Awake so it survives scene loads.
 */
using UnityEngine;

namespace Assets.Scripts.Core.Utils
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(this);
        }
    }
}
