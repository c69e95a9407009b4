/*
 * Puts a chest sprite on the icon when one is given, then deactivates the object after AnimLen
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic
{
	public class ChestSlotAnimation : MonoBehaviour
	{
		public Image ChestIcon;
		public float AnimLen = 2.3f;

		void Start()
		{
		}

		void Update()
		{
		}

		public void Animate(Sprite chestIcon)
		{
			if (ChestIcon != null && chestIcon != null) {
				ChestIcon.sprite = chestIcon;		
			}
			// Invoke finds Deactivate by its name string.
			Invoke("Deactivate", AnimLen);
		}

		private void Deactivate()
		{
			gameObject.SetActive(false);
		}
	}
}
