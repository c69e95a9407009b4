/*
 * A component whose Start and Update methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Graphic.Hints
{
	public class GetBetterPlayerHintController : MonoBehaviour
	{
		void Start()
		{
		}

		void Update()
		{
		}
	}
}
