using System;
using Assets.Scripts.Utils.I2Utils;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.Teams
{
    /// <summary>
    /// Editor data for one cup team: its ID, localized name, crest and strength.
    /// </summary>
    [Serializable]
    public class TeamDefinition
    {
        public TeamID TeamID;
        public I2TermSelector NameTerm;
        public Sprite TeamSprite;

        /// <summary>
        /// Relative strength, above 0: weights the team's goals in generated results and its
        /// chance to be drawn into the bracket.
        /// </summary>
        public float Skill = 1f;
    }
}
