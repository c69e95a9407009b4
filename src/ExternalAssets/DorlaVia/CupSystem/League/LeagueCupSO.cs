/*
 * Stores the league setup: the group list, the selected group and the selected team. The enum IDs
 * are NonSerialized; their setters copy string forms into serialized fields, and OnInitialized
 * turns those strings back into enums after loading. WriteDefaults clears every field and marks
 * the league uninitialized, which UpdateState treats as the Uninitialized state.
 */
using System;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.Core.Saving;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    public class LeagueCupSO : ASaveObject
    {
        [SerializeField]
        private bool _initialized;
        public bool Initialized
        {
            get { return _initialized; }
            private set { _initialized = value; }
        }
        
        public CupGroupID[] LeagueGroupIds;
        
        [NonSerialized]
        CupGroupID _selectedGroupID;
        public CupGroupID SelectedGroupID 
        {
            get { return _selectedGroupID; }
            // The setter keeps the serialized string in step. Writing _selectedGroupID directly,
            // as OnInitialized and WriteDefaults do, skips that copy.
            protected set
            {
                _selectedGroupID = value;
                _selectedGroup = _selectedGroupID.ToStringID();
            }
        }
        
        [NonSerialized]
        TeamID _selectedTeamID;
        public TeamID SelectedTeamID 
        {
            get { return _selectedTeamID; }
            protected set
            {
                _selectedTeamID = value;
                _selectedTeam = _selectedTeamID.ToStringID();
            }
        }

        [SerializeField]
        string _selectedGroup;
        [SerializeField]
        string _selectedTeam;
        
        public void InitializeCupLeague(CupGroupID[] leagueGroupIds, CupGroupID selectedGroupID, TeamID selectedTeamID)
        {
            LeagueGroupIds = leagueGroupIds;
            SelectedGroupID = selectedGroupID;
            SelectedTeamID = selectedTeamID;
            
            // The flag is set last, after both IDs and their strings have been written.
            _initialized = true;
        }
        
        protected internal override void OnInitialized()
        {
            base.OnInitialized();
            // The string conversions are skipped for an uninitialized save, whose strings are null
            // after WriteDefaults.
            if (_initialized)
            {
                _selectedGroupID = _selectedGroup.ToCupGroupID();
                _selectedTeamID = _selectedTeam.ToCupTeamID();
            }
        }
        
        public override void WriteDefaults()
        {
            _initialized = false;
            LeagueGroupIds = null;
            _selectedGroupID = CupGroupID.Undefined;
            _selectedTeamID = TeamID.Undefined;
            _selectedGroup = null;
            _selectedTeam = null;
        }
    }
}
