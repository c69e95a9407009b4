using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Graphic
{
    /// <summary>
    /// Shows the loading progress on the loader screen, as a filled bar and as a percentage
    /// text; either may be left unset.
    /// </summary>
    public class LoaderDisplay : MonoBehaviour
    {
        public Image ProgressBar;
        public Text PercentageText;

        /// <summary>
        /// Progress from 0 to 1; for example 0.456 fills the bar to 0.456 and writes "45%".
        /// </summary>
        public void SetPercentage(float progress)
        {
            progress = Mathf.Clamp01(progress);

            if (ProgressBar != null)
            {
                ProgressBar.fillAmount = progress;
            }

            if (PercentageText != null)
            {
                PercentageText.text = Mathf.FloorToInt(progress * 100f) + "%";
            }
        }
    }
}
