/*
 * Asset holding a match's two star requirements and the card reward amounts for a win and for
 * reaching two and three stars.
 */
using Assets.Scripts.Objects.LeveledCards.Reward;
using UnityEngine;


namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
	[CreateAssetMenu(fileName = "SoccerMatchStarsPreset", menuName = "DorlaVia/Presets/Soccer Match Stars Preset")]
	public class MatchStarsPreset : ScriptableObject
	{
		public StarRequirement Requrement1;
		public StarRequirement Requrement2;
		public RandomCardAmount WinReward;
		public RandomCardAmount TwoStarsReward;
		public RandomCardAmount ThreeStarsReward;
	}
}
