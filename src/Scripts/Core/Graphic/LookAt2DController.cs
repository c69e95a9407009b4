using UnityEngine;

namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// Tilts this transform about z toward Target (the head follows the ball up and down), within
    /// MinAngle..MaxAngle. Disabling it leaves the last rotation.
    /// </summary>
    public class LookAt2DController : MonoBehaviour
    {
        public Transform Target;
        public float MinAngle = -45f;
        public float MaxAngle = 45f;
        /// <summary>
        /// Rotation used by LookDown, for example while the player is stunned.
        /// </summary>
        public float LookDownAngle = -30f;

        private void Update()
        {
            if (Target == null)
            {
                return;
            }

            Vector3 diff = Target.position - transform.position;
            float angle = Mathf.Atan2(diff.y, Mathf.Abs(diff.x)) * Mathf.Rad2Deg;
            transform.localRotation = Quaternion.Euler(0, 0, Mathf.Clamp(angle, MinAngle, MaxAngle));
        }

        public void LookDown()
        {
            transform.localRotation = Quaternion.Euler(0, 0, LookDownAngle);
        }
    }
}
