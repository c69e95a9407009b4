/*
 * Serializable record of one match between two team IDs. Scores start at -1 and Ended at false,
 * and the two-team constructor chains to the parameterless one, so it keeps those defaults.
 */
using System;
using Assets.Scripts.Core.Saving;

namespace Assets.Scripts.Data
{
	[Serializable]
	public class BasicMatchSO
	{
		public bool Ended;
		public string Team1ID;
		public string Team2ID;
		public int Score1;
		public int Score2;

		public BasicMatchSO()
		{
			Ended = false;
			Score1 = -1;
			Score2 = -1;
		}
		public BasicMatchSO(string team1ID, string team2ID) : this()
		{
			Team1ID = team1ID;
			Team2ID = team2ID;
		}
	}
}
