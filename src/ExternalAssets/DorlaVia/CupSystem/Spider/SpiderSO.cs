using Assets.Scripts.Core.Saving;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Spider
{
    /// <summary>
    /// Saved state of the championship's knock-out stage (GlobalData.SpiderDS). Only what the build
    /// reaches so far; the championship (LeagueCup) adds its series and matches.
    /// </summary>
    public class SpiderSO : ASaveObject
    {
        public override void WriteDefaults()
        {
        }
    }
}
