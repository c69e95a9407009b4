using System;


namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
	[System.Serializable]
	public class MatchDifficulties
	{
		public float Match2Mod = 1.25f;
		public float Match3Mod = 1.5f;

		public MatchDifficulties() { }

		/// <summary>
		/// Gets the multiplier for bot levelling on the specified match level.
		/// </summary>
		/// <param name="matchLevel">The match level.</param>
		public float GetMultiplierForLevel(int matchLevel)
		{
			switch (matchLevel)
			{
				case 1:
					return 1;
				case 2:
					return Match2Mod;
				case 3:
					return Match3Mod;
				default:
					return Match3Mod;
			}
		}
	}
}
