/*
 * Language picker window. A Selection marker is moved onto the button whose SetLanguage component
 * matches LocalizationManager.CurrentLanguage. Each button click plays the click sound and
 * repositions the marker. The marker is hidden while the window prepares to open and is shown and
 * placed once it has opened. Button listeners are linked on enable and unlinked on disable.
 */
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Data;
using Assets.Scripts.Windows.Extensions;

using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Windows {
	public class LanguageWindowController:PuppetBaseWindowController {
		[Space(10)]
		public GameObject[] LanguageButtonGameObjects;
		/// <summary>
		/// Marker placed over the button of the current language.
		/// </summary>
		public RectTransform Selection;
	
	#region Private Instance Methods

	    private void OnEnable()
	    {
	        LinkButtons();
	    }

        private void OnDisable()
        {
            UnlinkButtons();
        }

        protected internal override void PrepareToOpenWindow(object context)
        {
            if (Selection != null)
            {
                Selection.gameObject.SetActive(false); //don't want to be seen before OnOpenWindow is called
            }
        }

        protected internal override void OnWindowOpened()
        {
            if (Selection != null)
            {
                Selection.gameObject.SetActive(true); //OnOpen we want to show it again
            }

            // Placed after reactivation, so the marker appears already on the right button.
            UpdateSelection();
        }

	    private void UpdateSelection()
	    {
	        if (LanguageButtonGameObjects != null && Selection != null)
	        {
	            // The first matching button wins. If none matches, Selection keeps its previous
	            // position.
	            for (int i = 0; i < LanguageButtonGameObjects.Length; ++i)
	            {
	                var language = LanguageButtonGameObjects[i].GetComponent<SetLanguage>();
	                if (language != null && language._Language == LocalizationManager.CurrentLanguage)
	                {
	                    var trans = LanguageButtonGameObjects[i].GetComponent<RectTransform>();
                        // Copies the world position, so the marker lands on the button whatever
                        // its parent is.
                        Selection.position = trans.position;
	                    return;
	                }
	            }
	        }
	    }

        private void LinkButtons()
        {
            if (LanguageButtonGameObjects != null)
            {
                for (int i = 0; i < LanguageButtonGameObjects.Length; ++i)
                {
                    // Buttons without a Button component are skipped here and in UnlinkButtons
                    // alike, so adds and removes stay paired.
                    var b = LanguageButtonGameObjects[i].GetComponent<Button>();
                    if (b != null)
                    {
                        b.onClick.AddListener(OnLanguageSet);
                    }
                }
            }
        }

        private void UnlinkButtons()
        {
            if (LanguageButtonGameObjects != null)
            {
                for (int i = 0; i < LanguageButtonGameObjects.Length; ++i)
                {
                    var b = LanguageButtonGameObjects[i].GetComponent<Button>();
                    if (b != null)
                    {
                        b.onClick.RemoveListener(OnLanguageSet);
                    }
                }
            }
        }

        private void OnLanguageSet()
        {
            SoundManager.PlaySFX(SoundModel.Instance.ButtonClick);
            // Re-reads the current language at click time to move the marker.
            UpdateSelection();
        }
	#endregion
	}
}
