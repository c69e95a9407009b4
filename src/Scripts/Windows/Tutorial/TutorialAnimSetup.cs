/*
 * Inspector data component that records which season and campaign match a tutorial appears at,
 * plus its icon and localized name and hint terms; Start and Update are empty, so it runs no logic
 * itself.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.Scripts.Utils.I2Utils;
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    public class TutorialAnimSetup : MonoBehaviour
    {
        /// <summary>
        /// SeasonID and MatchID are shown together under this header.
        /// </summary>
        [Header("Appears at: ")]
        public SeasonIDs.ID SeasonID;
        public CampaignMatchIDs.ID MatchID;
        [Space(5)]
        public Sprite TutorialIcon;
        public I2TermSelector TutorialNameTerm;
        public I2TermSelector TutorialHintTerm;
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
