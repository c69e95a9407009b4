/*
 * Championship variant whose stats refresh only applies QualityAddition to the overall value,
 * without running the inherited stats update first.
 */
namespace Assets.Scripts.Windows.BeforeLevel
{
    using static Data.GlobalData;
    using UnityEngine;

    public class BeforeLevelTeamControllerChampionship : BeforeLevelTeamController
    {
        public int ArtificialQuality = -1;
        
        public override void UpdateTeamStats()
        {
            if (TeamStats != null)
            {
                TeamStats.AdjustOverallValue(QualityAddition);
            }
        }
    }
}
