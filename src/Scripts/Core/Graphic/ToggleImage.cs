using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// An Image that shows OnSprite while the state is on and OffSprite while it is off. Without
    /// a TargetImage set, the Image on the same object is used.
    /// </summary>
    public class ToggleImage : ToggleDisplays
    {
        public Image TargetImage;
        public Sprite OnSprite;
        public Sprite OffSprite;

        [SerializeField]
        private bool _state;

        public bool State
        {
            get { return _state; }
            set { SetState(value); }
        }

        protected virtual void Awake()
        {
            if (TargetImage == null)
            {
                TargetImage = GetComponent<Image>();
            }

            // Shows the state the object was set up with.
            UpdateImage();
        }

        public override void SetState(bool state)
        {
            _state = state;
            UpdateImage();
        }

        private void UpdateImage()
        {
            if (TargetImage != null)
            {
                TargetImage.sprite = _state ? OnSprite : OffSprite;
            }
        }
    }
}
