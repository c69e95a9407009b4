/*
 * Shows a sprite through a SpriteRenderer with its top edge lowered by VerticalCrop. It does this
 * by replacing the sprite's mesh with a two-triangle quad whose top edge sits at VerticalCrop
 * times the sprite's rect height. Awake builds a fresh sprite from the assigned sprite's full
 * texture, with a pivot taken from the alignment. The Sprite setter then applies the crop and
 * hands the sprite to the renderer. OnValidate reapplies pivot and crop when inspector values
 * change.
 */
using UnityEngine;

namespace Assets.Scripts.Objects.Branka
{
	[System.Serializable]
	public class CropSprite : MonoBehaviour
	{
		public SpriteRenderer SpriteRenderer;

		[SerializeField]
		private Sprite _sprite;

		[SerializeField]
		private bool _inverted;

		[SerializeField]
		private SpriteAlignment _alignement = SpriteAlignment.TopLeft;

		/// <summary>
		/// Changed in place by UpdateCropping; only the y of the two top vertices changes.
		/// </summary>
		private readonly Vector2[] _vertices =
		{
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(0,1),
			new Vector2(1,1)
		};

		private readonly ushort[] _indices = { 0, 1, 2, 2, 1, 3 };
		private Vector2 _pivot;

		[Range(0f, 1f)]
		public float VerticalCrop = 1.0f;

		public Sprite Sprite
		{
			get { return _sprite; }
			set
			{
				_sprite = value;
				UpdateCropping();
			}
		}

		public SpriteAlignment Alignement
		{
			get { return _alignement; }
			set
			{
				_alignement = value;
				UpdatePivot();
				UpdateCropping();
			}
		}

		public bool Inverted
		{
			get { return _inverted; }
			set
			{
				_inverted = value;
				UpdateCropping();
			}
		}

		private void Awake()
		{
			Texture2D originalTexture = _sprite.texture;
			// The rect covers the full texture height; VerticalCrop is applied by UpdateCropping.
			// _pivot is set by UpdatePivot from the current alignment before the sprite is created.
			UpdatePivot();
			Sprite = Sprite.Create(originalTexture, new Rect(0, 0, originalTexture.width, originalTexture.height), _pivot);
		}

		private void UpdatePivot()
		{
			// Alignments not listed here, such as Custom, leave _pivot unchanged; _pivot is only
			// read by Sprite.Create in Awake.
			switch (_alignement)
			{
				case SpriteAlignment.TopLeft:
					_pivot = new Vector2(0, 1);
					break;
				case SpriteAlignment.TopCenter:
					_pivot = new Vector2(0.5f, 1);
					break;
				case SpriteAlignment.TopRight:
					_pivot = new Vector2(1, 1);
					break;
				case SpriteAlignment.LeftCenter:
					_pivot = new Vector2(0, 0.5f);
					break;
				case SpriteAlignment.Center:
					_pivot = new Vector2(0.5f, 0.5f);
					break;
				case SpriteAlignment.RightCenter:
					_pivot = new Vector2(1, 0.5f);
					break;
				case SpriteAlignment.BottomLeft:
					_pivot = new Vector2(0, 0);
					break;
				case SpriteAlignment.BottomCenter:
					_pivot = new Vector2(0.5f, 0);
					break;
				case SpriteAlignment.BottomRight:
					_pivot = new Vector2(1, 0);
					break;
			}
		}

		private void UpdateCropping()
		{
			if (Sprite != null)
			{
				var originalRect = Sprite.rect;
				// For a sprite 200 pixels tall and VerticalCrop 0.5, the top vertices move to y =
				// 100.
				_vertices[2].y = _vertices[3].y = originalRect.height * VerticalCrop;

				Sprite.OverrideGeometry(_vertices, _indices);

				if (SpriteRenderer != null && SpriteRenderer.sprite != Sprite )
				{
					SpriteRenderer.sprite = Sprite;
				}
			}
		}

		public void OnValidate()
		{
			UpdatePivot();
			UpdateCropping();
		}
	}
}
