/*
 * Runtime side of a campaign season. It binds a list of match objects and serialized rewards to
 * their saved state in SeasonSO, creating any missing save entries, and relays their changes as
 * season-level signals. InitializeWithSavedData must run first, because it fills the lookup
 * dictionaries and subscribes to each match and reward. The three Link methods then wire the
 * requirement objects to the campaigns manager. Match unlocks and star changes update the saved
 * Unlocked flag and a cached star total, and completion requirements set Completed. Changes to
 * saved state set NeedsSaving, which SaveIfNeeded consumes by saving SeasonDS.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.UnlockRequirement;
using Assets.Scripts.Core.Saving;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.Season
{
	[System.Serializable]
	public abstract class ASeason : MonoBehaviour
	{
		#region Variables

		/// <summary>
		/// Replaced wholesale by InitializeWithSavedData; until then it is empty, so index and ID
		/// scans find nothing.
		/// </summary>
		private List<ASeasonMatch> _matches = new List<ASeasonMatch>();
		/// <summary>
		/// Null until InitializeWithSavedData runs, which is why GetSeasonMatch guards against
		/// null.
		/// </summary>
		private Dictionary<string, ASeasonMatch> _matchesDictionary;

		[SerializeField]
		private List<SeasonReward> _rewards = new List<SeasonReward>();
		private Dictionary<string, SeasonReward> _rewardsDictionary;

		/// <summary>
		/// Set once any match has NoLock, which makes IsUnlocked true regardless of the saved flag;
		/// nothing here sets it back to false.
		/// </summary>
		protected bool _containsNoLock;

		/// <summary>
		/// Cached total from RecalcUnlockedStars; GetNumberOfUnlockedStars returns it without
		/// recomputing.
		/// </summary>
		private int _unlockedStars;

		public SeasonPresetID UniqueID;
		public string SeasonName = "Wooden League";
		public Sprite SeasonIcon;
		public MatchUnlockRequirement CompletionMatchRequirement;
		public SeasonStarRequirement CompletionSeasonRequirement;
		/// <summary>
		/// Stays -1 until assigned through SeasonIndex.
		/// </summary>
		private int _seasonIndex = -1;

		#endregion

		#region Properties

		public int SeasonIndex { get { return _seasonIndex; } set { _seasonIndex = value; } }

		/// <summary>
		/// Dirty flag, set when saved state is created or changed and cleared only by SaveIfNeeded.
		/// </summary>
		public bool NeedsSaving { get; protected set; }

		public bool IsUnlocked { get { return SeasonSO.Unlocked || _containsNoLock; } }

		public bool IsCompleted { get { return SeasonSO.Completed; } }

		#endregion

		#region Listeners

		/// <summary>
		/// Carries campaign-wide change kinds, while ChangeSignal carries season-local ones; both
		/// pass this season as the first argument.
		/// </summary>
		private Signal<ASeason, CampaignGlobalChangeType> _globalChangeSignal = new Signal<ASeason, CampaignGlobalChangeType>();

		public Signal<ASeason, CampaignGlobalChangeType> GlobalChangeSignal { get { return _globalChangeSignal; } }

		protected void DispatchGlobalChangeSignal(CampaignGlobalChangeType globalChangeType)
		{
			_globalChangeSignal.Dispatch(this, globalChangeType);
		}

		private Signal<ASeason, CampaignChangeType> _changeSignal = new Signal<ASeason, CampaignChangeType>();

		public Signal<ASeason, CampaignChangeType> ChangeSignal { get { return _changeSignal; } }

		protected void DispatchChangeSignal(CampaignChangeType changeType)
		{
			_changeSignal.Dispatch(this, changeType);
		}
		#endregion

		#region Initialization

		/// <summary>
		/// Adopts the given list as the season's match order. For each match it looks up or creates
		/// the save entry and subscribes to its changes, then does the same for the serialized
		/// rewards. Duplicate match or reward IDs make Dictionary.Add throw partway through the
		/// loop. A newly created match entry gets WriteDefaults and sets NeedsSaving.
		/// </summary>
		public virtual void InitializeWithSavedData(List<ASeasonMatch> matches)
		{
			_matches = matches;
			int MatchCount = _matches.Count;
			_matchesDictionary = new Dictionary<string, ASeasonMatch>(MatchCount);
			for (int i = 0; i < MatchCount; i++)
			{
				ASeasonMatch match = _matches[i];
				string ID = match.UniqueID.Value;
				_matchesDictionary.Add(ID, match);
				ASeasonMatchSO matchSO = SeasonSO.GetMatch(ID);
				if (matchSO == null)
				{
					matchSO = SeasonSO.AddMatch();
					matchSO.ID = ID;
					matchSO.WriteDefaults();
					NeedsSaving = true;
				}
				// Once one match is NoLock, the flag stays true for the rest of the loop.
				_containsNoLock = _containsNoLock || match.NoLock;
				match.MatchSO = matchSO;
				match.ChangeSignal.AddListener(OnCampaignMatchChange);
			}
			// Runs after the loop, so the total covers every match in the list.
			RecalcUnlockedStars();

			int rewardsCount = _rewards.Count;
			_rewardsDictionary = new Dictionary<string, SeasonReward>(rewardsCount);

			for (int i = 0; i < rewardsCount; i++)
			{
				SeasonReward reward = _rewards[i];
				string ID = reward.PresetID.Value;
				_rewardsDictionary.Add(ID, reward);
				SeasonRewardSO rewardSO = null;
				// Returns true when no saved entry existed and a fresh unclaimed one was appended
				// to SeasonSO.Rewards, which also forces a save.
				bool newRewardSO = SeasonSO.GetOrAddRewardClaimed(ID, out rewardSO);
				NeedsSaving = NeedsSaving || newRewardSO;
				reward.SeasonRewardSO = rewardSO;
				reward.ChangeSignal.AddListener(OnCampaignRewardsChange);
			}
		}

		/// <summary>
		/// First linking stage. Because the handler is subscribed before LinkToSourceObject, any
		/// unlock event raised while linking reaches OnCompletionReqsChange. Each match and reward
		/// then links its own requirements.
		/// </summary>
		public void LinkMatchRequirementObjects(ACampaignsManager aCampaignsManager)
		{
			CompletionMatchRequirement.OnUnlockEvent += OnCompletionReqsChange;
			CompletionMatchRequirement.LinkToSourceObject(aCampaignsManager);

			for (int i = 0; i < _matches.Count; i++)
			{
				ASeasonMatch match = _matches[i];
				match.LinkMatchRequirementObjects(aCampaignsManager);
			}

			for (int i = 0; i < _rewards.Count; i++)
			{
				SeasonReward reward = _rewards[i];
				reward.LinkRequirementObjects(aCampaignsManager);
			}
		}

		/// <summary>
		/// Second linking stage, covering the star-based completion requirement and each match's
		/// campaign-level requirements. It shares OnCompletionReqsChange with the match
		/// requirement, so either requirement can complete the season.
		/// </summary>
		public void LinkSeasonRequirementObjects(ACampaignsManager aCampaignsManager)
		{
			CompletionSeasonRequirement.OnUnlockEvent += OnCompletionReqsChange;
			CompletionSeasonRequirement.LinkToSourceObject(aCampaignsManager);

			for (int i = 0; i < _matches.Count; i++)
			{
				ASeasonMatch match = _matches[i];
				match.LinkCampaignRequirementObjects(aCampaignsManager);
			}
		}

		/// <summary>
		/// Third linking stage, in which only matches take part.
		/// </summary>
		public void LinkGlobalRequirementObjects(ACampaignsManager aCampaignsManager)
		{
			for (int i = 0; i < _matches.Count; i++)
			{
				ASeasonMatch match = _matches[i];
				match.LinkGlobalRequirementObjects(aCampaignsManager);
			}
		}

		/// <summary>
		/// Marks the season completed only when at least one completion requirement is enabled and
		/// every enabled one is unlocked; disabled requirements are ignored. Example: the match
		/// requirement is enabled and unlocked and the star requirement is disabled, so Completed
		/// becomes true. If neither is enabled nothing happens, and a completed season is never
		/// reset here.
		/// </summary>
		private void OnCompletionReqsChange()
		{
			if (SeasonSO != null && !SeasonSO.Completed)
			{
				if (CompletionMatchRequirement.Enabled || CompletionSeasonRequirement.Enabled)
				{
					bool completed = true;
					// Check match reqs
					if (CompletionMatchRequirement.Enabled && !CompletionMatchRequirement.Unlocked)
					{
						completed = false;
					}

					if (CompletionSeasonRequirement.Enabled && !CompletionSeasonRequirement.Unlocked)
					{
						completed = false;
					}

					if (completed)
					{
						SeasonSO.Completed = true;
						NeedsSaving = true;
					}
				}
			}
		}

		#endregion

		#region Season Access

		public ASeasonMatch GetSeasonMatch(string matchID)
		{
			ASeasonMatch match = null;
			// Returns null for unknown IDs and before initialization.
			if (_matchesDictionary != null) _matchesDictionary.TryGetValue(matchID, out match);
			return match;
		}

		/// <summary>
		/// Get the first Match of the Season, return null if they're no first level.
		/// </summary>
		public ASeasonMatch GetFirstMatch()
		{
			if (_matches.Count > 0) return _matches[0];
			return null;
		}

		public int GetNumOfMatches()
		{
			if (_matches != null) return _matches.Count;
			return -1;
		}

		/// <summary>
		/// Returns true whenever matchID is in the season, and for the last match nextMatchID is
		/// null, so true does not guarantee a next match. Example with matches A and B: A gives
		/// true and "B", B gives true and null, and C gives false and null.
		/// </summary>
		public bool GetNextMatch(string matchID, out string nextMatchID)
		{
			for (int i = 0; i < _matches.Count; i++)
			{
				ASeasonMatch match = _matches[i];
				if (match.UniqueID.Value == matchID)
				{
					if (i < _matches.Count - 1)
					{
						nextMatchID = _matches[i + 1].UniqueID.Value;
						return true;
					}
					else
					{
						nextMatchID = null;
						return true;
					}
				}
			}
			nextMatchID = null;
			return false;
		}

		/// <summary>
		/// Same search as the out-parameter overload, but it cannot tell the last match from an
		/// unknown ID, since both return null.
		/// </summary>
		public ASeasonMatch GetNextMatch(string matchID)
		{
			for (int i = 0; i < _matches.Count; i++)
			{
				ASeasonMatch match = _matches[i];
				if (match.UniqueID.Value == matchID)
				{
					if (i < _matches.Count - 1)
					{
						return _matches[i + 1];
					}
					else
					{
						return null;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the current campaign level index.
		/// </summary>
		public int GetCampaignMatchIndex(string matchID)
		{
			// Linear scan in list order; returns -1 when the ID is not found.
			for (int i = 0; i < _matches.Count; i++)
			{
				if (_matches[i].UniqueID.Value == matchID)
				{
					return i;
				}
			}
			return -1;
		}

		public int GetNumberOfUnlockedStars()
		{
			return _unlockedStars;
		}

		/// <summary>
		/// The storage that Save and SaveIfNeeded write; subclasses supply it together with
		/// SeasonSO.
		/// </summary>
		protected abstract Scripts.Core.Saving.ADataStorage SeasonDS { get; }

		protected abstract ISeasonSO SeasonSO { get; }
		#endregion

		#region Saving

		/// <summary>
		/// Saves unconditionally and leaves NeedsSaving as it was.
		/// </summary>
		public void Save()
		{
			SeasonDS.Save();
		}

		public void SaveIfNeeded()
		{
			if (NeedsSaving)
			{
				SeasonDS.Save();
				NeedsSaving = false;
			}
		}

		/// <summary>
		/// Per-campaign storage cache, shared by all seasons because it is static, and created on
		/// first lookup.
		/// </summary>
		private static Dictionary<string, JSDataStorage<SoccerSeasonSO>> _campaignSOs;

		/// <summary>
		/// Returns the cached storage for campaignID or creates and caches one, so each ID maps to
		/// a single JSDataStorage instance.
		/// </summary>
		private static JSDataStorage<SoccerSeasonSO> GetCampaignStorage(string campaignID)
		{
			if (_campaignSOs == null) _campaignSOs = new Dictionary<string, JSDataStorage<SoccerSeasonSO>>();
			if (_campaignSOs.ContainsKey(campaignID))
			{
				JSDataStorage<SoccerSeasonSO> ds;
				_campaignSOs.TryGetValue(campaignID, out ds);
				return ds;
			}
			else
			{
				JSDataStorage<SoccerSeasonSO> ds = new JSDataStorage<SoccerSeasonSO>(campaignID, "kampan");
				_campaignSOs.Add(campaignID, ds);
				return ds;
			}
		}

		private static SoccerSeasonSO GetCampaignSO(string campaignID)
		{
			JSDataStorage<SoccerSeasonSO> campaignStorage = GetCampaignStorage(campaignID);
			return campaignStorage == null ? null : campaignStorage.Data;
		}

		/// <summary>
		/// Returns null when the campaign's storage holds no data.
		/// </summary>
		private static ASeasonMatchSO GetCampaignMatchSO(string campaignID, string matchID)
		{
			SoccerSeasonSO soccerSeasonSO = GetCampaignSO(campaignID);
			if (soccerSeasonSO == null) return null;
			return soccerSeasonSO.GetMatch(matchID);
		}

		#endregion

		#region Season Rewards

		public SeasonReward GetCampaignReward(string rewardID)
		{
			if (_rewardsDictionary == null) return null;
			SeasonReward reward = null;
			_rewardsDictionary.TryGetValue(rewardID, out reward);
			return reward;
		}

		/// <summary>
		/// Returns the live serialized list, so changes the caller makes affect this season.
		/// </summary>
		public List<SeasonReward> GetCampaignRewards()
		{
			return _rewards;
		}

		/// <summary>
		/// True if any reward's requirement is met but the reward is not yet claimed.
		/// </summary>
		public bool HasClaimableReward()
		{
			if (_rewards == null) return false;
			for (int i = 0; i < _rewards.Count; i++)
			{
				SeasonReward reward = _rewards[i];
				if (reward.IsRequirementCompleted && !reward.IsClaimed()) return true;
			}
			return false;
		}
		#endregion

		#region NoStarsLogic

		private void OnCampaignSOChange(CampaignSOChangeType changeType)
		{
			CampaignChangeType campaignChangeType = changeType.ToCampaignType();
			DispatchChangeSignal(campaignChangeType);
			DispatchGlobalChangeSignal(campaignChangeType.ToCampaignGlobalType());
		}

		/// <summary>
		/// Keeps the saved Unlocked flag in step with the matches and refreshes the star cache. An
		/// Unlock change unlocks the season directly, while Others unlocks it only if some match
		/// reports IsUnlocked. Stars and Others recompute the total and broadcast Stars and
		/// SeasonStars before the match's own change is forwarded as a global signal, so listeners
		/// see the updated total first.
		/// </summary>
		private void OnCampaignMatchChange(ASeasonMatch match, CampaignMatchChangeType changeType)
		{
			if (!SeasonSO.Unlocked)
			{
				if (changeType == CampaignMatchChangeType.Unlock)
				{
					SeasonSO.Unlocked = true;
					NeedsSaving = true;
				}
				else if (changeType == CampaignMatchChangeType.Others)
				{
					for (int i = 0; i < _matches.Count; i++)
					{
						if (_matches[i].IsUnlocked)
						{
							SeasonSO.Unlocked = true;
							NeedsSaving = true;
							break;
						}
					}
				}
			}
			if (changeType == CampaignMatchChangeType.Stars || changeType == CampaignMatchChangeType.Others)
			{
				RecalcUnlockedStars();
				// Stars should only be saved by the SeasonMatch delegate.
				if (changeType == CampaignMatchChangeType.Stars)
				{
					NeedsSaving = true;
				}
				DispatchChangeSignal(CampaignChangeType.Stars);
				DispatchGlobalChangeSignal(CampaignGlobalChangeType.SeasonStars);
			}

			DispatchGlobalChangeSignal(changeType.ToCampaignGlobalType());
		}

		/// <summary>
		/// Rewards produce only a global signal; the local ChangeSignal is not raised for them.
		/// </summary>
		private void OnCampaignRewardsChange(ASeasonReward reward, CampaignRewardChangeType changeType)
		{
			DispatchGlobalChangeSignal(changeType.ToCampaignGlobalType());
		}

		/// <summary>
		/// Rebuilds the cached total from scratch by summing each match's count; for example,
		/// matches with 3, 2 and 0 stars give 5. With a null list the result is 0.
		/// </summary>
		public int RecalcUnlockedStars()
		{
			_unlockedStars = 0;
			if (_matches != null)
			{
				for (int i = _matches.Count, j = 0; j < i; j++)
				{
					_unlockedStars += _matches[j].GetNumberOfUnlockedStars();
				}
				return _unlockedStars;
			}
			return _unlockedStars;
		}
		#endregion
	}
}
