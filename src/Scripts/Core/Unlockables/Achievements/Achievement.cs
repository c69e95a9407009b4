/*
 * Serializable plain-class achievement that counts as unlocked once every one of its requirements
 * reports unlocked; after that it stays unlocked and exposes claim state, groups and per-platform
 * IDs.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Core.Unlockables.Requirements;

namespace Assets.Scripts.Core.Unlockables.Achievements
{
	[Serializable]
	public class Achievement : IAchievement, IUnlockable
	{
		// not changed variables
		// serialized by hand
		// ============
		[UnityEngine.SerializeField]
		private string _id;

		[UnityEngine.SerializeField]
		private string _androidID;

		[UnityEngine.SerializeField]
		private string _amazonID;

		[UnityEngine.SerializeField]
		private string _iosID;

		[UnityEngine.SerializeField]
		private string _webID;

		[UnityEngine.SerializeField]
		private List<AchievementGroup> _groups;


// ============
		[UnityEngine.SerializeField]
		private ARequirement[] _requirements;

		// changed variables
		[UnityEngine.SerializeField]
		[DisableInInspector]
		private bool _unlocked;
		private bool _claimed;
		/// <summary>
		/// Set only when CheckUnlocked turns the achievement from locked to unlocked; Unlock does
		/// not set it, and nothing here clears it.
		/// </summary>
		private bool _justUnlockedFlag;

		// supposed to be used as a temporary param for buffering
		private object _param;

		public Achievement()
		{
			_unlocked = false;
			_justUnlockedFlag = false;
		}

		/// <summary>
		/// Starts from true and falls back to false at the first failing requirement, so an empty
		/// requirement array unlocks at once. deepCheck makes each requirement re-evaluate itself;
		/// otherwise only their stored Unlocked flags are read. Once unlocked, the early return
		/// keeps it so.
		/// </summary>
		public bool CheckUnlocked(bool deepCheck = false)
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
		/// Mean of the requirement ratios: two requirements at 1 and 0.5 give 0.75. With no
		/// requirements the float division is 0/0, which gives NaN.
		/// </summary>
		public float GetUnlockedRatio()
		{
			float res = 0;

			for (int i = 0; i < _requirements.Length; i++)
			{
				res += _requirements[i].GetUnlockedRatio();
			}

			return res / _requirements.Length;
		}

		public ARequirement[] Requirements
		{
			get { return _requirements; }
		}

		public bool Unlocked
		{
			get { return _unlocked; }
		}

		public bool Claimed
		{
			get { return _claimed; }
			set { _claimed = value; }
		}

		public bool JustUnlockedFlag
		{
			get { return _justUnlockedFlag; }
			set { _justUnlockedFlag = value; }
		}

		public object Param
		{
			get { return _param; }
			set { _param = value; }
		}

		public List<AchievementGroup> Groups
		{
			get { return _groups; }
			set { _groups = value; }
		}

		/// <summary>
		/// Both flags are set from outside, by Unlock or CheckUnlocked and by the Claimed setter.
		/// </summary>
		public bool IsClaimable()
		{
			return _unlocked && !_claimed;
		}

		public string ID
		{
			get { return _id; }
		}

		public string AndroidID
		{
			get { return _androidID; }
			set { _androidID = value; }
		}

		public string AmazonID
		{
			get { return _amazonID; }
			set { _amazonID = value; }
		}

		public string IosID
		{
			get { return _iosID; }
			set { _iosID = value; }
		}

		public string WebID
		{
			get { return _webID; }
			set { _webID = value; }
		}

		public void Unlock()
		{
			_unlocked = true;
		}

	}
}
