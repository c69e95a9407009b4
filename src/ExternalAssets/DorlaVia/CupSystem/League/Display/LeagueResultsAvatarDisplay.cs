/*
 * Fills the league results podium once the league bracket has ended. Each of the first three
 * places shows an avatar: the player's current card for the selected team, or otherwise the first
 * player of that team's autofilled roster. Each place also gets fixed animation states. If the
 * selected team finished below third, a separate panel shows its place number and the player's
 * avatar; otherwise that panel is hidden. The view subscribes to the league change signal while
 * enabled and redraws on every change.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Graphic.LeveledCards.Player;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League.Display
{
    public class LeagueResultsAvatarDisplay : MonoBehaviour
    {
        public PlayerAvatarController Place1Avatar;
        public PlayerAvatarController Place2Avatar;
        public PlayerAvatarController Place3Avatar;

        public PlayerAnimationController Place1Animation;
        public PlayerAnimationController Place2Animation;
        public PlayerAnimationController Place3Animation;

        public PlayerAvatarController LowerPlaceAvatar;
        public PlayerAnimationController LowerPlaceAnimation;
        public Text LowerPlaceText;
        public GameObject LowerPlaceGO;

        /// <summary>
        /// Subscribes before the first draw, so later league changes redraw the view.
        /// </summary>
        void OnEnable()
        {
            Singleton<LeagueCup>.Instance.OnChangeSignal.AddListener(OnLeagueChange);

            UpdateData();
        }

        /// <summary>
        /// The instance check covers teardown, when the league singleton may already be gone.
        /// </summary>
        void OnDisable()
        {
            if (Singleton<LeagueCup>.Instance != null)
            {
                Singleton<LeagueCup>.Instance.OnChangeSignal.RemoveListener(OnLeagueChange);
            }
        }

        /// <summary>
        /// Does nothing without a league instance. It also returns before touching the lower-place
        /// panel if the bracket has not ended, so the panel keeps its previous state.
        /// </summary>
        public void UpdateData()
        {
            if (Singleton<LeagueCup>.Instance == null)
            {
                return;
            }

            string teamID = null;
            int playerPlace = 0;

            var spiderSO = Singleton<LeagueCup>.Instance.SpiderSO;
            if (spiderSO.SpiderEnded)
            {
                teamID = spiderSO.GetTeamAtFirstPlace();

                if (Place1Avatar != null)
                {
                    // Team IDs are compared as strings, so the selected team's enum is converted
                    // with ToStringID first.
                    if (teamID == Singleton<LeagueCup>.Instance.SelectedTeamID.ToStringID())
                    {
                        Place1Avatar.SetCardID(CampaignGlobalData.CurrentLeveledCardID);
                    }
                    else
                    {
                        // Other teams show the card of Player1 from their autofilled roster,
                        // converted to a card enum.
                        Place1Avatar.SetCardID(CardIDUtils.ToEnum(Singleton<LeagueCup>.Instance.GetTeamPlayersWithAutofill(teamID).Player1));
                    }
                }

                if (Place1Animation != null)
                {
                    // First place gets a different state combination from second and third, which
                    // share (false, true, false).
                    Place1Animation.SetStates(false, false, true);
                }

                teamID = spiderSO.GetTeamAtSecondPlace();

                if (Place2Avatar != null)
                {
                    if (teamID == Singleton<LeagueCup>.Instance.SelectedTeamID.ToStringID())
                    {
                        Place2Avatar.SetCardID(CampaignGlobalData.CurrentLeveledCardID);
                    }
                    else
                    {
                        Place2Avatar.SetCardID(CardIDUtils.ToEnum(Singleton<LeagueCup>.Instance.GetTeamPlayersWithAutofill(teamID).Player1));
                    }
                }

                if (Place2Animation != null)
                {
                    Place2Animation.SetStates(false, true, false);
                }

                teamID = spiderSO.GetTeamAtThirdPlace();

                if (Place3Avatar != null)
                {
                    if (teamID == Singleton<LeagueCup>.Instance.SelectedTeamID.ToStringID())
                    {
                        Place3Avatar.SetCardID(CampaignGlobalData.CurrentLeveledCardID);
                    }
                    else
                    {
                        Place3Avatar.SetCardID(CardIDUtils.ToEnum(Singleton<LeagueCup>.Instance.GetTeamPlayersWithAutofill(teamID).Player1));
                    }
                }

                if (Place3Animation != null)
                {
                    Place3Animation.SetStates(false, true, false);
                }

                // The selected team's final place decides whether the lower-place panel is used.
                playerPlace = spiderSO.GetTeamPlace(Singleton<LeagueCup>.Instance.SelectedTeamID.ToStringID());
            }
            else
            {
                return;
            }

            // Only places 4 and below use the lower panel; places 1 to 3 are already shown on the
            // podium, so the panel is hidden.
            if (playerPlace > 3)
            {
                if (LowerPlaceGO != null)
                {
                    LowerPlaceGO.SetActive(true);
                    if (LowerPlaceText != null)
                    {
                        LowerPlaceText.text = playerPlace.ToString();
                    }

                    if (LowerPlaceAvatar != null)
                    {
                        LowerPlaceAvatar.SetCardID(CampaignGlobalData.CurrentLeveledCardID);
                    }

                    if (LowerPlaceAnimation != null)
                    {
                        LowerPlaceAnimation.SetStates(true, false, false);
                    }
                }
            }
            else
            {
                if (LowerPlaceGO != null)
                {
                    LowerPlaceGO.SetActive(false);
                }
            }
        }

        #region Callbacks
        private void OnLeagueChange()
        {
            UpdateData();
        }
        #endregion
    }
}
