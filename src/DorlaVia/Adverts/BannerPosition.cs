namespace DorlaVia.Adverts
{
    /// <summary>
    /// Describes vertical position of banner on screen.
    /// </summary>
    public enum BannerPosition
    {
        /// <summary>
        /// ShowBanner has no default for position, so every caller passes one.
        /// </summary>
        Top,
        Bottom
    }
}
