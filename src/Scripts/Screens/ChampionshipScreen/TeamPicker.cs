/*
 * A button that stands for one team: a click reports its team ID to the GroupPicker found among
 * its parents, and an optional image shows the team's sprite from TeamPresets. Setting TeamID
 * redraws at once, and OnEnable redraws too, so the image matches the serialized ID.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.ChampionshipScreen
{
	[RequireComponent(typeof(Button))]
	public class TeamPicker : MonoBehaviour
	{
		[SerializeField]
		protected TeamID _teamID;

		/// <summary>
		/// The team image
		/// </summary>
		[ConditionalHide("UpdateTeamImage")]
		public UnityEngine.UI.Image TeamImage;

		private Button _button;

		/// <summary>
		/// Found in Awake from the parents; clicks go through it so the controller receives the
		/// group ID together with the team.
		/// </summary>
		protected GroupPicker GroupPicker;

		/// <summary>
		/// Check to update the team image (sprite). Set to false to being done from a another object
		/// </summary>
		[Space(10)]
		public bool UpdateTeamImage = true;

		public TeamID TeamID
		{
			set{ SetTeamID(value);}
			get { return _teamID; }
		}

		protected virtual void Awake()
		{
			_button = GetComponent<Button>();

			GroupPicker = GetComponentInParent<GroupPicker>();
			if (GroupPicker == null)
			{
				Debug.LogError("[TeamPicker] GroupPicker not found in parent GOs");
			}
		}

		protected virtual void OnEnable()
		{
			// Added here and removed in OnDisable, so disabling and re-enabling the object never
			// leaves the click handler registered twice.
			_button.onClick.AddListener(OnClick);
			UpdateGraphic();
		}

		protected virtual void OnDisable()
		{
			_button.onClick.RemoveListener(OnClick);
		}

		protected void OnDestroy()
		{
			TeamImage = null;
			GroupPicker = null;
		}

		protected virtual void OnClick()
		{
			GroupPicker.OnTeamSelected(TeamID);
		}

		private void SetTeamID(TeamID teamID)
		{
			_teamID = teamID;
			UpdateGraphic();
		}

		protected virtual void UpdateGraphic()
		{
			if (UpdateTeamImage && TeamImage != null)
			{
				var teamDef = TeamPresets.GetTeamDefinition(TeamID);
				// With no definition for the team, the image keeps whatever sprite it already had.
				if (teamDef != null)
				{
					TeamImage.sprite = teamDef.TeamSprite;
				}
			}
		}
	}
}
