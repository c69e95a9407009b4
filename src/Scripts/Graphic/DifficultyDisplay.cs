/*
 * Shows one of three difficulty levels by swapping the icon and background sprites, setting the
 * number of visible stars and copying the matching localization term. Each target is skipped when
 * it is not assigned.
 */
using Assets.Scripts.Graphic.Player;
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic
{
	public class DifficultyDisplay : MonoBehaviour
	{
		public enum DifficultyType
		{
			Easy,
			Normal,
			Hard
		}

		public DifficultyLocalization DifficultyLocalization;
		public StarsController StarsController;
		public Image Icon;
		public Image Background;
		[Header("Icons")]
		public Sprite EasyIcon;
		public Sprite NormalIcon;
		public Sprite HardIcon;
		[Header("Background")]
		public Sprite EasyBkg;
		public Sprite NormalBkg;
		public Sprite HardBkg;

		/// <summary>
		/// Maps a star level of 1, 2 or 3 to Easy, Normal or Hard. Any other value leaves the
		/// display unchanged.
		/// </summary>
		public void SetDificulty(int starsLevel)
		{
			switch (starsLevel) {
				case 1:
					SetDificulty(DifficultyType.Easy);
					break;
				case 2:
					SetDificulty(DifficultyType.Normal);
					break;
				case 3:
					SetDificulty(DifficultyType.Hard);
					break;
			}
		}

		/// <summary>
		/// Each case shows as many stars as its rank, 1 to 3. It copies the Term of the preset
		/// Easy, Normal or Hard entry into Localize, which then shows the matching text.
		/// </summary>
		public void SetDificulty(DifficultyType difficulty)
		{
			switch (difficulty) {
				case DifficultyType.Easy:
					if (Icon != null)
						Icon.sprite = EasyIcon;
					if (Background != null)
						Background.sprite = EasyBkg;
					if (StarsController != null)
						StarsController.SetVisibleStars(1);
					if (DifficultyLocalization != null)
						DifficultyLocalization.Localize.Term = DifficultyLocalization.Easy.Term;
					break;
				case DifficultyType.Normal:
					if (Icon != null)
						Icon.sprite = NormalIcon;
					if (Background != null)
						Background.sprite = NormalBkg;
					if (StarsController != null)
						StarsController.SetVisibleStars(2);
					if (DifficultyLocalization != null)
						DifficultyLocalization.Localize.Term = DifficultyLocalization.Normal.Term;
					break;
				case DifficultyType.Hard:
					if (Icon != null)
						Icon.sprite = HardIcon;
					if (Background != null)
						Background.sprite = HardBkg;
					if (StarsController != null)
						StarsController.SetVisibleStars(3);
					if (DifficultyLocalization != null)
						DifficultyLocalization.Localize.Term = DifficultyLocalization.Hard.Term;
					break;
			}
		}
	}
}
