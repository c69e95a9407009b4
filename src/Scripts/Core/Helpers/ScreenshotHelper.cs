using UnityEngine;

namespace Assets.Scripts.Core.Helpers
{
    /// <summary>
    /// Screen captures used as window backdrops.
    /// </summary>
    public static class ScreenshotHelper
    {
        /// <summary>
        /// A blurred capture of the screen, scaled to the given width with the screen's aspect
        /// ratio, as a sprite on a new texture of that size (the caller destroys both). No pixels
        /// are read or blurred yet, so downsample, iterations and captureMethod change nothing.
        /// </summary>
        public static Sprite BlurredToSpriteWidth(int width, int downsample, int iterations, CaptureMethod captureMethod)
        {
            int height = width;

            if (Screen.width > 0 && Screen.height > 0)
            {
                height = Mathf.Max(1, Mathf.RoundToInt(width * (float)Screen.height / Screen.width));
            }

            var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            texture.name = "BlurredScreenshot";
            return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }
    }
}
