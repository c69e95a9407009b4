/*
 * Opens the app's store page through a market URL when the attached Button is clicked. It listens
 * only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mobile
{
	/// <summary>
	/// Guarantees that GetComponent in Awake finds a Button.
	/// </summary>
	[RequireComponent (typeof (Button))]
	public class RateAppButton : MonoBehaviour
	{
		private Button _button;

		private void Awake ()
		{
			_button = GetComponent<Button>();
		}
		
		private void OnEnable ()
		{
			_button.onClick.AddListener(OnClick);
		}
		
		private void OnDisable ()
		{
			_button.onClick.RemoveListener(OnClick);
		}

		private void OnClick ()
		{
			Application.OpenURL("market://details?id=com.example.sampleapp");
		}
	}
}
