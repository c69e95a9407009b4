/*
 * Extends the card tile with three visual states: active, regular and deactivated. Each state sets
 * the background objects and whether the button can be pressed. The class also shows or hides the
 * avatar and exposes the current card id.
 */
using UnityEngine;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class LabCardDisplay : CardDisplay
    {
        public GameObject ActiveBg;
        public GameObject NonActiveBg;
        public bool Activated;

        /// <summary>
        /// Uses Button.interactable, which is separate from the base Interactable property that
        /// toggles Button.enabled.
        /// </summary>
        public void SetToActive()
        {
            Activated = true;
            if (ActiveBg != null)
                ActiveBg.SetActive(true);

            if (Button != null)
                Button.interactable = false;
        }

        public void SetToRegularBg()
        {
            Activated = false;
            if (NonActiveBg != null)
                NonActiveBg.SetActive(false);

            if (ActiveBg != null)
                ActiveBg.SetActive(false);

            if (Button != null)
                Button.interactable = true;
        }

        /// <summary>
        /// Does not change Activated or ActiveBg.
        /// </summary>
        public void DeactivateDisplay()
        {
            if (NonActiveBg != null)
                NonActiveBg.SetActive(true);

            if (Button != null)
                Button.interactable = false;
        }

        public void ShowPlayerAvatar()
        {
            if (AvatarController != null)
                AvatarController.gameObject.SetActive(true);
        }

        public void HidePlayerAvatar()
        {
            if (AvatarController != null)
                AvatarController.gameObject.SetActive(false);
        }

        public Objects.LeveledCards.Presets.CardID GetCurrentCardId()
        {
            return CurrentCardID;
        }
    }
}
