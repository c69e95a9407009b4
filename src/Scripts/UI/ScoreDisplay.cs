/*
 * Holds Inspector references to two score texts and two player head images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ScoreDisplay : MonoBehaviour
    {
        public Text Score1Field;
        public Text Score2Field;
        public Image Player1HeadImage;
        public Image Player2HeadImage;
    }
}
