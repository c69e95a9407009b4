/*
 * Tutorial task asset that sends the "SelectPlayerTut" game event through WindowRef when the step
 * index is 1.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "SelectPlayerTutorialTask", menuName = "DorlaVia/Tutorial/SelectPlayerTutorialTask")]
    public class SelectPlayerTutorial : TutorialTask
    {
        public static string SelectPlayerTutID = "SelectPlayerTut";

        protected override void GetNextPart()
        {
            base.GetNextPart ();

            switch (CurrentIndex)
            {
                case 1:
                    // Unlike the tasks that use ActiveWindowRef, this call uses WindowRef with no
                    // null check or cast; indexes other than 1 send nothing.
                    WindowRef.PropagateGameEvent(SelectPlayerTutID, true, 1);
                break;
            }
        }
    }
}
