using Assets.Scripts.Core.Graphic;

namespace Assets.Scripts.Screens.LevelScreen.Controls
{
	/// <summary>
	/// Preset for the ControlButton
	/// </summary>
	[System.Serializable]
	public class ControlButtonPreset : RectTransformPreset
	{
		/// <summary>
		/// Layout of the icon inside the button, kept with the button's own layout.
		/// </summary>
		public RectTransformPreset IconPreset;
	}
}
