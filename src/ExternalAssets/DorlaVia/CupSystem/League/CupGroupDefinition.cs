/*
 * Serializable entry pairing a cup group ID with a localization term selector and the IDs of the
 * teams in that group.
 */
using System;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Utils.I2Utils;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    [Serializable]
    public class CupGroupDefinition
    {
        public CupGroupID GroupID;
        public I2TermSelector NameTerm;
        public TeamID[] TeamIds;
    }
}
