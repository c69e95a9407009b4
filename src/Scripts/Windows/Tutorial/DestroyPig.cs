/*
 * Tutorial task asset that, at step 1, treats the active window as the piggy bank window and sends
 * it the "ScreenIDpig" game event with step number 1.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "DestroyPig", menuName = "DorlaVia/Tutorial/DestroyPig")]
    public class DestroyPig : TutorialTask
    {
        public static string UpdateScreenID = "ScreenIDpig";

        protected override void GetNextPart()
        {
            base.GetNextPart ();

            switch (CurrentIndex)
            {
                case 1:
                    // A null active window skips the event; a window of another type fails the
                    // cast below with InvalidCastException, and other indexes do nothing.
                    if (ActiveWindowRef != null)
                    {
                        var sController = (PiggyBankWindowController) ActiveWindowRef;
                        sController.PropagateGameEvent(UpdateScreenID, true, 1);
                    }
                break;
            }
        }

    }
}
