/*
 * Tracks a fixed set of achievements supplied by a subclass, sorted into per-group lists so each
 * check scans only the achievements registered for that group. Awake builds the lists, puts each
 * achievement that has a group list into its own groups plus All and AllLocked, then replays saved
 * unlock states. A check asks every achievement in one group whether it is now unlocked. Each one
 * that is gets removed from all groups, appended to the just-unlocked and unlocked lists,
 * announced through a signal and saved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Unlockables.Achievements
{
	public abstract class AAchievementsManager : MonoBehaviour
	{
		// not changed list should be in order of _groups index values
		// ============ not changed variables
		private AchievementBase[] _achievements;

		[SerializeField]
		/// <summary>
		/// the achievements are stored in groups that are later used for checking based on complexity
		/// group's index must be same as it is in enum GlobalAchievementGroups
		/// </summary>
		private List<AchievementBase>[] _groups;

		// ============ changing variables
		[SerializeField]
		private List<IAchievement> _justUnlocked;

		/// <summary>
		/// Every achievement unlocked so far, whether restored from save or found by a check;
		/// SaveUnlockedAchievements writes this whole list, claimed states included.
		/// </summary>
		[SerializeField]
		private List<IAchievement> _unlockedAchievements;
		private bool _suspendTimerCheck;

		// performance helper
		private int frameCouter15;
		private int frameCouter60;

		// ============ signals
		private strange.extensions.signal.impl.Signal<IAchievement> _onAchievementUnlockedSignal;
		private strange.extensions.signal.impl.Signal<IAchievement> _onAchievementProgressCheckSignal;
		/// <summary>
		/// The progress and checked signals are created only when their properties are first read,
		/// so CheckAchievements skips them until a listener asks for them.
		/// </summary>
		private strange.extensions.signal.impl.Signal<AchievementGroup> _onAchievementCheckedSignal;

		private AchievementStateUtils stateUtils;

		/// <summary>
		/// Called once from Initialize; the returned array becomes Achievements and is not
		/// reassigned afterwards.
		/// </summary>
		protected abstract AchievementBase[] InitAchievements();

		public strange.extensions.signal.impl.Signal<IAchievement> OnAchievementUnlockedSignal
		{
			get { return _onAchievementUnlockedSignal; }
		}

		public strange.extensions.signal.impl.Signal<IAchievement> OnAchievementProgressCheckSignal
		{
			get
			{
				if (_onAchievementProgressCheckSignal == null)
				{
					_onAchievementProgressCheckSignal = new strange.extensions.signal.impl.Signal<IAchievement>();
				}
				return _onAchievementProgressCheckSignal;
			}
		}

		public strange.extensions.signal.impl.Signal<AchievementGroup> OnAchievementCheckedSignal
		{
			get
			{
				if (_onAchievementCheckedSignal == null)
				{
					_onAchievementCheckedSignal = new strange.extensions.signal.impl.Signal<AchievementGroup>();
				}
				return _onAchievementCheckedSignal;
			}
		}

		private void Awake()
		{
			Initialize();

			frameCouter15 = 0;
			frameCouter60 = 0;
		}

		private void Initialize()
		{
			// InitGroups must run before the loop below because AddToGroup indexes _groups, and
			// the unlock signal is created here before any unlock can dispatch it.
			_achievements = InitAchievements();
			_justUnlocked = new List<IAchievement>();
			_unlockedAchievements = new List<IAchievement>();
			InitGroups();
			_onAchievementUnlockedSignal = new strange.extensions.signal.impl.Signal<IAchievement>();

			stateUtils = new AchievementStateUtils();

			for (int i = 0; i < _achievements.Length; i++)
			{
				AchievementBase a = _achievements[i];

				// Achievements whose Groups list is null are left out of every group, including
				// All and AllLocked, so group checks never reach them.
				if (a.Groups != null)
				{
					for (int j = 0; j < a.Groups.Count; j++)
					{
						AchievementGroup group = a.Groups[j];
						AddToGroup(a, group);
					}
					AddToGroup(a, AchievementGroup.All);
					AddToGroup(a, AchievementGroup.AllLocked);
				}
			}

			// Loading runs last because each restored unlock removes its achievement from the
			// groups just filled; nothing is dispatched or saved while loading.
			stateUtils.LoadUnlocked(UnlockAchievementInternal);
		}

		private void InitGroups()
		{
			// AchievementGroup values are cast to int to index this array, so every group value
			// must be below N_OF_GROUPS.
			int count = (int)AchievementGroup.N_OF_GROUPS;
			// creates organized list that will contain grouped achievements
			_groups = new List<AchievementBase>[count];
			for (int i = 0; i < count; i++)
			{
				_groups[i] = new List<AchievementBase>();
			}
		}

		/// <summary>
		/// Matches an exact ID against Achievements, and an unknown ID does nothing. For a leveled
		/// entry the compared ID is its prefixed current-tier ID. The unlock signal is sent only
		/// when dispatchSignal is true, but the unlocked list is always saved.
		/// </summary>
		public void UnlockAchievement(string achievementID, bool dispatchSignal = false)
		{
			AchievementBase a = null;

			for (int i = 0; i < Achievements.Length; i++)
			{
				a = Achievements[i];

				if (a.ID == achievementID)
				{
					break;
				}
				a = null;
			}

			if (a != null)
			{
				a.Unlock();

				_justUnlocked.Add(a);
				_unlockedAchievements.Add(a);
				RemoveFromAllGroups(a);

				if (dispatchSignal)
					_onAchievementUnlockedSignal.Dispatch(a);

				SaveUnlockedAchievements();
			}
		}

		/// <summary>
		/// Restore path fed by LoadUnlocked. Leveled entries are searched through their tiers, so
		/// the matched tier itself, not the leveled wrapper, is unlocked and listed, with its saved
		/// claimed state.
		/// </summary>
		private void UnlockAchievementInternal(string achievementID, bool claimed)
		{
			AchievementBase a = null;

			for (int i = 0; i < Achievements.Length; i++)
			{
				a = Achievements[i];

				if (a is LeveledAchievement)
				{
					a = ((LeveledAchievement)a).GetBasicAchievement(achievementID);
					if (a != null)
					{
						break;
					}
				}
				else
				{
					if (a.ID == achievementID)
					{
						break;
					}
					a = null;
				}
			}

			if (a != null)
			{
				a.Unlock();
				a.Claimed = claimed;

				_justUnlocked.Add(a);
				_unlockedAchievements.Add(a);
				RemoveFromAllGroups(a);
			}
		}

		/// <summary>
		/// The unlock path used by group checks; unlike UnlockAchievement it always dispatches the
		/// unlock signal before saving.
		/// </summary>
		private void OnAchievementUnlocked(AchievementBase achievement)
		{
			_justUnlocked.Add(achievement);
			_unlockedAchievements.Add(achievement);
			RemoveFromAllGroups(achievement);

			_onAchievementUnlockedSignal.Dispatch(achievement);
			SaveUnlockedAchievements();
		}

		private static bool IsInGroup(IAchievement ach, AchievementGroup group)
		{
			for (int i = 0; i < ach.Groups.Count; i++)
			{
				if (group == ach.Groups[i])
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Keeps both sides of membership in step: the group goes into the achievement's own Groups
		/// and the achievement into the matching _groups list, each only if absent, so repeated
		/// calls add no duplicates.
		/// </summary>
		public void AddToGroup(AchievementBase achievement, AchievementGroup group)
		{
			if (!IsInGroup(achievement, group))
			{
				achievement.Groups.Add(group);
			}

			List<AchievementBase> achList = _groups[(int)group];

			if (achList.IndexOf(achievement) == -1)
			{
				achList.Add(achievement);
			}
		}

		public void RemoveFromGroup(AchievementBase achievement, AchievementGroup group)
		{
			List<AchievementBase> achList = _groups[(int)group];

			int index = achList.IndexOf(achievement);
			if (index != -1)
			{
				achList.RemoveAt(index);
			}

			index = achievement.Groups.IndexOf(group);
			if (index != -1)
			{
				achievement.Groups.RemoveAt(index);
			}
		}

		/// <summary>
		/// Finds the lists to clean through the achievement's own Groups, so a _groups list not
		/// named there keeps its entry.
		/// </summary>
		public void RemoveFromAllGroups(AchievementBase achievement)
		{
			int count = achievement.Groups.Count;
			for (int i = 0; i < count; i++)
			{
				List<AchievementBase> achList = _groups[(int)achievement.Groups[i]];
				int index = achList.IndexOf(achievement);

				if (index != -1)
				{
					achList.RemoveAt(index);
				}
			}

			achievement.Groups.Clear();
		}

		/// <summary>
		/// Returns how many achievements in the group unlocked during this call. Example: the group
		/// holds A, B, C and only B unlocks; B is removed at index 1, i steps back to 0 and then on
		/// to 1, so C is still checked. The progress signal goes out for every achievement visited,
		/// unlocked or not.
		/// </summary>
		public int CheckAchievements(AchievementGroup achievementGroup = AchievementGroup.AllLocked)
		{
			int count = 0;

			List<AchievementBase> groupAch = _groups[(int)achievementGroup];

			for (int i = 0; i < groupAch.Count; i++)
			{
				AchievementBase achievement = groupAch[i];

				if (achievement.CheckUnlocked(true))
				{
					groupAch.RemoveAt(i);
					OnAchievementUnlocked(achievement);
					i--;
					count++;
				}
				if (_onAchievementProgressCheckSignal != null)
				{
					_onAchievementProgressCheckSignal.Dispatch(achievement);
				}
			}

			if (_onAchievementCheckedSignal != null)
			{
				_onAchievementCheckedSignal.Dispatch(achievementGroup);
			}

			return count;
		}

		/// <summary>
		/// The per-frame group is checked on every call while it is non-empty. Counting from 0, the
		/// 15th call raises frameCouter15 to 15, resets it and checks Level15FramesGroup, so that
		/// group runs on calls 15, 30, 45 and so on; the 60-frame group works the same way.
		/// </summary>
		public void DoEnterFrameCheck()
		{
			if (_groups[(int)AchievementGroup.LevelEachFrameGroup].Count > 0)
			{
				CheckAchievements(AchievementGroup.LevelEachFrameGroup);
			}

			frameCouter15++;
			frameCouter60++;

			if (frameCouter15 >= 15)
			{
				frameCouter15 = 0;
				CheckAchievements(AchievementGroup.Level15FramesGroup);
			}
			if (frameCouter60 >= 60)
			{
				frameCouter60 = 0;
				CheckAchievements(AchievementGroup.Level60FramesGroup);
			}
		}

		public void DoOnDemandAchievements1Check()
		{
			CheckAchievements(AchievementGroup.GlobalOnDemandGroup1);
		}


		public void DoOnDemandAchievements2Check()
		{
			CheckAchievements(AchievementGroup.GlobalOnDemandGroup2);
		}
		public void DoOnDemandAchievements3Check()
		{
			CheckAchievements(AchievementGroup.GlobalOnDemandGroup3);
		}

		public void DoOnDemandAchievements4Check()
		{
			CheckAchievements(AchievementGroup.GlobalOnDemandGroup4);
		}
		public void DoOnLevelEndAchievementsCheck()
		{
			CheckAchievements(AchievementGroup.LevelEndGroup);
		}

		public AchievementBase[] Achievements
		{
			get { return _achievements; }
		}

		public List<IAchievement> UnlockedAchievements
		{
			get { return _unlockedAchievements; }
		}

		public List<IAchievement> JustUnlocked
		{
			get { return _justUnlocked; }
		}

		/// <summary>
		/// Linear search by exact ID that returns the first match, or null when nothing matches or
		/// Achievements is unset; the platform ID lookups below work the same way on their own
		/// field.
		/// </summary>
		public IAchievement GetAchievement(string ID)
		{
			if (Achievements == null)
			{
				return null;
			}

			for (int i = 0; i < Achievements.Length; i++)
			{
				var achievement = Achievements[i];
				if (achievement.ID == ID)
				{
					return achievement;
				}
			}

			return null;
		}

		public IAchievement GetAchWithAndroidID(string ID)
		{
			if (Achievements == null)
			{
				return null;
			}

			for (int i = 0; i < Achievements.Length; i++)
			{
				var achievement = Achievements[i];
				if (achievement.AndroidID == ID)
				{
					return achievement;
				}
			}

			return null;
		}

		public IAchievement GetAchWithAmazonID(string ID)
		{
			if (Achievements == null)
			{
				return null;
			}

			for (int i = 0; i < Achievements.Length; i++)
			{
				var achievement = Achievements[i];
				if (achievement.AmazonID == ID)
				{
					return achievement;
				}
			}

			return null;
		}

		public IAchievement GetAchWithIosID(string ID)
		{
			if (Achievements == null)
			{
				return null;
			}

			for (int i = 0; i < Achievements.Length; i++)
			{
				var achievement = Achievements[i];
				if (achievement.IosID == ID)
				{
					return achievement;
				}
			}

			return null;
		}

		public IAchievement GetAchWithWebID(string ID)
		{
			if (Achievements == null)
			{
				return null;
			}

			for (int i = 0; i < Achievements.Length; i++)
			{
				var achievement = Achievements[i];
				if (achievement.WebID == ID)
				{
					return achievement;
				}
			}

			return null;
		}

		public void SaveUnlockedAchievements()
		{
			stateUtils.SaveUnlocked(UnlockedAchievements);
		}

		public bool IsAchievementUnclaimed()
		{
			for (int i = 0; i < _unlockedAchievements.Count; i++)
			{
				if (_unlockedAchievements[i].IsClaimable())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// achievementID must be found by GetAchievement, whose result is read directly.
		/// </summary>
		public bool GetAchievementClaimedState(string achievementID)
		{
			return GetAchievement(achievementID).Claimed;
		}

		/// <summary>
		/// The new claimed state is stored only for achievements in UnlockedAchievements, since
		/// only that list is written.
		/// </summary>
		public void SetAchievementClaimedState(string achievementID, bool state)
		{
			GetAchievement(achievementID).Claimed = state;
			SaveUnlockedAchievements();
		}

	}
}
