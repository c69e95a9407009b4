namespace GoogleMobileAds.Api
{
    /**
     * Specifies the native ad formats Google Mobile Ads SDK offers.
     */
    public enum NativeAdType
    {
        /**
         * Use CUSTOM_NATIVE_TEMPLATE if the manifest defines one or more template
         * IDs of Google-defined templates that are supported. Otherwise, use this
         * format if your app has its own defined template and formatting
         * guidelines.
         */
        CustomTemplate,
    };
}
