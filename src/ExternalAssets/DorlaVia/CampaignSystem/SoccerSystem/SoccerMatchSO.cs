/*
 * Soccer match save record that adds an AlreadyPlayed flag, cleared along with the base defaults.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using System;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
	[Serializable]
	public class SoccerMatchSO : ASeasonMatchSO
	{

		public bool AlreadyPlayed;

		public override void WriteDefaults()
		{
			base.WriteDefaults();
			AlreadyPlayed = false;
		}
	}
}
