/*
 * Persists which achievements are unlocked and claimed as an array of ID records in a
 * JSDataStorage save object, and replays them through a callback on load.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Saving;

namespace Assets.Scripts.Core.Unlockables.Achievements
{
	public class AchievementStateUtils
	{
		private JSDataStorage<AchievementStatesSO> _achievementStates;

		public AchievementStateUtils()
		{
			_achievementStates = new JSDataStorage<AchievementStatesSO>("_ach", "uspech");
		}

		/// <summary>
		/// Replaces the stored array on every call and writes every entry as unlocked, since the
		/// list passed in holds unlocked achievements.
		/// </summary>
		public void SaveUnlocked(List<IAchievement> unlockedAchievements)
		{
			AchievementState[] achievementStates = new AchievementState[unlockedAchievements.Count];
			for (int i = 0; i < achievementStates.Length; i++)
			{
				IAchievement achievement = unlockedAchievements[i];
				achievementStates[i] = new AchievementState(achievement.ID, true, achievement.Claimed);
			}

			this._achievementStates.Data.States = achievementStates;
			this._achievementStates.Save();
		}

		/// <summary>
		/// Does nothing when the callback is null or nothing was saved. Only ID and Claimed reach
		/// the callback; the stored Unlocked flag is not read.
		/// </summary>
		public void LoadUnlocked(Action<string, bool> unlockCallback)
		{
			if (unlockCallback == null)
			{
				return;
			}

			AchievementState[] achievementStates = this._achievementStates.Data.States;
			if (achievementStates == null)
			{
				return;
			}

			for (int i = 0; i < achievementStates.Length; i++)
			{
				AchievementState achievementState = achievementStates[i];
				unlockCallback(achievementState.ID, achievementState.Claimed);
			}
		}
	}

	public class AchievementStatesSO : ASaveObject
	{
		public AchievementState[] States;

		public AchievementStatesSO()
		{
		}

		/// <summary>
		/// A null array is what LoadUnlocked treats as nothing saved.
		/// </summary>
		public override void WriteDefaults()
		{
			States = null;
		}
	}

	[Serializable]
	public struct AchievementState
	{
		public string ID;
		public bool Unlocked;
		public bool Claimed;

		public AchievementState(string id, bool unlocked, bool claimed)
		{
			ID = id;
			Unlocked = unlocked;
			Claimed = claimed;
		}
	}
}
