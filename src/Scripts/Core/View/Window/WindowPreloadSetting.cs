/*
 * Preload, load and store, or load and destroy window content.
 */
namespace Assets.Scripts.Core.View.Window
{
    public enum WindowPreloadSetting
    {
        Preload,
        LoadAndStore,
        LoadAndDestroy,
    }
}
