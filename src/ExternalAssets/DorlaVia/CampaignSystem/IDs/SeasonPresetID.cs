using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs
{
	/// <summary>
	/// The unique ID of a season, as set in the data.
	/// </summary>
	[Serializable]
	public struct SeasonPresetID
	{
		public string Value;
	}
}
