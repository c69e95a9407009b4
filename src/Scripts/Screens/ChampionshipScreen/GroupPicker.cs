using Assets.ExternalAssets.DorlaVia.CupSystem.League;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.ChampionshipScreen
{
	public class GroupPicker : MonoBehaviour
	{
		/// <summary>
		/// The group ID of this group container
		/// </summary>
		public CupGroupID GroupID;

		/// <summary>
		/// The group text (name of the group). Set to null to disable name.
		/// </summary>
		[Space(10)]
		public Text GroupText;

		/// <summary>
		/// The group background (strip) image
		/// </summary>
		[Space(10)]
		public Image Background;

		/// <summary>
		/// Color of the background when is neither the selected group nor locked
		/// </summary>
		public Color BaseColor;

		/// <summary>
		/// Color of the background when group is locked
		/// </summary>
		public Color LockedColor;

		/// <summary>
		/// Color of the background when group is selected
		/// </summary>
		public Color SelectedColor;

		private ChampionshipController _championshipController;

		private void Awake()
		{
			// Resolved once; team clicks go nowhere if no controller is found in a parent.
			_championshipController = GetComponentInParent<ChampionshipController>();
			if (_championshipController == null)
			{
				Debug.LogError("[GroupPicker] ChampionshipController not found in parent GOs");
			}
		}

		private void Start()
		{
			if (GroupText != null)
			{
				var group = Singleton<LeagueCup>.Instance.GetGroupDefinition(GroupID);
				if (group != null)
				{
					// The name is set only once at start, so it does not follow later language
					// changes.
					GroupText.text = group.NameTerm.GetTranslation();
				}
			}
		}

		private void OnEnable()
		{
			// Subscribes and refreshes at once so the colour matches the current selection when
			// enabled.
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

		public void OnTeamSelected(TeamID teamID)
		{
			if (_championshipController != null)
			{
				_championshipController.OnGroupAndTeamSelected(GroupID, teamID);
			}
		}

		private void OnLeagueChange()
		{
			UpdateGraphic();
		}

		private void UpdateGraphic()
		{
			if (Background != null)
			{
				// LockedColor is never applied here; only selected and base colours are used.
				if (Singleton<LeagueCup>.Instance.SelectedGroupID == GroupID)
				{
					Background.color = SelectedColor;
				}
				else
				{
					Background.color = BaseColor;
				}
			}
		}
	}
}
