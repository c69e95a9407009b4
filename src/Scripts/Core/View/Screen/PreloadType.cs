namespace Assets.Scripts.Core.View.Screen
{
    /// <summary>
    /// Each member's comment says when screen content is unloaded; under Preload it is never
    /// unloaded on closing.
    /// </summary>
    public enum PreloadType
    {
        UnloadOnExit,           //When exiting (ScreenController.OnScreenClosing) screen gets removed from graphic hierarchy and content gets unloaded
        Preload,                //Preloads at the beginning(LoadSheetsState) of loading and ScreenController.OnScreenClosing, which unloads the screen from graphic hierarchy, doesn't remove the screen content 
        StoreOnFirstLoad        //First time preload without removing loaded content after ScreenController.OnScreenClosing; next time preload with removing loaded content after ScreenController.OnScreenClosing
    }
}
