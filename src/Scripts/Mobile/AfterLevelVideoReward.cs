/*
 * Gates an after-level rewarded-video button on a minimum number of played matches, then defers to
 * the VideoRewardButton base for its own checks and activation. Once the base reward has run, it
 * logs each watched video to analytics under the after-level context.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Data;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Analytics;

namespace Assets.Scripts.Mobile
{
	public class AfterLevelVideoReward : VideoRewardButton
	{
	    public int NumOfMatchesRequired;

	    public override bool CanBeActivated()
	    {
	        if (GlobalData.StatsData.MatchesPlayed < NumOfMatchesRequired)
	        {
	            return false;
	        }

	        return base.CanBeActivated();
	    }

	    public override void ActivateIfReady(bool reset)
	    {
	        // Uses the same gate as CanBeActivated, so too few matches makes activation a silent
	        // no-op.
	        if (GlobalData.StatsData.MatchesPlayed < NumOfMatchesRequired)
	        {
	            return;
	        }

	        base.ActivateIfReady(reset);
	    }

	    protected override void OnRewarded()
	    {
	        base.OnRewarded();
			Singleton<GAWrapper>.Instance.LogVideoAdWatched(GAWrapper.ActionContext.AfterLevelReward);
	    }
	}
}
