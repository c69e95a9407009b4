using Assets.Scripts.Objects.Chests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic
{
	/// <summary>
	/// The chest tile among the after-match rewards: the chest's icon, and a notice when no slot
	/// was free to keep it.
	/// </summary>
	public class ChestRewardCard : MonoBehaviour
	{
		public Image ChestImage;
		public GameObject NoFreeSlotGO;

		public void Setup(bool chestAvailable, Chest chest)
		{
			if (ChestImage != null) {
				ChestImage.sprite = chest.ChestClosedIcon;
			}
			if (NoFreeSlotGO != null) {
				NoFreeSlotGO.SetActive(!chestAvailable);
			}
		}
	}
}
