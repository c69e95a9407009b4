/*
 * Shows a team's league medals as a row of images. Medal counts are read from the league stats for
 * TeamID, and the images are filled with gold, then silver, then bronze sprites. Unused images are
 * hidden, and the last image becomes a "plus" sprite when there are more medals than images. The
 * display refreshes on enable or when a new team is assigned.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Data.League.Stats;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League.Display
{
    public class LeagueMedalDisplay : MonoBehaviour
    {
        public TeamID TeamID;

        public Image[] Medals;

        void OnEnable()
        {
            DisplayMedals();
        }

        public void DisplayMedals(TeamID teamID)
        {
            TeamID = teamID;
            DisplayMedals();
        }

        /// <summary>
        /// Looks up the stats by the team's string ID in the league's stats data and passes the
        /// three counts on.
        /// </summary>
        public void DisplayMedals()
        {
            LeagueTeamStat leagueStat = Singleton<LeagueCup>.Instance.LeagueStatsSO.GetTeamStat(TeamID.ToStringID());
            DisplayMedals(leagueStat.Gold, leagueStat.Silver, leagueStat.Bronze);
        }

        /// <summary>
        /// Fills the images in order and stops once every image is used. For example, with 6 images
        /// and 3 gold, 2 silver and 4 bronze medals, slots 0 to 2 are gold, 3 to 4 silver and 5
        /// bronze. The total of 9 is more than 6, so slot 5 then gets the plus sprite.
        /// </summary>
        public void DisplayMedals(int goldMedals, int silverMedals, int bronzeMedals)
        {
            int imageIndex = 0;
            if (imageIndex < Medals.Length)
            {
                for (int g = 0; g < goldMedals; g++)
                {
                    Medals[imageIndex].gameObject.SetActive(true);
                    Medals[imageIndex].sprite = Singleton<LeagueCup>.Instance.GoldMedalSprite;
                    imageIndex++;
                    if (imageIndex >= Medals.Length)
                    {
                        break;
                    }
                }
            }

            if (imageIndex < Medals.Length)
            {
                for (int g = 0; g < silverMedals; g++)
                {
                    Medals[imageIndex].gameObject.SetActive(true);
                    Medals[imageIndex].sprite = Singleton<LeagueCup>.Instance.SilverMedalSprite;
                    imageIndex++;
                    if (imageIndex >= Medals.Length)
                    {
                        break;
                    }
                }
            }

            if (imageIndex < Medals.Length)
            {
                for (int g = 0; g < bronzeMedals; g++)
                {
                    Medals[imageIndex].gameObject.SetActive(true);
                    Medals[imageIndex].sprite = Singleton<LeagueCup>.Instance.BronzeMedalSprite;
                    imageIndex++;
                    if (imageIndex >= Medals.Length)
                    {
                        break;
                    }
                }
            }

            // Hides the leftover images so medals from an earlier team do not stay visible.
            for (int m = imageIndex; m < Medals.Length; m++)
            {
                Medals[m].gameObject.SetActive(false);
            }

            if (goldMedals + silverMedals + bronzeMedals > Medals.Length)
            {
                Medals[Medals.Length - 1].sprite = Singleton<LeagueCup>.Instance.PlusMedalSprite;
            }
        }
    }
}
