namespace DorlaVia.Adverts
{
    /// <summary>
    /// Defines methods for showing and hiding banner ads.
    /// </summary>
    public interface IBannerAds
    {
        bool ShowBanner(BannerPosition position, BannerAlignment alignment = BannerAlignment.Center, BannerSize size = BannerSize.Normal);

        /// <summary>
        /// Hiding and the loaded state are keyed by position alone, not by alignment or size.
        /// </summary>
        void HideBanner(BannerPosition position);

        bool IsBannerLoaded(BannerPosition position);
    }
}
