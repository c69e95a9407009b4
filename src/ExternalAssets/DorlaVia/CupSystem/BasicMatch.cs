/*
 * Plain record of a match between two named teams and their scores, with a reset and a readable
 * string form.
 */
namespace Assets.ExternalAssets.DorlaVia.CupSystem
{
    public class BasicMatch
    {
        public string Team1;
        public string Team2;
        public int Score1;
        public int Score2;

        public BasicMatch(string team1="", string team2="", int score1=0, int score2=0)
        {
            Team1 = team1;
            Team2 = team2;
            Score1 = score1;
            Score2 = score2;
        }

        public void ResetScore()
        {
            Score1 = 0;
            Score2 = 0;
        }

        /// <summary>
        /// For example, teams A and B with scores 2 and 1 give "A vs B(2,1)", with no space before
        /// the bracket.
        /// </summary>
        public override string ToString()
        {
            return Team1 + " vs " + Team2 + "(" + this.Score1 + "," + Score2 + ")";
        }
    }
}
