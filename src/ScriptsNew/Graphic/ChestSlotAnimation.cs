/*
 * Swaps a chest sprite onto a UI image, then hides its own game object after a set delay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ScriptsNew.Graphic
{
    public class ChestSlotAnimation : MonoBehaviour
    {
        public Image ChestIcon;
        public float AnimLen = 2.3f;

        // Use this for initialization
        void Start () {
	
          }
	
	    // Update is called once per frame
	    void Update () {
	
	    }

        public void Animate(Sprite chestIcon)
        {
            // A null sprite or unassigned image keeps the old sprite, but the hide timer still
            // starts.
            if(ChestIcon != null && chestIcon != null)
                ChestIcon.sprite = chestIcon;
            // With the default 2.3, Deactivate runs 2.3 seconds later.
            Invoke("Deactivate", AnimLen);
        }

        void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
