using Assets.Scripts.Core.Saving;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Table
{
    /// <summary>
    /// Saved state of the championship's group stage (GlobalData.TableDS). Only what the build
    /// reaches so far; the championship (LeagueCup) adds its rounds and matches.
    /// </summary>
    public class TableSO : ASaveObject
    {
        public override void WriteDefaults()
        {
        }
    }
}
