/*
 * Connects the shared table position display to the LeagueCup singleton's table, returning null
 * when no LeagueCup instance exists so the base class gets no table.
 */
using Assets.ExternalAssets.DorlaVia.CupSystem.Table;
using Assets.ExternalAssets.DorlaVia.CupSystem.Table.Display;
using Assets.Scripts.Core;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League.Display
{
    public class LeagueTablePositionDisplay : TablePositionDisplay
    {
        protected override TableSO GetTableSO()
        {
            if (Singleton<LeagueCup>.Instance == null)
            {
                return null;
            }
            
            return Singleton<LeagueCup>.Instance.TableSO;
        }
    }
}
