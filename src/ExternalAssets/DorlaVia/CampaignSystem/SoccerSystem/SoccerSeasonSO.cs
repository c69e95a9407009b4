/*
 * Holds a soccer season's saved list of per-match data and answers lookups by position or by match
 * ID.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
    public class SoccerSeasonSO : ASeasonSO
    {
        [SerializeField]
        private List<SoccerMatchSO> _matches;

        internal List<SoccerMatchSO> Matches { get { return _matches; } }

        /// <summary>
        /// Replaces the list with an empty one; AddMatch and the lookups rely on the list being
        /// non-null after this or after deserialization.
        /// </summary>
        public override void WriteDefaults()
        {
            base.WriteDefaults();

            _matches = new List<SoccerMatchSO>();
        }

        /// <summary>
        /// Appends a fresh match entry at the end, so its index equals the previous count.
        /// </summary>
        public override ASeasonMatchSO AddMatch()
        {
            SoccerMatchSO newMatchSO = new SoccerMatchSO();

            _matches.Add(newMatchSO);

            return newMatchSO;
        }

        /// <summary>
        /// Only the upper bound is checked: an index equal to or past the count returns null, and
        /// callers must pass a non-negative index.
        /// </summary>
        public override ASeasonMatchSO GetMatch(int index)
        {
            if (index < _matches.Count)
            {
                return _matches[index];
            }

            return null;
        }

        /// <summary>
        /// Linear search that returns the first entry whose ID matches, or null if none does.
        /// </summary>
        public override ASeasonMatchSO GetMatch(string matchID)
        {
            for (int i = 0; i < _matches.Count; i++ )
            {
                SoccerMatchSO soccerMatchSO = _matches[i];
                if (soccerMatchSO.ID == matchID)
                {
                    return soccerMatchSO;
                }
            }

            return null;
        }

        public override int GetMatchCount()
        {
            return _matches.Count;
        }
    }
}
