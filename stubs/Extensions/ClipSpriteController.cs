// Stand-in for NGS ClipSpriteController (namespace NGS): keeps the clip fractions of the sprite on its object; nothing is drawn.
namespace NGS
{
    using UnityEngine;

    /// <summary>
    /// Clips the sprite of the SpriteRenderer on its object. MinY is the fraction (0..1) cut from
    /// the bottom of the sprite.
    /// </summary>
    public class ClipSpriteController : MonoBehaviour
    {
        [Range(0f, 1f)]
        public float MinY;

        /// <summary>World size of the sprite drawn by the SpriteRenderer on this object; zero without one.</summary>
        public Vector2 SpriteSize
        {
            get
            {
                var spriteRenderer = GetComponent<SpriteRenderer>();
                if (spriteRenderer == null || spriteRenderer.sprite == null)
                {
                    return Vector2.zero;
                }

                Vector3 size = spriteRenderer.sprite.bounds.size;
                return new Vector2(size.x, size.y);
            }
        }
    }
}
