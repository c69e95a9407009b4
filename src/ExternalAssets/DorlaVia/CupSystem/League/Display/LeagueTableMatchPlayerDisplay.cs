/*
 * Connects the shared table match-player display to the LeagueCup singleton. It supplies that
 * cup's table, or null when no instance exists, and gets each match result's table reward from
 * LeagueCup.GetTableReward.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Table;
using Assets.ExternalAssets.DorlaVia.CupSystem.Table.Display;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League.Display
{
    public class LeagueTableMatchPlayerDisplay : TableMatchPlayerDisplay
    {
        protected override TableSO GetTableSO()
        {
            if (Singleton<LeagueCup>.Instance == null)
            {
                return null;
            }
            
            return Singleton<LeagueCup>.Instance.TableSO;
        }
        protected override CurrencyAmount GetReward(MatchResult matchResult)
        {
            return Singleton<LeagueCup>.Instance.GetTableReward(matchResult);
        }
    }
}
