/*
 * Applies a button layout to the level's on-screen controls: the preset matching the stored
 * control type is loaded when the component is enabled, and again each time that type changes
 * while it stays enabled.
 */
using Assets.Scripts.Core;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Screens.LevelScreen.Controls;

namespace Assets.Scripts.Screens.LevelScreen
{
	public class LevelTouchControls : UnityEngine.MonoBehaviour
	{
		public PlayerController PlayerController;

		public PointerDownListener LeftButton;
		public PointerDownListener RightButton;
		public PointerDownListener JumpButton;
		public PointerDownListener KickButton;
		public PointerDownListener AbilityButton;

		/// <summary>
		/// Searched by ID in SetPreset; the first preset whose ID equals the chosen one is applied
		/// and the search stops.
		/// </summary>
		public ControlsPreset[] Presets;

		private void OnEnable()
		{
			SetPreset(ApplicationData.ControlType);
			// Subscribed after the initial SetPreset so the current type is applied even if no
			// change signal ever fires; OnDisable removes the listener so a disabled object stops
			// reacting.
			ApplicationData.SignalOnControlTypeChange.AddListener(SetPreset);
		}

		private void OnDisable()
		{
			ApplicationData.SignalOnControlTypeChange.RemoveListener(SetPreset);
		}

		public void SetPreset(string chosenPreset)
		{
			foreach (ControlsPreset controlsPreset in Presets)
			{
				// If no preset ID matches, nothing happens and the buttons keep their current
				// layout.
				if (controlsPreset.ID == chosenPreset)
				{
					controlsPreset.LoadControls(LeftButton.GetComponent<UnityEngine.RectTransform>(), RightButton.GetComponent<UnityEngine.RectTransform>(), JumpButton.GetComponent<UnityEngine.RectTransform>(), KickButton.GetComponent<UnityEngine.RectTransform>(), AbilityButton.GetComponent<UnityEngine.RectTransform>());
					break;
				}
			}
		}
	}
}
