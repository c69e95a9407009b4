/*
 * Tutorial task asset that reacts to step changes by sending the "PlayerSlotTut" game event
 * through WindowRef, once at step 1 and once at step 2, passing the step number as the last
 * argument.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "AddPlayerToSlotTutorialTask", menuName = "DorlaVia/Tutorial/AddPlayerToSlotTutorialTask")]
    public class AddPlayerToSlotTutorial : TutorialTask
    {
        public static string AddPlayerSlotTutID = "PlayerSlotTut";

        protected override void GetNextPart()
        {
            base.GetNextPart();

            // CurrentIndex is read only after the base call returns, so the switch sees the index
            // the base step logic leaves; any index other than 1 or 2 sends nothing.
            switch (CurrentIndex)
            {
                case 1:
                    WindowRef.PropagateGameEvent(AddPlayerSlotTutID, true, 1);
                    break;
                case 2:
                    WindowRef.PropagateGameEvent(AddPlayerSlotTutID, true, 2);
                    break;
                default:
                    break;
            }
        }

    }
}
