/*
 * Holds the serializable, inspector-editable settings for a confirmation dialog: an icon sprite,
 * coloured term selectors for the title, body and the Yes and No buttons, an enable flag and fill
 * colour for each button, and the side on which the Yes button is placed.
 */
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Utils.I2Utils;
using System;
using UnityEngine;

namespace Assets.Scripts.Windows
{
    [Serializable]
    public class ConfirmationWndSetup
    {
        /// <summary>
        /// Side for the Yes button; the field default below puts it on the right.
        /// </summary>
        public enum Position
        {
            Left,
            Right
        }

        public Sprite IconSprite;

        public I2ColoredTermSelector TitleTerm = new I2ColoredTermSelector(false, Color.white, false, Color.black);

        public I2ColoredTermSelector MainTextTerm = new I2ColoredTermSelector(false, Color.black, false, ColorHelper.ConvertStringToColor("CACACAFF"));

        [Header("Buttons")]
        public Position YesButtonPosition = Position.Right;
        [Space(5)]
        public bool YesEnabled = true;
        public I2ColoredTermSelector YesTerm = new I2ColoredTermSelector(true, ColorHelper.ConvertStringToColor("325800FF"), true, ColorHelper.ConvertStringToColor("D7FF7CDA"));
        public Color YesButtonColor = ColorHelper.ConvertStringToColor("98E800FF");
        [Space(5)]
        public bool NoEnabled = true;
        public I2ColoredTermSelector NoTerm = new I2ColoredTermSelector(true, ColorHelper.ConvertStringToColor("4F1500FF"), true, ColorHelper.ConvertStringToColor("FFAA7CDA"));
        public Color NoButtonColor = ColorHelper.ConvertStringToColor("FF6400FF");
    }
}
