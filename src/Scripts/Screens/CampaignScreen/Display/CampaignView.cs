/*
 * Reports the minimum width set on this object's LayoutElement, looking the component up lazily
 * and caching it, and returns -1 when no LayoutElement is attached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Screens.CampaignScreen.Display
{
	public class CampaignView : MonoBehaviour {

	    private LayoutElement _layoutElement;

	    public float GetLayoutWidth()
	    {
            // While no LayoutElement exists the cache stays null, so the lookup repeats on every
            // call.
            if (_layoutElement == null)
            {
                _layoutElement = GetComponent<LayoutElement>();
            }
            if (_layoutElement != null)
            {
                return _layoutElement.minWidth;
            }
	        return -1;
	    }
	}
}
