/*
 * Refreshes a building tile each time it is enabled, switching it to the unlocked look with level
 * and daily reward when BuildingUtils reports a level above zero.
 */
using Assets.Scripts.Screens.StadiumScreen;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Objects.Buldings
{

	public class BuildingInfoDisplay : MonoBehaviour
	{
		public Sprite RewardIcon;
		public Color ActiveColor;

		public bool UseSuffix;

		public BuildingID BuildingId = BuildingID.Undefined;
		[Space(5)]
		public GameObject LockIcon;

		public GameObject LevelGO;
		public Text LevelText;
		public GameObject RewardsGO;
		public Text RewardsText;
		public Image Background;
		public Image RewardImage;


		private void Start()
		{

		}

		private void OnEnable()
		{
			InitializeDisplay();
		}

		private void InitializeDisplay()
		{
			if (BuildingId == BuildingID.Undefined)
			{
				return;
			}

			var level = BuildingUtils.GetBuildingLevel(BuildingId);

			// A level of zero or less changes nothing, so the tile keeps whatever locked look it
			// already has.
			if (level > 0)
			{
				LockIcon.SetActive(false);
				Background.color = ActiveColor;
				RewardImage.sprite = RewardIcon;
				LevelGO.SetActive(true);
				LevelText.text = level.ToString();
				RewardsGO.SetActive(true);
				RewardsText.text = BuildingUtils.GetDailyReward(BuildingId, level).Value + (UseSuffix ? "x": string.Empty);
			}
		}
	}
}
