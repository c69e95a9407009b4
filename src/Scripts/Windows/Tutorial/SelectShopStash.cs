/*
 * Tutorial task asset that, at step 1, treats the active window as the shop and sends it the
 * "selectStash" game event with step number 1.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "SelectShopStash", menuName = "DorlaVia/Tutorial/SelectShopStash")]
    public class SelectShopStash : TutorialTask
    {
        public static string SelectEventID = "selectStash";

        protected override void GetNextPart()
        {
            base.GetNextPart ();

            switch (CurrentIndex)
            {
                case 1:
                    // A null active window skips the event; a window that is not a
                    // NewShopWindowController fails the cast below with InvalidCastException.
                    if (ActiveWindowRef != null)
                    {
                        NewShopWindowController top = (NewShopWindowController) ActiveWindowRef;
                        top.PropagateGameEvent(SelectEventID, true, 1);
                    }
                break;
            }
        }
    }
}
