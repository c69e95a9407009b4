/*
 * Interstitial ad contract: load, show if ready and check load state per optional tag, with
 * load-change and close signals.
 */
using strange.extensions.signal.impl;

namespace DorlaVia.Adverts
{
	public interface IInterstitialAds
	{
		void Load(string adTag = null);
		bool ShowIfReady(string adTag = null);
		void LoadAndShow(string adTag = null);

		bool IsLoaded(string adTag = null);

		Signal<bool> OnInterstitialLoadedChangeSignal { get; }
		Signal OnInterstitialClosedSignal { get; }
	}
}
