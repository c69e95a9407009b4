/*
 * Shows an AbilityCharger's charge as a fill on the ability icon and background, with a spark
 * marker riding the fill edge. The charger's signals drive it: an ability change swaps the icon
 * sprites, and each charge update either advances the fill by Progress or, once Ready, fills it
 * fully, sets Charged, shows the blinking image and flashes the selector for one second.
 * OnButtonClick uses up the charge by emptying both fills. The listeners exist only while the
 * component is enabled.
 */
using Assets.Scripts.Core;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Objects;
using Assets.Scripts.Utils;
using Assets.Scripts.Windows;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Buttons
{
	public class AbilityButton : MonoBehaviour
	{
		public AbilityCharger AbilityCharger;
		public Image GreyIconImage;
		public Image ColoredBgImage;
		public Image IconImage;
		public Image SparkSlider;
		public Image BlinkingImage;
		public GameObject Selector;
		public float Cooldown = 5f;
		public float EdgeMargin = 50f;

		/// <summary>
		/// Set only when the charger reports Ready and cleared by OnButtonClick; while it is false,
		/// a click has no effect.
		/// </summary>
		public bool Charged { get; private set; }

		private void Start()
		{
			Charged = false;
		}

		private void OnEnable()
		{
			if (AbilityCharger != null)
			{
				AbilityCharger.OnChargeUpdateSignal.AddListener(OnChargeChange);
				AbilityCharger.OnAbilityChangeSignal.AddListener(OnAbilityChange);

				// Syncs the sprites at once when the charger already holds an ability; otherwise
				// they stay unset until the next ability change signal.
				if (AbilityCharger.Ability != null)
				{
					OnAbilityChange(AbilityCharger);
				}
			}
		}

		private void OnDisable()
		{
			if (AbilityCharger != null)
			{
				AbilityCharger.OnChargeUpdateSignal.RemoveListener(OnChargeChange);
				AbilityCharger.OnAbilityChangeSignal.RemoveListener(OnAbilityChange);
			}
		}

		public void DisableButton()
		{
			GetComponent<Core.PointerDownListener>().enabled = false;
			GetComponent<Button>().interactable = false;
			// Half alpha dims the icon and spark while keeping their RGB; EnableButton puts alpha
			// back to 1.
			IconImage.color = new Color(IconImage.color.r, IconImage.color.g, IconImage.color.b, 0.5f);
			SparkSlider.color = new Color(SparkSlider.color.r, SparkSlider.color.g, SparkSlider.color.b, 0.5f);
		}

		public void EnableButton()
		{
			GetComponent<Core.PointerDownListener>().enabled = true;
			GetComponent<Button>().interactable = true;
			IconImage.color = new Color(IconImage.color.r, IconImage.color.g, IconImage.color.b, 1f);
			SparkSlider.color = new Color(SparkSlider.color.r, SparkSlider.color.g, SparkSlider.color.b, 1f);
		}

		public void OnButtonClick()
		{
			if (Charged)
			{
				ColoredBgImage.fillAmount = 0f;
				IconImage.fillAmount = 0f;
				Charged = false;
				if (BlinkingImage != null)
				{
					BlinkingImage.gameObject.SetActive(false);
				}
			}
		}

		private void OnAbilityChange(AbilityCharger charger)
		{
			if (GreyIconImage)
			{
				GreyIconImage.sprite = charger.Ability.ButtonSprite;
			}

			if (IconImage)
			{
				IconImage.sprite = charger.Ability.ButtonSprite;
			}
		}

		private void OnChargeChange(AbilityCharger charger)
		{
		    // This reads the fill left by the previous update, before this call changes it, so the
		    // spark shows or hides one update behind the fill.
		    if (IconImage.fillAmount == 0f)
		    {
		        SparkSlider.gameObject.SetActive(false);
            }
		    else
		    {
		        SparkSlider.gameObject.SetActive(true);
            }
            if (charger.Ready)
			{
				Selector.gameObject.SetActive(true);
				StartCoroutine(WaitAndHideSelector());

			    SparkSlider.gameObject.SetActive(false);

				ColoredBgImage.fillAmount = 1f;
				IconImage.fillAmount = 1f;
				Charged = true;
				if (BlinkingImage != null)
				{
					BlinkingImage.gameObject.SetActive(true);
				}
			}
			else
			{
				RectTransform tSparkRect = SparkSlider.GetComponent<RectTransform>();
				RectTransform tIconRect = IconImage.GetComponent<RectTransform>();

				float fillStatus = charger.Progress;
				// Lerp(0, 1, p) returns p clamped to 0..1, so a Progress outside that range still
				// gives a valid fill.
				ColoredBgImage.fillAmount = Mathf.Lerp(0, 1, fillStatus);
				IconImage.fillAmount = Mathf.Lerp(0, 1, fillStatus);
				// Puts the spark at the top of the filled part, e.g. fill 0.5, icon height 200 and
				// EdgeMargin 50 give local y = 0.5 * 200 - 50 = 50.
				tSparkRect.localPosition = new Vector2(tSparkRect.localPosition.x, IconImage.fillAmount * tIconRect.rect.height - EdgeMargin);
			}
		}

		private IEnumerator WaitAndHideSelector()
		{
			yield return new WaitForSeconds(1f);
			Selector.SetActive(false);
		}
	}
}
