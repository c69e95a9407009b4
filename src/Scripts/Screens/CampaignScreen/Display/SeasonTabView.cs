/*
 * Drives one season tab's look and interactivity. SetState swaps the background sprite, shows or
 * hides a status icon and enables or disables the button for the locked, unlocked and completed
 * states. SetSelected enlarges the tab, and GetLocalX gives its anchored x position. Both of these
 * share a RectTransform that is fetched and cached on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.CampaignScreen.Display
{
    public class SeasonTabView : MonoBehaviour
    {
        public Button Button;
        public Image Background;
        public Image StatusImage;

        [Space(5)]
        public Sprite LockedBackground;
        public Sprite UnlockedBackground;
        public Sprite CompletedBackground;

        [Space(5)]
        public Sprite LockedIcon;
        public Sprite CompletedIcon;

        /// <summary>
        /// Filled on first use by SetSelected or GetLocalX and not assigned anywhere else.
        /// </summary>
        private RectTransform _rectTransform;

        public enum State
        {
            Locked,
            Unlocked,
            Completed
        }

        /// <summary>
        /// Each reference is null-checked, so a tab missing its background, icon or button still
        /// gets the rest applied; a value outside the three states changes nothing.
        /// </summary>
        public void SetState(State state)
        {
            switch (state)
            {
                case State.Locked:
                    if (Background != null)
                    {
                        Background.sprite = LockedBackground;
                    }
                    if (StatusImage != null)
                    {
                        StatusImage.enabled = true;
                        StatusImage.sprite = LockedIcon;
                    }
                    if (Button != null)
                    {
                        // Disabling the Button component rather than the object keeps the tab
                        // visible while it stops taking clicks.
                        Button.enabled = false;
                    }
                    break;
                case State.Unlocked:
                    if (Background != null)
                    {
                        Background.sprite = UnlockedBackground;
                    }
                    if (StatusImage != null)
                    {
                        // Unlocked is the only state that hides the status icon.
                        StatusImage.enabled = false;
                    }
                    if (Button != null)
                    {
                        Button.enabled = true;
                    }
                    break;
                case State.Completed:
                    if (Background != null)
                    {
                        Background.sprite = CompletedBackground;
                    }
                    if (StatusImage != null)
                    {
                        StatusImage.enabled = true;
                        StatusImage.sprite = CompletedIcon;
                    }
                    if (Button != null)
                    {
                        // Completed tabs stay clickable, just like unlocked ones.
                        Button.enabled = true;
                    }
                    break;
            }
        }

        public void SetSelected(bool selected)
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            if (selected)
            {
                // Scales x and y by 1.2 and leaves z at 1, so a tab 100 units wide draws 120 wide;
                // deselecting restores scale 1.
                _rectTransform.localScale = new Vector3(1.2f, 1.2f, 1f);
            }
            else
            {
                _rectTransform.localScale = Vector3.one;
            }
        }

        public float GetLocalX()
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            // This is the anchoredPosition x, measured from the anchor reference point, not
            // localPosition.
            return _rectTransform.anchoredPosition.x;
        }
    }
}
