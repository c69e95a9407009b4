using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using strange.extensions.signal.impl;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward
{
	/// <summary>
	/// A reward of a season; ChangeSignal tells when it unlocks or is claimed.
	/// </summary>
	[Serializable]
	public abstract class ASeasonReward
	{
		[NonSerialized]
		private Signal<ASeasonReward, CampaignRewardChangeType> _changeSignal = new Signal<ASeasonReward, CampaignRewardChangeType>();

		public Signal<ASeasonReward, CampaignRewardChangeType> ChangeSignal { get { return _changeSignal; } }

		protected void DispatchChangeSignal(CampaignRewardChangeType changeType)
		{
			_changeSignal.Dispatch(this, changeType);
		}
	}
}
