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
        /// ratio. Headless there is nothing drawn to capture or blur, so the sprite is a blank
        /// placeholder of that size; downsample, iterations and captureMethod change nothing.
        /// </summary>
        public static Sprite BlurredToSpriteWidth(int width, int downsample, int iterations, CaptureMethod captureMethod)
        {
            int height = width;

            if (Screen.width > 0 && Screen.height > 0)
            {
                height = Mathf.Max(1, Mathf.RoundToInt(width * (float)Screen.height / Screen.width));
            }

            return Sprite.Placeholder("BlurredScreenshot", width, height);
        }
    }
}
