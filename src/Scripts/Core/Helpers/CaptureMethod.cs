/*
 * Ways to capture the screen: reading pixels or rendering to a texture.
 */
namespace Assets.Scripts.Core.Helpers
{
    public enum CaptureMethod
    {
        ReadPixels,
        RenderToTex
    }
}
