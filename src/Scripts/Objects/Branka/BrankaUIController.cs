/*
 * UI counterpart of the goal height display. A clamped 0..1 ratio sets, in UI units, the anchored
 * positions and heights of the front and back RectMask2D areas, the shadow's X scale and the
 * arrow's height. It also mirrors the display horizontally, swaps the arrow sprite between green
 * and red, and fires red or green triggers on an optional Animator. Awake caches the rect
 * transforms used by SetInverted and UpdateGraphic, so those steps skip them until Awake has run.
 */
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Objects.Branka
{
	public class BrankaUIController : MonoBehaviour
	{
		public bool IsInverted;

		[Header("Mask")]
		public RectMask2D FrontMask;

		public RectMask2D BackMask;

		[Header("Image (Under Mask)")]
		public Image FrontImage;

		public Image BackImage;
		public float MinHeight;

		[Header("Arrow")]

		public Image ArrowImage;
		public Sprite GreenArrowImage;
		public Sprite RedArrowImage;
		private RectTransform _arrowTransform;

		[Header("Shadow")]
		public RectTransform ShadowTransform;

		public float OffsetGraphicTop = 27;
		public float OffsetBackFrontVertical = 13;

		public float MaxHeight = 295;

		public float MinShadowScale = 0.8f;
		public float MaxShadowScale = 1.3f;

		private RectTransform _frontRectTransform;
		private RectTransform _backRectTransform;
		private Animator _brankaAnimator;

		[Range(0, 1)]

		[SerializeField]
		[Space(10)]
		private float _heightRatio = 1;

		public float HeightRatio
		{
			get { return _heightRatio; }
			set { SetHeightRatio(value); }
		}

		private void Awake()
		{
			_brankaAnimator = GetComponent<Animator>();

			if (FrontMask)
			{
				_frontRectTransform = FrontMask.rectTransform;
			}

			if (BackMask)
			{
				_backRectTransform = BackMask.rectTransform;
			}

			if (ArrowImage)
			{
				_arrowTransform = ArrowImage.rectTransform;
			}

			// Runs after the caches above are filled, so the serialized IsInverted also flips the
			// masks.
			SetInverted(IsInverted);
		}

		public void SetArrowColor(bool isGreen)
		{
			if (ArrowImage != null)
			{
				if (isGreen)
				{
					ArrowImage.sprite = GreenArrowImage;
				}
				else
				{
					ArrowImage.sprite = RedArrowImage;
				}
			}
		}

		public void BlinkRed()
		{
			if (_brankaAnimator != null)
			{
				// The trigger name must match a parameter of the Animator's controller; without an
				// Animator this does nothing.
				_brankaAnimator.SetTrigger("red");
			}
		}

		public void BlinkGreen()
		{
			if (_brankaAnimator != null)
			{
				_brankaAnimator.SetTrigger("green");
			}
		}

		[ShowAsButton("Set max height to sprite height minus OffsetGraphicTop and OffsetBackFrontVertical")]
		public void SetMaxHeightToSpriteHeight()
		{
			// Makes the front mask exactly the sprite's rect height at ratio 1, since
			// (spriteHeight - top - vertical) + top + vertical = spriteHeight.
			MaxHeight = FrontImage.sprite.rect.height - (OffsetGraphicTop + OffsetBackFrontVertical);
			UpdateGraphic();
		}

		public void SetInverted(bool inverted)
		{
			// Each X scale is set to plus or minus 1 outright rather than multiplied, so repeated
			// calls with the same value don't toggle.
			float xMultiplier = inverted ? -1 : 1;
			transform.localScale = transform.localScale.WithX(xMultiplier);
			if (_frontRectTransform)
			{
				_frontRectTransform.localScale = _frontRectTransform.localScale.WithX(xMultiplier);
			}

			if (_backRectTransform)
			{
				_backRectTransform.localScale = _backRectTransform.localScale.WithX(xMultiplier);
			}

			if (FrontImage)
			{
				FrontImage.rectTransform.localScale = FrontImage.rectTransform.localScale.WithX(xMultiplier);
			}

			if (BackImage)
			{
				BackImage.rectTransform.localScale = BackImage.rectTransform.localScale.WithX(xMultiplier);
			}

			IsInverted = inverted;
		}

		private void SetHeightRatio(float value)
		{
			if (value < 0)
			{
				value = 0;
			}
			else if (value > 1)
			{
				value = 1;
			}

			_heightRatio = value;
			UpdateGraphic();
		}

		private void UpdateGraphic()
		{
			var height = MinHeight + (MaxHeight - MinHeight) * _heightRatio;

			if (_frontRectTransform != null)
			{
				_frontRectTransform.anchoredPosition = _frontRectTransform.anchoredPosition.WithY(height + OffsetGraphicTop);
			}

			if (_backRectTransform != null)
			{
				_backRectTransform.anchoredPosition = _backRectTransform.anchoredPosition.WithY(height + OffsetGraphicTop);
			}

			if (FrontMask != null)
			{
				// The front mask is taller than the back by 2 * OffsetBackFrontVertical; with the
				// defaults at ratio 1 that is 335 against 309.
				FrontMask.rectTransform.sizeDelta = FrontMask.rectTransform.sizeDelta.WithY(height + OffsetGraphicTop + OffsetBackFrontVertical);
			}

			if (BackMask != null)
			{
				BackMask.rectTransform.sizeDelta = BackMask.rectTransform.sizeDelta.WithY(height + OffsetGraphicTop - OffsetBackFrontVertical);
			}

			if (ShadowTransform != null)
			{
				ShadowTransform.localScale = ShadowTransform.localScale.WithX(MinShadowScale + (MaxShadowScale - MinShadowScale) * _heightRatio);
			}

			if (_arrowTransform != null)
			{
				// The arrow sits at the bare height, without OffsetGraphicTop.
				_arrowTransform.anchoredPosition = _arrowTransform.anchoredPosition.WithY(height);
			}
		}
	}
}
