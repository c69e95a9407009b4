/*
 * Shows one stat row of the card detail panel: a numeric value, an upgrade gain passed to a
 * QualityAdditionController, and an optional highlight image. Each setter skips its part when that
 * reference is unassigned.
 */
using Assets.Scripts.Screens.AlbumScreen;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.LeveledCards
{
    public class CardDetailStat : MonoBehaviour
    {
        public Text Value;
        public QualityAdditionController QualityAddition;
        public Image StatHighlighter;

        #region MonoBehaviour methods

        private void Start()
        {

        }

        private void Update()
        {

        }

        #endregion

        #region Public methods

        public void SetValue(int val)
        {
            if (Value != null)
            {
                Value.text = val.ToString();
            }
        }

        /// <summary>
        /// A gain of 0 is passed through like any other value; the addition controller decides how
        /// to show it.
        /// </summary>
        public void SetAddition(int addition)
        {
            if (QualityAddition != null)
            {
                QualityAddition.SetAddition(addition);
            }
        }

        public void HighlightStat()
        {
            if (StatHighlighter != null)
            {
                StatHighlighter.gameObject.SetActive(true);
            }
        }

        #endregion
    }
}
