using UnityEngine;

namespace Assets.Scripts.Screens.CampaignScreen
{
	/// <summary>
	/// The marker over the latest match on the campaign map (tutorials point at it).
	/// </summary>
	public class LastLevelPointerController : MonoBehaviour
	{
		/// <summary>
		/// Moves the marker onto the given tile; null hides it.
		/// </summary>
		public void PointAt(Transform target)
		{
			gameObject.SetActive(target != null);
			if (target != null)
			{
				transform.position = target.position;
			}
		}
	}
}
