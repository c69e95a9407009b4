using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Match
{
	/// <summary>
	/// Saved progress of one match: its stars and whether it is unlocked.
	/// </summary>
	[Serializable]
	public abstract class ASeasonMatchSO
	{
		public string ID;
		public int Stars;
		public bool Unlocked;

		/// <summary>
		/// Leaves the ID alone: the season sets it before writing the defaults.
		/// </summary>
		public virtual void WriteDefaults()
		{
			Stars = 0;
			Unlocked = false;
		}
	}
}
