/*
 * Inspector test component for the LeagueCup singleton. Start caches its table, spider and league
 * data so they show in the inspector. The buttons create a league of groups A to H with the group
 * and team chosen in the inspector. Other buttons force the player's current match to a 3-0 win or
 * loss, or re-send the table's change signal.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider;
using Assets.ExternalAssets.DorlaVia.CupSystem.Table;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    public class LeagueTester : MonoBehaviour, IInspectable
    {
        public CupGroupID SelectGroupID;
        public TeamID SelectTeamID;
        public TableSO TableSO;
        public SpiderSO SpiderSO;
        public LeagueCupSO LeagueCupSO;

        /// <summary>
        /// This reads the singleton's data, so LeagueCup must already be initialized when Start
        /// runs.
        /// </summary>
        private void Start()
        {
            TableSO = Singleton<LeagueCup>.Instance.TableSO;
            SpiderSO = Singleton<LeagueCup>.Instance.SpiderSO;
            LeagueCupSO = Singleton<LeagueCup>.Instance.LeagueSO;
        }
        
        [ShowAsButton]
        public void CreateLeague()
        {
            CupGroupID[] groupIds = new CupGroupID[]
            {
                CupGroupID.GroupA,
                CupGroupID.GroupB,
                CupGroupID.GroupC,
                CupGroupID.GroupD,
                CupGroupID.GroupE,
                CupGroupID.GroupF,
                CupGroupID.GroupG,
                CupGroupID.GroupH,
            };

            Singleton<LeagueCup>.Instance.CreateCup(groupIds, SelectGroupID, SelectTeamID);
            TableSO = Singleton<LeagueCup>.Instance.TableSO;
            SpiderSO = Singleton<LeagueCup>.Instance.SpiderSO;
        }
        
        [ShowAsButton]
        public void WinMatch()
        {
            var match = Singleton<LeagueCup>.Instance.GetCurrentMatch();
            if (match == null)
            {
                return;
            }

            // The player's side is found by comparing string IDs. Example: with the player as
            // Team2, a win sets Score1 0 and Score2 3.
            if (match.Team1 == Singleton<LeagueCup>.Instance.SelectedTeamID.ToStringID())
            {
                match.Score1 = 3;
                match.Score2 = 0;
                // Results go through CompleteCurrentMatch, so they are saved and the stage can
                // advance just like a real match.
                Singleton<LeagueCup>.Instance.CompleteCurrentMatch(match);
            }
            else
            {
                match.Score1 = 0;
                match.Score2 = 3;
                Singleton<LeagueCup>.Instance.CompleteCurrentMatch(match);
            }
        }
        
        [ShowAsButton]
        public void LooseMatch()
        {
            var match = Singleton<LeagueCup>.Instance.GetCurrentMatch();
            if (match == null)
            {
                return;
            }
            
            // The mirror of WinMatch: the player's side gets 0 and the other side 3.
            if (match.Team1 == Singleton<LeagueCup>.Instance.SelectedTeamID.ToStringID())
            {
                match.Score1 = 0;
                match.Score2 = 3;
                Singleton<LeagueCup>.Instance.CompleteCurrentMatch(match);
            }
            else
            {
                match.Score1 = 3;
                match.Score2 = 0;
                Singleton<LeagueCup>.Instance.CompleteCurrentMatch(match);
            }
        }
        
        [ShowAsButton]
        public void UpdateTableGraphic()
        {
            if (TableSO != null)
            {
                // This goes to every listener on the table's signal, including
                // LeagueCup.OnTableChange, so State is re-derived as well as redrawn.
                TableSO.OnChangeSignal.Dispatch(TableSO);
            }
        }
    }
}
