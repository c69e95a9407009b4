/*
 * Moves a single selector icon onto the team picker that holds the league's selected team, and
 * hides the icon while no team is selected. Pickers call SetSelectedTeamTransform to move it,
 * while the league change signal only toggles its visibility.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts.Screens.ChampionshipScreen
{
	public class TeamSelectorController : MonoBehaviour
	{
		/// <summary>
		/// The selector (cup icon sprite)
		/// </summary>
		public RectTransform Selector;

		/// <summary>
		/// The team transform where to snap to. Call SetSelectedTeamTransform(teamTransform) to change it.
		/// </summary>
		[SerializeField, DisableInInspector]
		private RectTransform _destTransform;

		private void OnEnable()
		{
			Singleton<LeagueCup>.Instance.OnChangeSignal.AddListener(OnLeagueChange);
			OnLeagueChange();
		}

		private void OnDisable()
		{
			if (Singleton<LeagueCup>.Instance != null)
			{
				Singleton<LeagueCup>.Instance.OnChangeSignal.RemoveListener(OnLeagueChange);
			}
		}

		public void SetSelectedTeamTransform(RectTransform selectedTransform)
		{
			_destTransform = selectedTransform;
			if (Selector != null)
			{
				// Reparenting with worldPositionStays false puts the selector in the same space as
				// the team, so the team's anchoredPosition can be copied as is; being first
				// sibling draws it behind the teams.
				Selector.SetParent(_destTransform.parent, false);
				Selector.SetAsFirstSibling();
				Selector.anchoredPosition = _destTransform.anchoredPosition;
			}
		}

		private void OnLeagueChange()
		{
			if (Selector != null)
			{
				// Visible only while the league has a selected team.
				Selector.gameObject.SetActive(Singleton<LeagueCup>.Instance.SelectedTeamID != TeamID.Undefined);
			}
		}
	}
}
