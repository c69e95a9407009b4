/*
 * Mirrors a bool onto an Animator bool parameter. A value set before Start is only stored, and
 * Start applies it once the parameter name has been hashed.
 */
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts.Core.Utils
{
    public class ActiveAnimationController : MonoBehaviour
    {
        public Animator Animator;
        public string ActiveParameter = "isActive";

        private bool _isActive;
        private int _activeParameterHash;
        private bool _started;

        public bool IsActive
        {
            get { return _isActive; }
            set { SetAnimationActive(value); }
        }

        void Start()
        {
            _activeParameterHash = Animator.StringToHash(ActiveParameter);
            _started = true;
            SetAnimationActive(_isActive);
        }

        /// <summary>
        /// The flag is stored on every call, but it reaches the Animator only after Start, because
        /// the hash is not set before then. With no Animator assigned, only the flag changes.
        /// </summary>
        private void SetAnimationActive(bool active)
        {
            if (Animator != null && _started)
			{
				Animator.SetBool(_activeParameterHash, active);
			}

            _isActive = active;
        }
    }
}
