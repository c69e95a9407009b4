using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "UpgradePlayerTutorialTask", menuName = "DorlaVia/Tutorial/UpgradePlayerTutorialTask")]
    public class UpgradePlayerTutorial : TutorialTask
    {
        public static string UpgradePlayerTutID = "UpgradePlayerTut";

        protected override void GetNextPart()
        {
            base.GetNextPart();

            switch (CurrentIndex)
            {
                case 1:
                    // The first spotlighted object was tapped: the album selects the card, the
                    // upgrade window presses Upgrade.
                    WindowRef.PropagateGameEvent(UpgradePlayerTutID, true, (int)TutorialStatus.ActionPressed);
                    break;
            }
        }
    }
}
