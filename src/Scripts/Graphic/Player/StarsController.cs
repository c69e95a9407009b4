using UnityEngine;

namespace Assets.Scripts.Graphic.Player
{
	/// <summary>
	/// A row of star objects of which the first N are shown.
	/// </summary>
	public class StarsController : MonoBehaviour
	{
		public GameObject[] Stars;

		public void SetVisibleStars(int numOfStars)
		{
			if (Stars == null)
			{
				return;
			}

			for (int i = 0; i < Stars.Length; i++)
			{
				if (Stars[i] != null)
				{
					Stars[i].SetActive(i < numOfStars);
				}
			}
		}
	}
}
