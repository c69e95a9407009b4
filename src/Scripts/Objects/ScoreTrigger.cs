using System;
using UnityEngine;

namespace Assets.Scripts.Objects
{
    /// <summary>
    /// Trigger inside a goal. Raises OnTriggered when the ball enters it; anything else passing
    /// through is ignored.
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class ScoreTrigger : MonoBehaviour
    {
        public event Action OnTriggered;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Ball") && OnTriggered != null)
            {
                OnTriggered();
            }
        }
    }
}
