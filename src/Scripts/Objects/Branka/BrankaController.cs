/*
 * Sets a goal's crossbar height from a clamped 0..1 ratio and updates the clipped front and back
 * sprites, the shadow's width and the container position to match, in play and in edit mode.
 * Height is MinHeight + (MaxHeight - MinHeight) * ratio; with the defaults, ratio 0.5 gives 2.2.
 */
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.ExtensionMethods;
using UnityEngine;

namespace Assets.Scripts.Objects.Branka
{
	[ExecuteInEditMode]
	public class BrankaController : MonoBehaviour
	{
		public Transform ContainerTransform;

		public NGS.ClipSpriteController FrontGraphic;
		public NGS.ClipSpriteController BackGraphic;

		[Header("Shadow")]
		public Transform ShadowTransform;
		public float OffsetGraphicTop = 0.27f;
		public float OffsetBackFrontVertical = 0.13f;

		public float MinHeight = 1.8f;
		public float MaxHeight = 2.6f;
		public float MinShadowScale = 0.9f;
		public float MaxShadowScale = 1.3f;

		[Range(0, 1)]
		[SerializeField]
		private float _heightRatio = 1;

		public float HeightRatio
		{
			get { return _heightRatio; }
			set { SetHeightRatio(value); }
		}

		private void OnValidate()
		{
			UpdateGraphic();
		}

		public Vector3 GetBrankaGoalPoint()
		{
			// World point at the current height above the goal's origin, using the same formula as
			// GetHeight.
			return transform.position.WithY(transform.position.y + ((MaxHeight - MinHeight) * HeightRatio + MinHeight));
		}

		public float GetHeight()
		{
			return MinHeight + (MaxHeight - MinHeight) * _heightRatio;
		}

		[ShowAsButton("Set max height to sprite height minus OffsetGraphicTop and OffsetBackFrontVertical")]
		public void SetMaxHeightToSpriteHeight()
		{
			// Chosen so that at ratio 1 the front graphic's MinY works out to exactly 0.
			MaxHeight = FrontGraphic.SpriteSize.y - OffsetGraphicTop - OffsetBackFrontVertical;
			UpdateGraphic();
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
			if (FrontGraphic == null || BackGraphic == null)
			{
				return;
			}

			var height = MinHeight + (MaxHeight - MinHeight) * _heightRatio;

			// The front value adds the vertical offset and the back one subtracts it, so with
			// equal sprite sizes the two differ by 2 * OffsetBackFrontVertical divided by the
			// sprite height.
			FrontGraphic.MinY = 1 - (OffsetGraphicTop + height + OffsetBackFrontVertical) / FrontGraphic.SpriteSize.y;

			BackGraphic.MinY = 1 - (OffsetGraphicTop + height - OffsetBackFrontVertical) / BackGraphic.SpriteSize.y;

			if (ShadowTransform != null)
			{
				ShadowTransform.localScale = ShadowTransform.localScale.WithX(MinShadowScale + (MaxShadowScale - MinShadowScale) * _heightRatio);
			}

			ContainerTransform.localPosition = ContainerTransform.localPosition.WithY(height);
		}
	}
}
