/*
 * Hides its own game object on enable when the current campaign's number, read from the last
 * character of its ID, is lower than the number of the configured season.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.Scripts.SoccerMatchManager;
using UnityEngine;

public class CampaignCheckDisabler : MonoBehaviour {

    public SeasonIDs.ID HideBeforeCampaign;

        private void OnEnable()
        {
            string campaignID;
            string matchID;
            SoccerCampaignsManager.Instance.GetCurrentMatch(out campaignID, out matchID);
            string HideString = SeasonIDs.ToString(HideBeforeCampaign);
            // Only the last character is parsed, so an ID ending in 3 gives 3; int.Parse throws if
            // that character is not a digit.
            int HideNumber = int.Parse(HideString[HideString.Length - 1].ToString());
            int CampNumber = int.Parse(campaignID[campaignID.Length - 1].ToString());
            if (CampNumber < HideNumber)
            {
                gameObject.SetActive(false);
            }
        }
}
