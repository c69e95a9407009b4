/*
 * Wraps an Animator that has three bool parameters (sad, waving, happy waving) and adds an on/off
 * switch. Awake converts the configured parameter names to hash IDs, and a name left empty keeps
 * its ID at -1. For a parameter with ID -1, or when there is no animator, the setters log a
 * warning and do not store the new value. Every setter ends by setting Animator.enabled to match
 * IsAnimating, so turning animation off freezes the current pose rather than clearing the bools.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.Player
{
    [RequireComponent(typeof(Animator))]
    public class PlayerUIAnimationController : MonoBehaviour
    {    
        #region Animation parameters
        /// <summary>
        /// The names are read only in Awake, so changing them later has no effect on which
        /// parameters are driven.
        /// </summary>
        [Header("Animation parameters")]
        public string SadParam = "sad";
        public string WavingParam = "wave";
        public string WavingHappyParam = "waveHappy";
        #endregion 
    
        #region Controls
        [Header("Controls")]
        [SerializeField]
        private bool _isSad;
    
        [SerializeField]
        private bool _isWaving;

        [SerializeField]
        private bool _isWavingHappy;

        /// <summary>
        /// Applied to Animator.enabled only when a setter runs, not in Awake, so the Animator's own
        /// enabled state holds until the first set.
        /// </summary>
        [SerializeField]
        private bool _isAnimating = true;
    
        private Animator _animator;
        #endregion

        #region Parameter IDs
        /// <summary>
        /// -1 marks a parameter with no configured name, and the setters test for it before
        /// touching the animator.
        /// </summary>
        private int _sadID = -1;
        private int _wavingID = -1;
        private int _wavingHappyID = -1;
        #endregion

        #region Properties
        public bool IsSad 
        {
            get { return _isSad; }
            set { SetSad(value); }
        }

        public bool IsWaving 
        {
            get { return _isWaving; }
            set { SetWave(value); }
        }

        public bool IsWavingHappy 
        {
            get { return _isWavingHappy; }
            set { SetWaveHappy(value); }
        }

        public bool IsAnimating 
        {
            get { return _isAnimating; }
            set { SetAnimating(value); }
        }
        #endregion

        private void Awake()
        {
            _animator = GetComponent<Animator>();

            if (!string.IsNullOrEmpty(SadParam))
            {
                _sadID = Animator.StringToHash(SadParam);
            }

            if (!string.IsNullOrEmpty(WavingParam))
            {
                _wavingID = Animator.StringToHash(WavingParam);
            }

            if (!string.IsNullOrEmpty(WavingHappyParam))
            {
                _wavingHappyID = Animator.StringToHash(WavingHappyParam);
            }
        }

        /// <summary>
        /// Sets all three bools in one call and logs one warning per missing parameter. With a null
        /// animator nothing is stored and no warning is logged.
        /// </summary>
        public void SetStates(bool isSad, bool isWaving, bool isWavingHappy)
        {
            if (_animator != null)
            {
                if (_sadID != -1)
                {
                    _isSad = isSad;
                    _animator.SetBool(_sadID, _isSad);
                }
                else
                {
                    Debug.LogWarning("Either \"Sad\" parmeter is not found or animator reference is null!");
                }

                if (_wavingID != -1)
                {
                    _isWaving = isWaving;
                    _animator.SetBool(_wavingID, _isWaving);
                }
                else
                {
                    Debug.LogWarning("Either \"Waving\" parmeter is not found or animator reference is null!");
                }

                if (_wavingHappyID != -1)
                {
                    _isWavingHappy = isWavingHappy;
                    _animator.SetBool(_wavingHappyID, _isWavingHappy);
                }
                else
                {
                    Debug.LogWarning("Either \"WavingHappy\" parmeter is not found or animator reference is null!");
                }
            }

            UpdateEnabledStates();
        }

        /// <summary>
        /// When the set is skipped, the field keeps its old value, so IsSad still reports the
        /// previous state.
        /// </summary>
        private void SetSad(bool value)
        {
            if (_sadID != -1 && _animator != null)
            {
                _isSad = value;
                _animator.SetBool(_sadID, _isSad);
            }
            else
            {
                Debug.LogWarning("Either \"Sad\" parmeter is not found or animator reference is null!");
            }

            UpdateEnabledStates();
        }
        
        private void SetWave(bool value)
        {
            if (_wavingID != -1 && _animator != null)
            {
                _isWaving = value;
                _animator.SetBool(_wavingID, _isWaving);
            }
            else
            {
                Debug.LogWarning("Either \"Waving\" parmeter is not found or animator reference is null!");
            }

            UpdateEnabledStates();
        }
        
        private void SetWaveHappy(bool value)
        {
            if (_wavingHappyID != -1 && _animator != null)
            {
                _isWavingHappy = value;
                _animator.SetBool(_wavingHappyID, _isWavingHappy);
            }
            else
            {
                Debug.LogWarning("Either \"WavingHappy\" parmeter is not found or animator reference is null!");
            }

            UpdateEnabledStates();
        }

        private void SetAnimating(bool value)
        {
            _isAnimating = value;
            UpdateEnabledStates();
        }

        /// <summary>
        /// Every setter ends here, even when the value itself was not applied.
        /// </summary>
        private void UpdateEnabledStates()
        {
            if (_animator != null)
            {
                _animator.enabled = _isAnimating;
            }
        }
    }
}
