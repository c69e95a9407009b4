/*
 * Hides the referenced GameObject whenever this component is enabled, then reactivates it after
 * Delay seconds of real time, regardless of Time.timeScale.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class DelayedObject : MonoBehaviour
    {
        public float    Delay = 3.0f;
        public GameObject GameObject;

        private void OnEnable()
        {
            GameObject.SetActive(false);
            StartCoroutine(CountdownCoroutine(Delay));
        }

        private IEnumerator CountdownCoroutine(float duration)
        {
            yield return new WaitForSecondsRealtime(duration);
            GameObject.SetActive(true);
        }
    }
}
