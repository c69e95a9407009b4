using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs
{
	/// <summary>
	/// The unique ID of a season reward, as set in the data.
	/// </summary>
	[Serializable]
	public struct SeasonRewardPresetID
	{
		public string Value;
	}
}
