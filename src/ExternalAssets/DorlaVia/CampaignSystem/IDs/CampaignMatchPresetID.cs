using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs
{
	/// <summary>
	/// The unique ID of a match, as set in the data.
	/// </summary>
	[Serializable]
	public struct CampaignMatchPresetID
	{
		public string Value;
	}
}
