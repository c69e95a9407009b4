namespace DorlaVia.Adverts
{
    /// <summary>
    /// Describes different banner sizes.
    /// </summary>
    public enum BannerSize
    {
        /// <summary>
        /// Banner size of 320x50 dp
        /// </summary>
        Small,
        /// <summary>
        /// Banner size of 320x100 dp
        /// </summary>
        Normal,
        /// <summary>
        /// Banner size of 300x250 dp
        /// </summary>
        Large
    }
}
