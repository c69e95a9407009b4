/*
 * Shows a signed stat difference in a Text component, coloured by its sign and hidden when the
 * difference is zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.AlbumScreen
{
    [RequireComponent(typeof(Text))]
    public class QualityAdditionController : MonoBehaviour
    {
        public Color ColorPlus;
        public Color ColorMinus;

        [Space(5)]
        private Text _qualityAdditionText;

        private void Awake()
        {
            _qualityAdditionText = GetComponent<Text>();
        }

        /// <summary>
        /// 15 shows "+15" in ColorPlus. -7 shows "-7" in ColorMinus, because ToString supplies the
        /// minus sign. 0 deactivates the object, which is how callers hide it.
        /// </summary>
        public void SetAddition(int addition)
        {
            if(addition == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }

            if(addition > 0)
            {
                _qualityAdditionText.color = ColorPlus;
                _qualityAdditionText.text = "+" + addition;
            }
            else
            {
                _qualityAdditionText.color = ColorMinus;
                _qualityAdditionText.text = addition.ToString();
            }
        }
    }
}
