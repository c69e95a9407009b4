namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs
{
	/// <summary>
	/// The seasons of the campaign data, for fields that pick one in the inspector (tutorials). The
	/// strings equal the seasons' SeasonPresetID values.
	/// </summary>
	public static class SeasonIDs
	{
		public enum ID
		{
			Season1,
			Season2,
			Season3
		}

		/// <summary>
		/// Array position must equal the enum value.
		/// </summary>
		private static readonly string[] StringIDs = new string[]
		{
			"season1",
			"season2",
			"season3"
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
