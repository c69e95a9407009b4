/*
 * Shows a count as a filled run, switching the first N toggle displays on and the rest off while
 * child objects get the opposite pattern; null arrays and null entries are skipped.
 */
namespace Assets.Scripts.Core.Graphic
{
    using UnityEngine;

    public class ToggleDisplayArray : MonoBehaviour {

        public ToggleDisplays[] ToggleDisplays;
        public GameObject[] ChildObjects;

        public virtual void SetContinuousToggledState(int numOfToggledDisplays)
        {
            if (ToggleDisplays != null)
            {
                for (int i = 0; i < ToggleDisplays.Length; ++i)
                {
                    if (ToggleDisplays[i] != null)
                    {
                        // With a count of 3 and five displays, entries 0 to 2 get true and 3 to 4
                        // false; a count of zero or less turns every display off.
                        ToggleDisplays[i].SetState(i < numOfToggledDisplays);
                    }
                }
            }

            if (ChildObjects != null) {
                for (int i = 0; i < ChildObjects.Length; i++) {
                    if (ChildObjects[i] != null) {
                        // With a count of 2, child objects 0 and 1 are hidden and 2 onward shown; a
                        // negative count shows them all.
                        ChildObjects[i].SetActive(i >= numOfToggledDisplays);
                    }
                }
            }
        }
    }
}
