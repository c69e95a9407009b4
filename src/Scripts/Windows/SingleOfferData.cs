/*
 * Serializable holder that pairs an offered currency amount with a video-enabled flag, both set
 * directly by the constructor.
 */
namespace Assets.Scripts.Windows
{
    using System;
    using Assets.Scripts.Core.Dough;

    [Serializable]
    public class SingleOfferData
    {
        public CurrencyAmount Offer;
        public bool VideoEnabled;

        public SingleOfferData(CurrencyAmount offer, bool videoEnabled)
        {
            this.Offer = offer;
            this.VideoEnabled = videoEnabled;
        }
    }
}
