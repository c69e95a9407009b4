/*
 * Designer-set soccer match settings layered on ASeasonMatch: opponents and their levels, timing,
 * power-ups, shields, level objects and AI. It also gives typed access to its SoccerMatchSO save
 * record.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.SoccerMatchManager;
using System;
using Assets.Scripts.Objects.LevelObjects;
using Assets.Scripts.Objects.Player;
using System.Collections.Generic;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
	[System.Serializable]
	public class SoccerMatch : ASeasonMatch
	{
		#region Variables

		public bool RandomOpponent;
		public PowerUpPreset PowerUpPreset;
		public MatchDifficulties Difficulties;

		#endregion

		#region Fields
		[UnityEngine.Range(1, 4)]
		public int OpponentIndex = 1;
		public int Opponent1Level = 1;
		public int Opponent2Level = 1;
		public int Opponent3Level = 1;
		public int Opponent4Level = 1;
		public int OpponentQuality = 100;
		public float OpponentScale = 1f;
		public int MatchTime = 45;
		public int MaxPowerUps = 2;
		public int BaseShields = 1;
		public List<LevelObjectID> LevelObjects = new List<LevelObjectID>();
		public AIPreset AIPreset = AIPreset.Default();
		#endregion

		/// <summary>
		/// Maps 1 to 4 to the matching level field; 0 and any other value fall back to
		/// Opponent1Level, so 5 also returns Opponent1Level.
		/// </summary>
		public int GetOpponentLevel(int index)
		{
			switch (index)
			{
				case 1:
				default: // 0 is also used
				return Opponent1Level;
				case 2:
				return Opponent2Level;
				case 3:
				return Opponent3Level;
				case 4:
				return Opponent4Level;
			}
		}

		#region SeasonMatchSO
		/// <summary>
		/// The getter casts MatchSO, so it throws if the bound save object is not a SoccerMatchSO.
		/// </summary>
		[UnityEngine.SerializeField]
		public SoccerMatchSO CustomMatchSO { get { return (SoccerMatchSO)MatchSO; } set { MatchSO = value; } }

		/// <summary>
		/// Reads and writes the save record directly, so MatchSO must be bound first.
		/// </summary>
		public bool AlreadyPlayed { get { return CustomMatchSO.AlreadyPlayed; } set { CustomMatchSO.AlreadyPlayed = value; } }

		#endregion
	}
}
