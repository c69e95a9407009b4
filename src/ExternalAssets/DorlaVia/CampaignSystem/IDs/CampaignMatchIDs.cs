namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs
{
	/// <summary>
	/// The matches of a season in the campaign data, for fields that pick one in the inspector
	/// (tutorials). The strings equal the matches' CampaignMatchPresetID values.
	/// </summary>
	public static class CampaignMatchIDs
	{
		public enum ID
		{
			Match1,
			Match2,
			Match3,
			Match4,
			Match5
		}

		/// <summary>
		/// Array position must equal the enum value.
		/// </summary>
		private static readonly string[] StringIDs = new string[]
		{
			"match1",
			"match2",
			"match3",
			"match4",
			"match5"
		};

		public static string ToString(ID id)
		{
			int index = (int)id;
			// Values outside the table give null.
			if (index < 0 || index >= StringIDs.Length)
			{
				return null;
			}

			return StringIDs[index];
		}
	}
}
