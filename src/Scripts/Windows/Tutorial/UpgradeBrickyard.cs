/*
 * Tutorial task asset, creatable from the asset menu, whose GetNextPart runs the base step logic
 * and sends no game event at any index.
 */
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    [CreateAssetMenu(fileName = "UpgradeBrickyard", menuName = "DorlaVia/Tutorial/UpgradeBrickyard")]
    public class UpgradeBrickyard : TutorialTask
    {
        public static string UpdateScreenID = "ScreenIDupgrade";

        protected override void GetNextPart()
        {
            base.GetNextPart ();

            switch (CurrentIndex)
            {
                case 1:
                break;
            }
        }
    }
}
