using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utils.I2Utils
{
    /// <summary>
    /// A term with the colours its text is shown in: Color for the text and SecondaryColor for
    /// the text's Outline, each used only when its Use flag is set.
    /// </summary>
    [Serializable]
    public class I2ColoredTermSelector : I2TermSelector
    {
        public bool UseColor;
        public Color Color;
        public bool UseSecondaryColor;
        public Color SecondaryColor;

        public I2ColoredTermSelector()
        {
        }

        public I2ColoredTermSelector(bool useColor, Color color, bool useSecondaryColor, Color secondaryColor)
        {
            UseColor = useColor;
            Color = color;
            UseSecondaryColor = useSecondaryColor;
            SecondaryColor = secondaryColor;
        }

        /// <summary>
        /// Applies the colours in use to the text and, when it has one, to its Outline; a colour
        /// not in use leaves what the text had.
        /// </summary>
        public void UpdateColor(Text text)
        {
            if (text == null)
            {
                return;
            }

            if (UseColor)
            {
                text.color = Color;
            }

            if (UseSecondaryColor)
            {
                Outline outline = text.GetComponent<Outline>();
                if (outline != null)
                {
                    outline.effectColor = SecondaryColor;
                }
            }
        }
    }
}
