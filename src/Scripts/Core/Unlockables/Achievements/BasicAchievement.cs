/*
 * ScriptableObject achievement asset that unlocks once every requirement reports unlocked and then
 * stays unlocked; it also carries claim state, group membership and per-platform IDs.
 * LeveledAchievement uses these assets as its tiers.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.Unlockables.Requirements;
using UnityEngine;

namespace Assets.Scripts.Core.Unlockables.Achievements
{
	[CreateAssetMenu(fileName = "BasicAchievement", menuName = "DorlaVia/Achievements/Basic Achievement")]
	public class BasicAchievement : AchievementBase
	{
		[SerializeField]
		private string _id;

		[SerializeField]
		private string _androidID;

		[SerializeField]
		private string _amazonID;

		[SerializeField]
		private string _iosID;

		[SerializeField]
		private string _webID;

		[SerializeField]
		private List<AchievementGroup> _groups;

		[SerializeField]
		private ARequirement[] _requirements;

		[SerializeField]
		[DisableInInspector]
		private bool _unlocked;

		private bool _claimed;
		private bool _justUnlockedFlag;

		// supposed to be used as a temporary param for buffering
		private object _param;

		/// <summary>
		/// Unity fills serialized fields after construction, so an _unlocked value stored in the
		/// asset replaces the false set here.
		/// </summary>
		public BasicAchievement()
		{
			_unlocked = false;
			_justUnlockedFlag = false;
		}

		/// <summary>
		/// Sets the flag to true first and clears it at the first failing requirement, so an empty
		/// requirement array unlocks immediately. A deep check re-evaluates each requirement, while
		/// a shallow one reads its stored Unlocked flag. JustUnlockedFlag is raised only on the
		/// locked-to-unlocked change.
		/// </summary>
		public override bool CheckUnlocked(bool deepCheck = false)
		{
			if (_unlocked)
				return _unlocked;

			_unlocked = true;
			int count = _requirements.Length, i = 0;

			if (deepCheck)
			{
				for (; i < count; i++)
				{
					if (!_requirements[i].CheckUnlocked(deepCheck))
					{
						_unlocked = false;
						break;
					}
				}
			}
			else
			{
				for (; i < count; i++)
				{
					if (!_requirements[i].Unlocked)
					{
						_unlocked = false;
						break;
					}
				}
			}

			if (_unlocked)
			{
				_justUnlockedFlag = true;
			}
			return _unlocked;
		}

		/// <summary>
		/// Averages the requirement ratios, so ratios 1, 0 and 0.5 give 0.5; an empty array makes
		/// 0f/0, which is NaN.
		/// </summary>
		public override float GetUnlockedRatio()
		{
			float res = 0;

			for (int i = 0; i < _requirements.Length; i++)
			{
				res += _requirements[i].GetUnlockedRatio();
			}

			return res / _requirements.Length;
		}

		public override ARequirement[] Requirements
		{
			get { return _requirements; }
		}

		public override bool Unlocked
		{
			get { return _unlocked; }
		}

		public override bool Claimed
		{
			get { return _claimed; }
			set { _claimed = value; }
		}

		public override bool JustUnlockedFlag
		{
			get { return _justUnlockedFlag; }
			set { _justUnlockedFlag = value; }
		}

		public override object Param
		{
			get { return _param; }
			set { _param = value; }
		}

		public override List<AchievementGroup> Groups
		{
			get { return _groups; }
			set { _groups = value; }
		}

		public override bool IsClaimable()
		{
			return _unlocked && !_claimed;
		}

		public override string ID
		{
			get { return _id; }
		}

		public override string AndroidID
		{
			get { return _androidID; }
			set { _androidID = value; }
		}

		public override string AmazonID
		{
			get { return _amazonID; }
			set { _amazonID = value; }
		}

		public override string IosID
		{
			get { return _iosID; }
			set { _iosID = value; }
		}

		public override string WebID
		{
			get { return _webID; }
			set { _webID = value; }
		}

		/// <summary>
		/// Sets the flag without touching requirements or JustUnlockedFlag; the manager calls this
		/// both when restoring saved states and when unlocking by ID.
		/// </summary>
		public override void Unlock()
		{
			_unlocked = true;
		}
	}
}
