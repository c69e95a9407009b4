/*
 * Deactivates its own game object after a countdown. Each start cancels any running countdown, so
 * only one runs at a time, and disabling the object cancels it too.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Core.Utils
{
    public class SelfDeactivation : MonoBehaviour
    {
        public int TimeToDeactivate = 3;

        private Coroutine _deactivation;

        private void OnDisable()
        {
            StopDeactivation();
        }

        /// <summary>
        /// Returns the number of seconds used, which is always the current default.
        /// </summary>
        public int StartDefaultTimer()
        {
            StopDeactivation();
            _deactivation = StartCoroutine(SelfDeactivate());
            return TimeToDeactivate;
        }

        /// <summary>
        /// StartCoroutine runs SelfDeactivate up to its first yield, so the WaitForSeconds already
        /// holds the new value before the default is restored. For example, StartTimer(5) with a
        /// default of 3 waits 5 seconds and leaves TimeToDeactivate at 3.
        /// </summary>
        public void StartTimer(int seconds)
        {
            StopDeactivation();
            int defaultTime = TimeToDeactivate;
            TimeToDeactivate = seconds;
            _deactivation = StartCoroutine(SelfDeactivate());
            TimeToDeactivate = defaultTime;
        }

        private void StopDeactivation()
        {
            if (_deactivation != null)
            {
                StopCoroutine(_deactivation);
                _deactivation = null;
            }
        }

        private IEnumerator SelfDeactivate()
        {
            yield return new WaitForSeconds(TimeToDeactivate);
            gameObject.SetActive(false);
        }
    }
}
