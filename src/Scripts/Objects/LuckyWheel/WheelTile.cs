/*
 * Fills one tile of the lucky wheel from a WheelTileInfo. The controller supplies a per-reward
 * visual, and its background colour is applied for every reward. The reward kind then decides
 * which child elements to show. Coin, diamond, brick and sheild rewards show the count as a plain
 * number beside the visual's sprite. Rarecard, commoncard and spin rewards show the count as a
 * multiplier beside an image already set on the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Windows.LuckyWheel;

namespace Assets.Scripts.Objects.LuckyWheel
{
    public class WheelTile : MonoBehaviour
    {
        public Image Background;
        public Image CurrencyImage;
        public Image CommonCardImage;
        public Image RareCardImage;
        public Image SpinImage;
        public Text TextMultiple;
        public Text TextNumber;

        /// <summary>
        /// Looks the RectTransform up with GetComponent on every read rather than caching it; the
        /// setter stores nothing.
        /// </summary>
        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
            private set { }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Only ever activates elements and never hides any, so it relies on the optional texts and
        /// images starting inactive; a reward value with no case leaves just the background colour
        /// set.
        /// </summary>
        public void SetUp(WheelTileInfo info, LuckyWheelController controller)
        {
            var visual = controller.GetVisual(info.reward);
            Background.color = visual.BgColor;

            switch (info.reward)
            {
                case WheelCurrenci.coin:
                    this.TextNumber.gameObject.SetActive(true);
                    this.TextNumber.text = info.count.ToString();
                    this.CurrencyImage.gameObject.SetActive(true);
                    this.CurrencyImage.sprite = visual.Image;
                    break;
                case WheelCurrenci.diamond:
                    this.TextNumber.gameObject.SetActive(true);
                    this.TextNumber.text = info.count.ToString();
                    this.CurrencyImage.gameObject.SetActive(true);
                    this.CurrencyImage.sprite = visual.Image;
                    break;
                case WheelCurrenci.rarecard:
                    this.TextMultiple.gameObject.SetActive(true);
                    // Multiplier rewards format the count with a trailing x, so a count of 3 shows
                    // as "3x", and they use the fixed card image rather than the visual's sprite.
                    this.TextMultiple.text = info.count + "x";
                    this.RareCardImage.gameObject.SetActive(true);
                    break;
                case WheelCurrenci.commoncard:
                    this.TextMultiple.gameObject.SetActive(true);
                    this.TextMultiple.text = info.count + "x";
                    this.CommonCardImage.gameObject.SetActive(true);
                    break;
                case WheelCurrenci.brick:
                    this.TextNumber.gameObject.SetActive(true);
                    this.TextNumber.text = info.count.ToString();
                    this.CurrencyImage.gameObject.SetActive(true);
                    this.CurrencyImage.sprite = visual.Image;
                    break;
                case WheelCurrenci.sheild:
                    this.TextNumber.gameObject.SetActive(true);
                    this.TextNumber.text = info.count.ToString();
                    this.CurrencyImage.gameObject.SetActive(true);
                    this.CurrencyImage.sprite = visual.Image;
                    break;
                case WheelCurrenci.spin:
                    this.TextMultiple.gameObject.SetActive(true);
                    this.TextMultiple.text = info.count + "x";
                    this.SpinImage.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }
}
