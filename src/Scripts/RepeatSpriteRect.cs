/*
 * Covers the rectangle Dimensions with copies of this object's sprite, creating one child
 * GameObject per tile and hiding the original renderer. ResetTiles builds the grid from a template
 * object that copies the renderer's sprite, sorting and color, then destroys the template. Clear
 * destroys the tiles from the previous build. Tiles are rebuilt on enable when ResetTilesOnEnable
 * is set and cleared on disable, which also drops the cached components.
 */
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class RepeatSpriteRect : MonoBehaviour
    {
        public bool InvertedY;
        public SpriteRenderer SpriteRenderer
        {
            get
            {
                return this.GetComponent<SpriteRenderer>();
            }
        }

        [SerializeField, HideInInspector]
        private GameObject[] _tiles = null;
        private Transform _transform;
        private SpriteRenderer _spriteRenderer;
        private Sprite _sprite;

        public Rect Dimensions = default(Rect);
        public bool ResetTilesOnEnable = true;

        private void OnEnable()
        {
            if (ResetTilesOnEnable)
            {
                ResetTiles();
            }
        }

        private void OnDisable()
        {
            Clear();
            _spriteRenderer = null;
            _sprite = null;
            _transform = null;
        }

        [ShowAsButton]
        public void ResetTiles()
        {
            if (_spriteRenderer == null)
            {
                _spriteRenderer = this.GetComponent<SpriteRenderer>();
            }

            if (_sprite == null)
            {
                _sprite = _spriteRenderer.sprite;
            }

            if (_transform == null)
            {
                _transform = this.GetComponent<Transform>();
            }


            float spriteWidth = _sprite.bounds.size.x;
            float spriteHeight = _sprite.bounds.size.y;

            // One extra tile in each direction covers any remainder. A 5-unit width with a 2-unit
            // sprite gives 5/2 = 2.5, truncated to 2, plus 1 = 3 columns.
            int countX = (int)(Dimensions.width / spriteWidth) + 1;
            int countY = (int)(Dimensions.height / spriteHeight) + 1;

            int count = countY * countX;
            float sizeY = countY * spriteHeight;

            Clear();

            //create new array
            _tiles = new GameObject[count];

            GameObject tileBase = new GameObject("TileSprite");
            SpriteRenderer tileRenderer = tileBase.AddComponent<SpriteRenderer>();
            tileRenderer.sprite = _spriteRenderer.sprite;
            tileRenderer.sortingLayerID = _spriteRenderer.sortingLayerID;
            tileRenderer.sortingOrder = _spriteRenderer.sortingOrder;
            tileRenderer.color = _spriteRenderer.color;

            //instantiate all
            GameObject go;
            Transform t;
            Vector3 pos = new Vector3();

            int index = 0;

            for (int i = 0; i < countY; i++)
            {
                for (int j = 0; j < countX; j++)
                {
                    go = Instantiate(tileBase);
                    _tiles[index] = go;
                    t = go.transform;

                    // Rows are shifted up by one sprite height. With InvertedY the whole grid
                    // moves down by its full height sizeY, so 2 rows of height 2 put row 0 at
                    // Dimensions.y - 2 instead of Dimensions.y + 2.
                    pos.Set(Dimensions.x + spriteWidth * j,
                        Dimensions.y + spriteHeight * i + spriteHeight, 0);
                    if (InvertedY)
                    {
                        pos.y -= sizeY;
                    }
                    t.parent = _transform;
                    t.localPosition = pos;
                    index++;
                }
            }
            tileBase.SetActive(false);
            // The template was only a source for Instantiate, so it is deactivated and destroyed
            // rather than left in the scene as an extra sprite.
            Destroy(tileBase);
            // The original renderer is hidden so only the tiles are drawn.
            _spriteRenderer.enabled = false;
        }

        [ShowAsButton]
        public void Clear()
        {
            //dispose tiles
            if (_tiles != null)
            {
                for (int i = 0; i < _tiles.Length; i++)
                {
                    Destroy(_tiles[i]);
                }
            }
            _tiles = null;
        }
    }
}
