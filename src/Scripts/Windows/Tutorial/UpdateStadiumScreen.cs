/*
 * Tutorial task asset that sends the "ScreenIDmenu" game event through WindowRef when the step
 * index is 1.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "UpdateStadiumScreen", menuName = "DorlaVia/Tutorial/UpdateStadiumScreen")]
    public class UpdateStadiumScreen : TutorialTask
    {
        public static string UpdateScreenID = "ScreenIDmenu";

        protected override void GetNextPart()
        {
            base.GetNextPart ();

            switch (CurrentIndex)
            {
                case 1:
                    // WindowRef is used directly, with no null check or cast; other indexes send
                    // nothing.
                    WindowRef.PropagateGameEvent(UpdateScreenID, true, 1);
                break;
            }
        }
    }
}
