/*
 * Turns Unity input into player controls. Think reads one horizontal axis and three buttons whose
 * names come from configurable prefixes, optionally followed by the input channel number, and
 * passes the resulting flags to PlayerControls.SetAll. The built names are not serialized, so they
 * are rebuilt lazily on the first Think and again whenever InputChannel is set.
 */
using UnityEngine;

namespace Assets.Scripts.AI.Soccer
{
    [CreateAssetMenu(fileName = "ManualBrain", menuName = "DorlaVia/PlayerAI/Manual Brain")]
    public class ManualBrain : BaseSoccerBrain
    {
        [SerializeField]
        private int _inputChannel = 1;
        /// <summary>
        /// Setting this rebuilds the action names immediately; writing _inputChannel directly would
        /// leave the cached names on the old channel.
        /// </summary>
        public int InputChannel
        {
            get
            {
                return _inputChannel;
            }
            set
            {
                _inputChannel = value;
                UpdateActionNames();
            }
        }
        public string HorizontalAxisPrefix = "Horz";
        /// <summary>
        /// Despite its name, this prefix is used for the jump button.
        /// </summary>
        public string VerticalAxisPrefix = "Jump";
        public string KickInputPrefix = "Fire";
        public string AbilityInputPrefix = "Ability";
        public bool AddChannelSuffix = true;

        /// <summary>
        /// These are not saved with the asset, so after loading _initialized is false and Think
        /// rebuilds the names before using them.
        /// </summary>
        [System.NonSerialized]
        private bool _initialized;
        [System.NonSerialized]
        private string _abilityActionName;
        [System.NonSerialized]
        private string _jumpActionName;
        [System.NonSerialized]
        private string _moveActionName;
        [System.NonSerialized]
        private string _kickActionName;

        public override void Initialize(IPlayerInteligence playerInteligence, params object[] additionalData)
        {
            Initialize();
        }

        public override void Think(IPlayerInteligence playerInteligence, params object[] additionalData)
        {
            if (!_initialized)
            {
                Initialize();
            }
            // The raw axis has no smoothing; only its sign matters, so any negative value means
            // left and any positive value means right.
            float horizontalForce = Input.GetAxisRaw(_moveActionName);

            bool left = horizontalForce < 0f;
            bool right = horizontalForce > 0f;
            // Jump is true while the button is held, whereas kick and ability are true only on the
            // frame the button goes down.
            bool jump = Input.GetButton(_jumpActionName);
            bool kick = Input.GetButtonDown(_kickActionName);
            bool ability = Input.GetButtonDown(_abilityActionName);

            playerInteligence.PlayerControls.SetAll(left, right, jump, kick, ability);
        }

        private void Initialize()
        {
            UpdateActionNames();

            _initialized = true;
        }

        /// <summary>
        /// With AddChannelSuffix on, the prefix and channel are joined; for example "Fire" and
        /// channel 2 give "Fire2". With it off, the prefixes are used unchanged and the channel is
        /// ignored.
        /// </summary>
        private void UpdateActionNames()
        {
            if (AddChannelSuffix)
            {
                _moveActionName = string.Format("{0}{1}", HorizontalAxisPrefix, InputChannel);
                _jumpActionName = string.Format("{0}{1}", VerticalAxisPrefix, InputChannel);
                _kickActionName = string.Format("{0}{1}", KickInputPrefix, InputChannel);
                _abilityActionName = string.Format("{0}{1}", AbilityInputPrefix, InputChannel);
            }
            else
            {
                _moveActionName = HorizontalAxisPrefix;
                _jumpActionName = VerticalAxisPrefix;
                _kickActionName = KickInputPrefix;
                _abilityActionName = AbilityInputPrefix;
            }
        }
    }
}
