/*
 * Tutorial task asset that, at step 1, treats the active window as the building popup and sends it
 * the "ScreenIDbuild" game event with step number 1.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "BuildBrickyard", menuName = "DorlaVia/Tutorial/BuildBrickyard")]
    public class BuildBrickyard : TutorialTask
    {
        public static string UpdateScreenID = "ScreenIDbuild";

        protected override void GetNextPart()
        {
            base.GetNextPart ();

            switch (CurrentIndex)
            {
                case 1:
                    // A null active window skips the event; any other window type fails the cast
                    // below with InvalidCastException, and other indexes do nothing.
                    if (ActiveWindowRef != null)
                    {
                        var sController = (BuildingPopupWindowController) ActiveWindowRef;
                        sController.PropagateGameEvent(UpdateScreenID, true, 1);
                    }
                break;
            }
        }

    }
}
