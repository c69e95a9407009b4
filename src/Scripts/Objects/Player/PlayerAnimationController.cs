/*
 * Drives a player's Animator and head tracking from a few flags. Parameter names are hashed once
 * in Awake. Each setter writes its value to the Animator only when that parameter's hash and the
 * Animator exist; otherwise it logs a warning and keeps the old flag. Every flag change then goes
 * through UpdateEnabledStates, which turns head tracking off during an emote and enables the
 * Animator only while animating.
 */
using UnityEngine;
using Assets.Scripts.Core.Graphic;

namespace Assets.Scripts.Objects.Player
{
    [RequireComponent(typeof(Animator))]
    public class PlayerAnimationController : MonoBehaviour
    {
        [Header("BallFollowing")]
        public LookAt2DController LookAt2DController;

        [Header("Controls")]
        [SerializeField] private bool _isSad;
        [SerializeField] private bool _isWaving;
        [SerializeField] private bool _isWavingHappy;

        [SerializeField] private bool _isHeadTracking = true;
        [SerializeField] private bool _isAnimating = true;

        private Animator _animator;

        [Header("Animation parameters")]
        public string AbsSpeedXParam = "absSpeedX";
        public string SpeedYParam = "speedY";
        public string SadParam = "sad";
        public string WavingParam = "wave";
        public string WavingHappyParam = "waveHappy";

        /// <summary>
        /// -1 marks a parameter whose name was left empty, so writes to it are skipped with a
        /// warning.
        /// </summary>
        private int _absSpeedXID = -1;
        private int _speedYID = -1;
        private int _sadID = -1;
        private int _wavingID = -1;
        private int _wavingHappyID = -1;

        public bool IsSad { get { return _isSad; } set { SetSad(value); } }
        public bool IsWaving { get { return _isWaving; } set { SetWave(value); } }
        public bool IsWavingHappy { get { return _isWavingHappy; } set { SetWaveHappy(value); } }

        public bool IsHeadTracking { get { return _isHeadTracking; } set { SetHeadTracking(value); } }
        public bool IsAnimating { get { return _isAnimating; } set { SetAnimating(value); } }

        /// <summary>
        /// Write-only: speeds go straight to the Animator and are not stored here.
        /// </summary>
        public float AbsSpeedX { set { SetSpeedX(value); } }
        public float SpeedY { set { SetSpeedY(value); } }

        // Use this for initialization
        void Awake()
        {
            // Awake does not push the serialized flags to the Animator or call
            // UpdateEnabledStates; they take effect only after a setter or SetStates runs.
            _animator = GetComponent<Animator>();

            if (!string.IsNullOrEmpty(AbsSpeedXParam))
                _absSpeedXID = Animator.StringToHash(AbsSpeedXParam);
            if (!string.IsNullOrEmpty(SpeedYParam))
                _speedYID = Animator.StringToHash(SpeedYParam);
            if (!string.IsNullOrEmpty(SadParam))
                _sadID = Animator.StringToHash(SadParam);
            if (!string.IsNullOrEmpty(WavingParam))
                _wavingID = Animator.StringToHash(WavingParam);
            if (!string.IsNullOrEmpty(WavingHappyParam))
                _wavingHappyID = Animator.StringToHash(WavingHappyParam);
        }

        /// <summary>
        /// Sets all three emote flags in one call. With no Animator it skips them silently and only
        /// refreshes the enabled states, and a missing parameter leaves that one flag unchanged.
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
                    Debug.LogWarning("Either \"Sad\" parmeter is not found or animator reference is null!");

                if (_wavingID != -1)
                {
                    _isWaving = isWaving;
                    _animator.SetBool(_wavingID, _isWaving);
                }
                else
                    Debug.LogWarning("Either \"Waving\" parmeter is not found or animator reference is null!");

                if (_wavingHappyID != -1)
                {
                    _isWavingHappy = isWavingHappy;
                    _animator.SetBool(_wavingHappyID, _isWavingHappy);
                }
                else
                    Debug.LogWarning("Either \"WavingHappy\" parmeter is not found or animator reference is null!");
            }

            UpdateEnabledStates();
        }

        /// <summary>
        /// Logs a warning on every call while the parameter or Animator is missing, so callers that
        /// set speed often will log just as often.
        /// </summary>
        void SetSpeedX(float value)
        {
            if (_absSpeedXID != -1 && _animator != null)
                _animator.SetFloat(_absSpeedXID, value);
            else
                Debug.LogWarning("Either \"SpeedXParam\" parmeter is not found or animator reference is null!");
        }
        void SetSpeedY(float value)
        {
            if (_speedYID != -1 && _animator != null)
                _animator.SetFloat(_speedYID, value);
            else
                Debug.LogWarning("Either \"SpeedYParam\" parmeter is not found or animator reference is null!");
        }

        void SetSad(bool value)
        {
            if (_sadID != -1 && _animator != null)
            {
                _isSad = value;
                _animator.SetBool(_sadID, _isSad);
            }
            else
                Debug.LogWarning("Either \"Sad\" parmeter is not found or animator reference is null!");

            UpdateEnabledStates();
        }

        void SetWave(bool value)
        {
            if (_wavingID != -1 && _animator != null)
            {
                _isWaving = value;
                _animator.SetBool(_wavingID, _isWaving);
            }
            else
                Debug.LogWarning("Either \"Waving\" parmeter is not found or animator reference is null!");

            UpdateEnabledStates();
        }

        void SetWaveHappy(bool value)
        {
            if (_wavingHappyID != -1 && _animator != null)
            {
                _isWavingHappy = value;
                _animator.SetBool(_wavingHappyID, _isWavingHappy);
            }
            else
                Debug.LogWarning("Either \"WavingHappy\" parmeter is not found or animator reference is null!");

            UpdateEnabledStates();
        }

        /// <summary>
        /// Animating and head-tracking flags are stored unconditionally, since they need no
        /// Animator parameter.
        /// </summary>
        void SetAnimating(bool value)
        {
            _isAnimating = value;

            UpdateEnabledStates();
        }

        void SetHeadTracking(bool value)
        {
            _isHeadTracking = value;

            UpdateEnabledStates();
        }

        /// <summary>
        /// An emote only counts while animating. With head tracking, waving and animating all on,
        /// the look-at controller is disabled; turning animating off re-enables it and disables the
        /// Animator.
        /// </summary>
        void UpdateEnabledStates()
        {
            if (LookAt2DController != null)
            {
                var isEmoting = _isAnimating && (_isSad || _isWaving || _isWavingHappy);
                LookAt2DController.enabled = _isHeadTracking && !isEmoting;
            }

            if (_animator != null)
                _animator.enabled = _isAnimating;
        }
    }
}
