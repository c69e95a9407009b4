using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement
{
	/// <summary>
	/// A condition that unlocks a match, a season or a reward once enough stars are reached.
	/// </summary>
	public interface IUnlockRquirement
	{
		bool Unlocked { get; }

		float Progress { get; }

		int CurrentStarsCount { get; }

		bool IsEnabled { get; }

		Action OnUnlockEvent { get; set; }

		Action OnProgressEvent { get; set; }

		void LinkToSourceObject(ACampaignsManager aCampaignsManager);

		void UnlinkFromSourceObject();

		void CheckRequirements();
	}
}
