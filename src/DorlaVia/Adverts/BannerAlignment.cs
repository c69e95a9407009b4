namespace DorlaVia.Adverts
{
    /// <summary>
    /// Describes horizontal position of banner on screen.
    /// </summary>
    public enum BannerAlignment
    {
        /// <summary>
        /// Center is 0, matching ShowBanner's default alignment.
        /// </summary>
        Center,
        Left,
        Right
    }
}
