using Assets.Scripts.Utils.I2Utils;
using UnityEngine;
using I2.Loc;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Holds localization term references for victory, defeat and draw; the Unity methods are
    /// empty.
    /// </summary>
    public class MatchResultLocalization : MonoBehaviour
    {
        public I2TermSelector VictoryTerm;
        public I2TermSelector DefeatTerm;
        public I2TermSelector DrawTerm;
        public Localize Localize;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
