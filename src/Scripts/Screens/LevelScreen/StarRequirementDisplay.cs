/*
 * Shows one star requirement of a level as a localized line of text. It picks the term that
 * matches the requirement kind and, for the goal-count kinds, fills a parameter with the given
 * value. An optional toggle display shows whether the requirement is completed.
 */
using System;
using static Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem.StarRequirement;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Screens.LevelScreen
{
	public class StarRequirementDisplay : MonoBehaviour
	{
		public ToggleDisplays ToggleDisplays;
		public Localize Localize;
		public LocalizationParamsManager LocalizationParamsManager;
		public I2TermSelector WinTerm;
		public I2TermSelector MinGoalsTerm;
		public I2TermSelector OpponentGoalsTerm;
		/// <summary>
		/// Name of the localization parameter that receives paramValue for the two goal-count
		/// requirements.
		/// </summary>
		public string ParamID;

		public void Setup(Requirement requirement, string paramValue, bool completed)
		{
			switch (requirement)
			{
				// Win has no parameter, so paramValue is ignored in this branch.
				case Requirement.Win:
					Localize.Term = WinTerm.Term;
					if (ToggleDisplays != null)
					{
					    ToggleDisplays.SetState(completed);
					}
					break;
				case Requirement.MinScoredGoals:
					// For example, a paramValue of "3" puts the goal count into the min-goals term
					// before the term is switched.
					LocalizationParamsManager.SetParameterValue(ParamID, paramValue);
					Localize.Term = MinGoalsTerm.Term;
					if (ToggleDisplays != null)
					{
					    ToggleDisplays.SetState(completed);
					}
					break;
				case Requirement.MaxOpponentGoals:
					LocalizationParamsManager.SetParameterValue(ParamID, paramValue);
					Localize.Term = OpponentGoalsTerm.Term;
					if (ToggleDisplays != null)
					{
					    ToggleDisplays.SetState(completed);
					}
					break;
				default:
					// Any requirement kind without a case here throws, so a new kind needs its own
					// branch.
					throw new ArgumentOutOfRangeException(nameof(requirement));
			}
		}
	}
}
