using System.Collections.Generic;
using Assets.Scripts.Core.Unlockables.Requirements;
using UnityEngine;

namespace Assets.Scripts.Core.Unlockables.Achievements
{
	/// <summary>
	/// A chain of tiers. Every member forwards to the current tier, so values change as the tier
	/// advances.
	/// </summary>
	[CreateAssetMenu(fileName = "LeveledAchievement", menuName = "DorlaVia/Achievements/Leveled Achievement")]
	public class LeveledAchievement : AchievementBase
	{
		public BasicAchievement[] Achievements;

		private BasicAchievement _currentAchievement;

		public string AchievementIDPrefix = "_leveled_";

		public bool ForceRewardClaiming = true;

		/// <summary>
		/// Picks the current tier whenever the asset is enabled or loaded.
		/// </summary>
		private void OnEnable()
		{
			ResetCurrent();
		}

		/// <summary>
		/// Picks the first tier that is unlocked but unclaimed (only when ForceRewardClaiming is
		/// on), or else the first one not yet unlocked. If no tier fits, the current tier is left
		/// as it was, or the last tier is used when none was set.
		/// </summary>
		private void ResetCurrent()
		{
			if (Achievements != null)
			{
				for (int i = 0; i < Achievements.Length; i++)
				{
					BasicAchievement a = Achievements[i];

					// when the forced claiming is ON, we want want to go through all of all of the 
					// achievements in this leveled achiev and find the next one with unclaimed reward
					if (a.Unlocked && ForceRewardClaiming && !a.Claimed)
					{
						_currentAchievement = a;
						break;
					}
					// or the next one that hasnt been unlocked yet
					if (!a.Unlocked)
					{
						_currentAchievement = a;
						break;
					}
				}

				if (_currentAchievement == null && Achievements.Length > 0)
				{
					_currentAchievement = Achievements[Achievements.Length - 1];
				}
			}
		}

		public override bool CheckUnlocked(bool deepCheck = false)
		{
			return _currentAchievement.CheckUnlocked(deepCheck);
		}

		public override float GetUnlockedRatio()
		{
			return _currentAchievement.GetUnlockedRatio();
		}

		public override ARequirement[] Requirements
		{
			get { return _currentAchievement.Requirements; }
		}

		public override bool Unlocked
		{
			get { return _currentAchievement.Unlocked; }
		}

		public override bool Claimed
		{
			get { return _currentAchievement.Claimed; }
			// Claiming the current tier can move on to the next tier.
			set
			{
				_currentAchievement.Claimed = value;
				ResetCurrent();
			}
		}

		public override bool JustUnlockedFlag
		{
			get { return _currentAchievement.JustUnlockedFlag; }
			set { _currentAchievement.JustUnlockedFlag = value; }
		}

		public override object Param
		{
			get { return _currentAchievement.Param; }
			set { _currentAchievement.Param = value; }
		}

		/// <summary>
		/// These are the current tier's groups, so after an advance the manager sees the next
		/// tier's groups.
		/// </summary>
		public override List<AchievementGroup> Groups
		{
			get { return _currentAchievement.Groups; }
			set { _currentAchievement.Groups = value; }
		}

		public override bool IsClaimable()
		{
			return _currentAchievement.IsClaimable();
		}

		/// <summary>
		/// Prefix plus the current tier's ID, e.g. tier "a" gives "_leveled_a". Saved states use
		/// this form, which GetBasicAchievement matches.
		/// </summary>
		public override string ID
		{
			get { return AchievementIDPrefix + _currentAchievement.ID; }
		}

		public override string AndroidID
		{
			get { return _currentAchievement.AndroidID; }
			set { _currentAchievement.AndroidID = value; }
		}

		public override string AmazonID
		{
			get { return _currentAchievement.AmazonID; }
			set { _currentAchievement.AmazonID = value; }
		}

		public override string IosID
		{
			get { return _currentAchievement.IosID; }
			set { _currentAchievement.IosID = value; }
		}

		public override string WebID
		{
			get { return _currentAchievement.WebID; }
			set { _currentAchievement.WebID = value; }
		}

		/// <summary>
		/// With ForceRewardClaiming on, the tier just unlocked stays current until its reward is
		/// claimed.
		/// </summary>
		public override void Unlock()
		{
			_currentAchievement.Unlock();
			ResetCurrent();
		}

		/// <summary>
		/// Searches all tiers, not just the current one. Returns null if no prefixed ID matches.
		/// </summary>
		public BasicAchievement GetBasicAchievement(string achievementID)
		{
			for (int i = 0; i < Achievements.Length; i++)
			{
				BasicAchievement a = Achievements[i];

				if (AchievementIDPrefix + a.ID == achievementID)
				{
					return a;
				}
			}

			return null;
		}
	}
}
