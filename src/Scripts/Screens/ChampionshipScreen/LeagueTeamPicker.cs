/*
 * Extends the team picker so that a button can take its team from its parent group's definition at
 * a fixed index, follow the league cup's change signal, and pull the shared selector icon onto
 * itself when its team is the league's selected team. On enable it subscribes to the league signal
 * and refreshes at once, so the graphic matches the current league state before any change
 * arrives. UpdateGraphic resolves the team ID first, so the base class draws the sprite of the
 * resolved team.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.League.Display;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts.Screens.ChampionshipScreen
{
	public class LeagueTeamPicker : TeamPicker
	{
		/// <summary>
		///  The index of the TeamID in the group (from TeamIDs)
		/// </summary>
		[ConditionalHide("GetTeamIDFromGroup")]
		public int TeamIndex;

		/// <summary>
		/// True if the TeamID is taken from the group
		/// </summary>
		[Space(10)]
		public bool GetTeamIDFromGroup = true;

		/// <summary>
		/// The league medal display
		/// </summary>
		[Space(10)]
		public LeagueMedalDisplay LeagueMedalDisplay;

		private TeamSelectorController _teamSelectorController;

		protected override void Awake()
		{
			base.Awake();

			_teamSelectorController = GetComponentInParent<TeamSelectorController>();
			if (_teamSelectorController == null)
			{
				Debug.LogWarning("[LeagueTeamPicker] TeamSelectorController not found in parent GOs");
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			Singleton<LeagueCup>.Instance.OnChangeSignal.AddListener(OnLeagueChange);
			OnLeagueChange();

			// Runs after OnLeagueChange, so the medals shown are for the team ID just resolved
			// from the group.
			if (LeagueMedalDisplay != null)
			{
				LeagueMedalDisplay.DisplayMedals(TeamID);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			if (Singleton<LeagueCup>.Instance != null)
			{
				Singleton<LeagueCup>.Instance.OnChangeSignal.RemoveListener(OnLeagueChange);
			}
		}

		private void OnLeagueChange()
		{
			UpdateGraphic();
		}

		protected override void UpdateGraphic()
		{
			UpdateTeamID();

			base.UpdateGraphic();

			// Only the picker holding the league's selected team moves the selector; an Undefined
			// team never matches, so nothing moves while no team is chosen.
			if (TeamID != TeamID.Undefined && Singleton<LeagueCup>.Instance.SelectedTeamID == TeamID)
			{
				_teamSelectorController.SetSelectedTeamTransform(GetComponent<RectTransform>());
			}
		}

		public void UpdateTeamID()
		{
			if (GetTeamIDFromGroup && GroupPicker != null)
			{
				var group = Singleton<LeagueCup>.Instance.GetGroupDefinition(GroupPicker.GroupID);
				// TeamIndex must be a valid index into the group's TeamIds. The backing field is
				// written directly, because the TeamID setter calls UpdateGraphic, which would
				// call this method again.
				_teamID = group.TeamIds[TeamIndex];

				var teamDef = TeamPresets.GetTeamDefinition(TeamID);
				if (teamDef != null && UpdateTeamImage && TeamImage != null)
				{
					TeamImage.sprite = teamDef.TeamSprite;
				}
			}
		}
	}
}
