/*
 * Tutorial task asset that, at step 1, treats the active window as the stadium screen and sends it
 * the "ScreenIDcomplete" game event with step number 1.
 */
using Assets.Scripts.Screens.StadiumScreen;
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "BrickyardComplete", menuName = "DorlaVia/Tutorial/BrickyardComplete")]
    public class BrickyardComplete : TutorialTask
    {
        public static string UpdateScreenID = "ScreenIDcomplete";

        protected override void GetNextPart()
        {
            base.GetNextPart ();

            switch (CurrentIndex)
            {
                case 1:
                    // With no active window the step passes silently; an active window that is not
                    // a StadiumController makes the cast on the next line throw
                    // InvalidCastException.
                    if (ActiveWindowRef != null)
                    {
                        var sController = (StadiumController) ActiveWindowRef;
                        sController.PropagateGameEvent(UpdateScreenID, true, 1);
                    }

                break;
            }
        }

    }
}
