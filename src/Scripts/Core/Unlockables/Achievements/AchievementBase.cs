/*
 * Abstract ScriptableObject base that fixes the achievement contract the manager works with:
 * requirements, group membership, unlock and claim state, and platform IDs. BasicAchievement
 * stores these itself, while LeveledAchievement forwards most of them to its current tier.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Unlockables.Requirements;
using UnityEngine;

namespace Assets.Scripts.Core.Unlockables.Achievements
{
	public abstract class AchievementBase : ScriptableObject, IAchievement, IUnlockable
	{
		public abstract ARequirement[] Requirements { get; }
		public abstract List<AchievementGroup> Groups { get; set; }
		public abstract string ID { get; }
		public abstract string AndroidID { get; set; }
		public abstract string AmazonID { get; set; }
		public abstract string IosID { get; set; }
		public abstract string WebID { get; set; }
		public abstract object Param { get; set; }
		public abstract void Unlock();
		public abstract bool Unlocked { get; }
		public abstract bool JustUnlockedFlag { get; set; }
		public abstract float GetUnlockedRatio();
		public abstract bool CheckUnlocked(bool deepCheck = false);
		public abstract bool Claimed { get; set; }
		public abstract bool IsClaimable();
	}
}
