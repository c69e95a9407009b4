using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Client interface for custom native template ads.
    public interface ICustomNativeTemplateClient
    {
        // Returns the custom native template ID.
        string GetTemplateId();

        // Returns the asset image corresponding to the provided key.
        byte[] GetImageByteArray(string key);

        // Returns a list of the available static asset keys.
        List<string> GetAvailableAssetNames();

        // Returns the string value corresponding to the provided key.
        string GetText(string key);

        // Performs the click action for the clickable asset (image or text) specified.
        void PerformClick(string assetName);

        // Records impression.
        void RecordImpression();
    }
}
