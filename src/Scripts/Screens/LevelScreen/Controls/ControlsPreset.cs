/*
 * A ScriptableObject asset that holds one visual preset for each of five level control buttons and
 * applies them to RectTransforms the caller passes in. For each slot that is set, LoadControls
 * first applies the button preset to its transform. It then looks up a child by ChildIconName and,
 * if one is found, applies that preset's icon preset to the child. A null slot is skipped, and its
 * transform is left as it was.
 */
using UnityEngine;

namespace Assets.Scripts.Screens.LevelScreen.Controls
{
    [CreateAssetMenu(fileName = "ControlsPreset", menuName = "DorlaVia/Presets/Level Controls")]
    public class ControlsPreset : ScriptableObject
    {
        public string ID;
        public ControlButtonPreset LeftButton;
        public ControlButtonPreset RightButton;
        public ControlButtonPreset JumpButton;
        public ControlButtonPreset KickButton;
        public ControlButtonPreset AbilityButton;

        /// <summary>
        /// Name of the child searched for under each button to find its icon; a button without such
        /// a child gets only its own preset.
        /// </summary>
        public string ChildIconName = "Icon";

        public ControlsPreset() {
        }

        /// <summary>
        /// Each preset slot pairs with the argument in the same position, and for a non-null slot
        /// Find is called on that argument unchecked, so its transform must be supplied.
        /// </summary>
        public void LoadControls(RectTransform leftButton, RectTransform rightButton, RectTransform jumpButton, RectTransform kickButton, RectTransform abilityButton)
        {
            // Reused for each button in turn and reassigned before every read.
            RectTransform iconTransform;

            if (LeftButton != null)
            {
                LeftButton.LoadTo(leftButton);
                iconTransform = (RectTransform)leftButton.Find(ChildIconName);
                if (iconTransform != null)
                {
                    LeftButton.IconPreset.LoadTo(iconTransform);
                }
            }

            if (RightButton != null)
            {
                RightButton.LoadTo(rightButton);
                iconTransform = (RectTransform)rightButton.Find(ChildIconName);
                if (iconTransform != null)
                {
                    RightButton.IconPreset.LoadTo(iconTransform);
                }
            }

            if (JumpButton != null)
            {
                JumpButton.LoadTo(jumpButton);
                iconTransform = (RectTransform)jumpButton.Find(ChildIconName);
                if (iconTransform != null)
                {
                    JumpButton.IconPreset.LoadTo(iconTransform);
                }
            }

            if (KickButton != null)
            {
                KickButton.LoadTo(kickButton);
                iconTransform = (RectTransform)kickButton.Find(ChildIconName);
                if (iconTransform != null)
                {
                    KickButton.IconPreset.LoadTo(iconTransform);
                }
            }

            if (AbilityButton != null)
            {
                AbilityButton.LoadTo(abilityButton);
                iconTransform = (RectTransform)abilityButton.Find(ChildIconName);
                if (iconTransform != null)
                {
                    AbilityButton.IconPreset.LoadTo(iconTransform);
                }
            }
        }
    }
}
