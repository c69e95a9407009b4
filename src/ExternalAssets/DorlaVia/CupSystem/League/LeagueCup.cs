/*
 * Runs one league cup as a singleton: a group table stage followed by a spider stage of 16 teams.
 * All progress lives in five JSDataStorage objects that Initialize loads under keys built from
 * LeagueUniqueID. State is never set from outside. UpdateState works it out from the storages'
 * flags, the table and spider change signals re-run UpdateState, and ChangeState fires
 * OnChangeSignal only on a real transition. Moving from the table stage to the spider stage fills
 * the spider from the final table and from random picks in the other groups. The other methods
 * read State to choose the preset, brain, match and reward for the player's current match.
 */
using System;
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CupSystem.Players;
using Assets.ExternalAssets.DorlaVia.CupSystem.Spider;
using Assets.ExternalAssets.DorlaVia.CupSystem.Table;
using Assets.ExternalAssets.DorlaVia.CupSystem.Teams;
using Assets.Scripts.AI.Soccer;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.Helpers;
using Assets.Scripts.Core.Saving;
using Assets.Scripts.Core.View.Screen;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Data.League.Stats;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.PowerUp;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.SoccerMatchManager;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    public class LeagueCup : Singleton<LeagueCup>
    {
        /// <summary>
        /// Prefixes every save key built in Initialize, so cups with different IDs keep separate
        /// save files, and changing the value makes the cup load from new keys instead of the
        /// existing saves.
        /// </summary>
        public string LeagueUniqueID;
        /// <summary>
        /// Copied into _cupGroupDictionary in Initialize, where a duplicate GroupID makes
        /// Dictionary.Add throw. The list order also fixes each group's spider slots: the group at
        /// index i fills slots 2i and 2i+1 of the 16-slot array, so the list can hold at most eight
        /// groups.
        /// </summary>
        public CupGroupDefinitions CupGroupDefinitions;
        
        [Header("Presets")]
        public LeagueLevelPreset TableLevelPreset1;
        public LeagueLevelPreset TableLevelPreset2;
        public LeagueLevelPreset TableLevelPreset3;
        public LeagueLevelPreset SpiderLevelPresetFirst;
        public LeagueLevelPreset SpiderLevelPresetSecond;
        public LeagueLevelPreset SpiderLevelPresetThird;
        public LeagueLevelPreset SpiderLevelPresetFinal;
        
        [Header("Rewards")]
        public CurrencyAmount TableWinMatchReward;
        public CurrencyAmount TableTieMatchReward;
        public CurrencyAmount TableDefeatMatchReward;
        public CurrencyAmount SpiderWinMatchReward;
        public CurrencyAmount SpiderDefeatMatchReward;
        [Space(5)]
        public CurrencyAmount SpiderFirstPlaceReward;
        public CurrencyAmount SpiderSecondPlaceReward;
        public CurrencyAmount SpiderThirdPlaceReward;
        public CurrencyAmount SpiderLowerPlaceReward;
        [Space(5)]
        public Chest VictoryChest;
        
        [Header("Brains")]
        public BaseSoccerBrain TableBrain;
        public BaseSoccerBrain SpiderFirstBrain;
        public BaseSoccerBrain SpiderSecondBrain;
        public BaseSoccerBrain SpiderThirdBrain;
        public BaseSoccerBrain SpiderFinalBrain;
        
        public Sprite GoldMedalSprite;
        public Sprite SilverMedalSprite;
        public Sprite BronzeMedalSprite;
        public Sprite PlusMedalSprite;
        
        [SerializeField]
        [DisableInInspector]
        [Space(10)]
        private LeagueCupState _state;

        public Signal OnChangeSignal
        {
            get { return _onChangeSignal; }
        }

        /// <summary>
        /// Dispatched after OnStateChange has run, so listeners see the spider already filled when
        /// the spider stage begins.
        /// </summary>
        private readonly Signal _onChangeSignal = new Signal();

        private JSDataStorage<LeagueCupSO> _leagueStorage;
        private JSDataStorage<TableSO> _tableStorage;
        private JSDataStorage<SpiderSO> _spiderStorage;
        private JSDataStorage<PlayerFillerSO> _playerFillerDS;
        private JSDataStorage<LeagueStatsSO> _leagueStats;
        
        private Dictionary<CupGroupID, CupGroupDefinition> _cupGroupDictionary;

        /// <summary>
        /// These properties read the storages directly and are usable only after Initialize has
        /// created them.
        /// </summary>
        public TableSO TableSO
        {
            get { return _tableStorage.Data; }
        }

        public SpiderSO SpiderSO
        {
            get { return _spiderStorage.Data; }
        }

        public LeagueCupSO LeagueSO
        {
            get { return _leagueStorage.Data; }
        }

        public PlayerFillerSO PlayerFillerSO
        {
            get { return _playerFillerDS.Data; }
        }

        public LeagueStatsSO LeagueStatsSO
        {
            get { return _leagueStats.Data; }
        }
        
        public LeagueCupState State
        {
            get { return _state; }
        }

        public CupGroupID SelectedGroupID
        {
            get { return _leagueStorage.Data.SelectedGroupID; }
        }

        public TeamID SelectedTeamID
        {
            get { return _leagueStorage.Data.SelectedTeamID; }
        }

        /// <summary>
        /// Forcing Uninitialized first makes the closing UpdateState a real transition to
        /// TableStage, so OnChangeSignal fires even when the cup was already in the table stage. It
        /// also keeps OnStateChange from treating the restart as table-to-spider. The league, table
        /// and spider storages are then reset and saved in that order.
        /// </summary>
        public void CreateCup(CupGroupID[] leagueGroupIds, CupGroupID selectedGroupID, TeamID selectedTeamID)
        {
            ChangeState(LeagueCupState.Uninitialized);
            
            //Table
            _leagueStorage.Data.InitializeCupLeague(leagueGroupIds, selectedGroupID, selectedTeamID);
            _leagueStorage.Save();
            
            CupGroupDefinition groupDefinition = GetGroupDefinition(selectedGroupID);
            // The table is built from the selected group's teams. GetGroupDefinition returns null
            // for an unknown group, and that null is dereferenced here.
            string[] teamsGroupStringIds = GetStringIDArrayFromTeamIDArray(groupDefinition.TeamIds);

            _tableStorage.Data.InitializeTable(teamsGroupStringIds, selectedTeamID.ToStringID(), 1,3);
            _tableStorage.Save();

            //Spider
            _spiderStorage.Data.ClearSpider();
            _spiderStorage.Save();
            
            //Players
            PlayerFillerSO.WriteDefaults();
            
            UpdateState();
        }
        
        /// <summary>
        /// Reads the table storage's flag, while UpdateState checks the league storage's flag.
        /// </summary>
        public bool Initialized
        {
            get { return _tableStorage.Data.Initialized; }
        }

        /// <summary>
        /// Returns null instead of throwing when the group is not in CupGroupDefinitions.
        /// </summary>
        public CupGroupDefinition GetGroupDefinition(CupGroupID groupID)
        {
            CupGroupDefinition groupDefinition = null;
            _cupGroupDictionary.TryGetValue(groupID, out groupDefinition);
            return groupDefinition;
        }
        
        /// <summary>
        /// Returns false when no settings can be built: no active stage, a round or series outside
        /// the mapped values, or a null preset, which is logged.
        /// </summary>
        public bool StartCurrentMatch()
        {
            LeagueLevelSetings levelSettings = GetCurrentMatchSettings();
            if (levelSettings != null)
            {
                StartMatch(levelSettings);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Example: in TableStage with CurrentRound 1 the result uses TableLevelPreset2;
        /// CurrentRound 3 matches no case and the method returns null. An unknown State value
        /// throws.
        /// </summary>
        public LeagueLevelSetings GetCurrentMatchSettings()
        {
            switch (State)
            {
                case LeagueCupState.Uninitialized:
                    break;
                case LeagueCupState.TableStage:
                    switch (TableSO.CurrentRound)
                    {
                        case 0:
                            return GetLeagueLevelSetings(TableLevelPreset1, GetCurrentMatch());
                        case 1:
                            return GetLeagueLevelSetings(TableLevelPreset2, GetCurrentMatch());
                        case 2:
                            return GetLeagueLevelSetings(TableLevelPreset3, GetCurrentMatch());
                    }
                    break;
                case LeagueCupState.SpiderStage:
                    switch (SpiderSO.CurrentSeries)
                    {
                        case 0:
                            return GetLeagueLevelSetings(SpiderLevelPresetFirst, GetCurrentMatch());
                        case 1:
                            return GetLeagueLevelSetings(SpiderLevelPresetSecond, GetCurrentMatch());
                        case 2:
                            return GetLeagueLevelSetings(SpiderLevelPresetThird, GetCurrentMatch());
                        case SpiderSO.FinalSeries:
                            return GetLeagueLevelSetings(SpiderLevelPresetFinal, GetCurrentMatch());
                    }
                    break;
                case LeagueCupState.LeagueEnded:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return null;
        }

        /// <summary>
        /// Card1 is always the AI opponent and Card2 the player on Channel1, and both use the
        /// current leveled card ID. Opponent quality and shields come from the preset; the player's
        /// quality and max shields come from CardQualityUtils. The brain and match come from the
        /// current stage, so this only fits the stage the cup is in.
        /// </summary>
        public LeagueLevelSetings GetLeagueLevelSetings(LeagueLevelPreset levelPreset, BasicMatch matchSetup)
        {
            if (levelPreset == null)
            {
                Debug.LogError("[LeagueCup].GetLeagueLevelSetings() - levelPreset is null!");
                return null;
            }

            LeagueLevelSetings lvlSettings = new LeagueLevelSetings();
            
            lvlSettings.OpponentScale = levelPreset.OpponentScale;
            lvlSettings.GraphicPreset = levelPreset.GraphicPreset;
            lvlSettings.PowerUpPreset = levelPreset.PowerUpPreset;

            lvlSettings.OpponentQualityDifference.Set(levelPreset.OpponentQualityDifference);
            
            CardID userCardID = CampaignGlobalData.CurrentLeveledCardID;
            int opponentQuality = levelPreset.OpponentQuality;

            int userQuality = CardQualityUtils.GetPlayerQuality(userCardID);

            lvlSettings.Level = levelPreset.OpponentLevel;
            lvlSettings.Card1Setup.CardID = CampaignGlobalData.CurrentLeveledCardID;
            lvlSettings.Card2Setup.CardID = CampaignGlobalData.CurrentLeveledCardID;
            lvlSettings.Card1Setup.MainBrain = GetCurrentBrain();
            lvlSettings.MatchTime = levelPreset.MatchTime;
            lvlSettings.MaxActivePowerUps = levelPreset.MaxPowerUps;
            lvlSettings.Card1Setup.ControlType = PlayerControlType.AI;
            lvlSettings.Card2Setup.ControlType = PlayerControlType.Channel1;

            // The chained assignment gives each card equal Quality and OriginalQuality when the
            // match starts.
            lvlSettings.Card1Setup.OriginalQuality = lvlSettings.Card1Setup.Quality = opponentQuality;
            lvlSettings.Card2Setup.OriginalQuality = lvlSettings.Card2Setup.Quality = userQuality;
            
            lvlSettings.Card1Setup.ShieldProviderType = ShieldDataProvider.ProviderType.PresetValue;
            lvlSettings.Card1Setup.ShieldPresetValue = levelPreset.BaseShields;
            lvlSettings.Card1Setup.MaxShields = levelPreset.BaseShields;
            // The player's shields start at 0 and come from currency, capped at the card's max,
            // while the opponent starts at the fixed preset value.
            lvlSettings.Card2Setup.ShieldProviderType = ShieldDataProvider.ProviderType.Currency;
            lvlSettings.Card2Setup.ShieldPresetValue = 0;
            lvlSettings.Card2Setup.MaxShields = CardQualityUtils.GetPlayerMaxShields(userCardID);
            
            lvlSettings.Card1Setup.AIPreset = levelPreset.AIPreset;

            lvlSettings.MatchSetup = matchSetup;
            lvlSettings.LevelObjects = levelPreset.LevelObjects;

            return lvlSettings;
        }
        
        /// <summary>
        /// A null preset makes GetLeagueLevelSetings log an error and return null, so this returns
        /// false.
        /// </summary>
        public bool StartMatch(LeagueLevelPreset levelPreset, BasicMatch matchSetup)
        {
            return StartMatch(GetLeagueLevelSetings(levelPreset, matchSetup));
        }
        
        public bool StartMatch(LeagueLevelSetings lvlSettings)
        {
            if (lvlSettings == null)
            {
                return false;
            }
            
            // The level screen gets the settings as the only element of its parameter array.
            ScreenMgr.ChangeScreen(ScreenIDs.LEVEL_SCREEN, new object[] { lvlSettings });
            return true;
        }
        
        /// <summary>
        /// Passes the request to whichever stage storage is active. It returns null when the cup is
        /// uninitialized or ended, and an unknown State value throws.
        /// </summary>
        public BasicMatch GetCurrentMatch()
        {
            switch (State)
            {
                case LeagueCupState.Uninitialized:
                    break;
                
                case LeagueCupState.TableStage:
                    return TableSO.GetCurrentMatchForPlayer();
                
                case LeagueCupState.SpiderStage:
                    return SpiderSO.GetCurrentMatchForPlayer();
                
                case LeagueCupState.LeagueEnded:
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return null;
        }
        
        /// <summary>
        /// Returns null outside the two stages or for a spider series without a mapped brain.
        /// </summary>
        public BaseSoccerBrain GetCurrentBrain()
        {
            switch (State)
            {
                case LeagueCupState.Uninitialized:
                    break;
                
                case LeagueCupState.TableStage:
                    return TableBrain;
                
                case LeagueCupState.SpiderStage:
                    switch (SpiderSO.CurrentSeries)
                    {
                        case 0:
                            return SpiderFirstBrain;
                        case 1:
                            return SpiderSecondBrain;
                        case 2:
                            return SpiderThirdBrain;
                        case SpiderSO.FinalSeries:
                            return SpiderFinalBrain;
                    }
                    break;
                
                case LeagueCupState.LeagueEnded:
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return null;
        }
        
        /// <summary>
        /// Records the result in the active stage storage and saves it. Rounds other than 0 to 2
        /// and series other than 0 to 3 are ignored. State is not changed here; it moves on only
        /// through the table and spider change signals registered in Initialize.
        /// </summary>
        public void CompleteCurrentMatch(BasicMatch match)
        {
            switch (State)
            {
                case LeagueCupState.Uninitialized:
                    break;
                
                case LeagueCupState.TableStage:
                    switch (TableSO.CurrentRound)
                    {
                        case 0:
                        case 1:
                        case 2:
                            TableSO.CompleteCurrentMatch(match, 8);
                            TableSO.Save();
                            break;
                    }
                    break;
                
                case LeagueCupState.SpiderStage:
                    switch (SpiderSO.CurrentSeries)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            SpiderSO.CompleteCurrentSeriesWithResult(match, 8);
                            SpiderSO.Save();
                            break;
                    }
                    break;
                
                case LeagueCupState.LeagueEnded:
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// MatchResult.Undefined gives null, and any value outside the enum cases throws.
        /// </summary>
        public CurrencyAmount GetTableReward(MatchResult matchResult)
        {
            switch (matchResult)
            {
                case MatchResult.Undefined:
                    return null;
                case MatchResult.Victory:
                    return TableWinMatchReward;
                case MatchResult.Tie:
                    return TableTieMatchReward;
                case MatchResult.Defeat:
                    return TableDefeatMatchReward;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        public CurrencyAmount GetSpiderReward(MatchResult matchResult)
        {
            switch (matchResult)
            {
                case MatchResult.Undefined:
                    return null;
                case MatchResult.Victory:
                    return SpiderWinMatchReward;
                case MatchResult.Defeat:
                    return SpiderDefeatMatchReward;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        /// <summary>
        /// Returns null in the uninitialized and ended states, so callers must handle a missing
        /// reward.
        /// </summary>
        public CurrencyAmount GetCurrentMatchReward(MatchResult matchResult)
        {
            if (State == LeagueCupState.TableStage)
            {
                return GetTableReward(matchResult);
            }
            else if (State == LeagueCupState.SpiderStage)
            {
                return GetSpiderReward(matchResult);
            }

            return null;
        }

        /// <summary>
        /// Example: position 7 gives SpiderLowerPlaceReward, while 0 or a negative position reaches
        /// the final return and gives null.
        /// </summary>
        public CurrencyAmount GetEndPositionReward(int position)
        {
            switch (position)
            {
                case 1:
                    return SpiderFirstPlaceReward;
                case 2:
                    return SpiderSecondPlaceReward;
                case 3:
                    return SpiderThirdPlaceReward;
                default:
                    if (position >= 4)
                    {
                        return SpiderLowerPlaceReward;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Returns the stored players for the team. The first time a team is asked for, it
        /// generates four random cards, stores them through SaveCouple and returns that new entry,
        /// so later calls get the same players.
        /// </summary>
        public PlayerFillerSO.TeamPlayers GetTeamPlayersWithAutofill(string teamID)
        {
            var teamPlayers = Singleton<LeagueCup>.Instance.PlayerFillerSO.GetTeamPlayers(teamID);
            if (teamPlayers == null)
            {
                // GetRandomCards fills this array in place through ref, and its length of four
                // matches the four IDs passed to SaveCouple.
                CardID[] cardIDs = new CardID[4];
                
                Assets.Scripts.Objects.LeveledCards.CardUtils.GetRandomCards(ref cardIDs);
                
                teamPlayers = Singleton<LeagueCup>.Instance.PlayerFillerSO.SaveCouple(teamID, CardIDUtils.ToStringID(cardIDs[0]), CardIDUtils.ToStringID(cardIDs[1]), CardIDUtils.ToStringID(cardIDs[2]), CardIDUtils.ToStringID(cardIDs[3]), true);
            }
            return teamPlayers;
        }

        /// <summary>
        /// The order matters: the group dictionary first, then the storages, then UpdateState,
        /// which needs the league, table and spider storages to exist.
        /// </summary>
        protected override void Initialize()
        {
            _cupGroupDictionary = new Dictionary<CupGroupID, CupGroupDefinition>(CupGroupDefinitions.List.Count);
            for (int i = 0; i < CupGroupDefinitions.List.Count; i++)
            {
                var cupGroupDefinition = CupGroupDefinitions.List[i];
                _cupGroupDictionary.Add(cupGroupDefinition.GroupID, cupGroupDefinition);
            }
            
            // Each storage loads under LeagueUniqueID plus a four-letter suffix. If loading
            // throws, the save file is deleted and the storage is built again, so a broken save
            // loses its progress. An exception on the second attempt is not caught.
            string saveKey = LeagueUniqueID + "tbdt";
            try
            {
                _tableStorage = new JSDataStorage<TableSO>(saveKey, "tabulka");
            }
            catch (Exception e) 
            {
                Debug.LogError("[LeagueCup] unable to load _tableStorage, Reseting.");
                ADataStorage.DeleteSaveFile(saveKey);
                _tableStorage = new JSDataStorage<TableSO>(saveKey, "tabulka");
            }
            // Any change the table reports re-derives State, which is how match results move the
            // cup between stages.
            _tableStorage.Data.OnChangeSignal.AddListener(OnTableChange);
            
            saveKey = LeagueUniqueID + "spdt";
            try
            {
                _spiderStorage = new JSDataStorage<SpiderSO>(saveKey, "pavuk");
            }
            catch (Exception e) 
            {
                Debug.LogError("[LeagueCup] unable to load _spiderStorage, Reseting.");
                ADataStorage.DeleteSaveFile(saveKey);
                _spiderStorage = new JSDataStorage<SpiderSO>(saveKey, "pavuk");
            }
            _spiderStorage.Data.OnChangeSignal.AddListener(OnSpiderChange);

            saveKey = LeagueUniqueID + "lgdt";
            try
            {
                _leagueStorage = new JSDataStorage<LeagueCupSO>(saveKey, "liga");
            }
            catch (Exception e) 
            {
                Debug.LogError("[LeagueCup] unable to load _leagueStorage, Reseting.");
                ADataStorage.DeleteSaveFile(saveKey);
                _leagueStorage = new JSDataStorage<LeagueCupSO>(saveKey, "liga");
            }
            
            //Load SO data
            saveKey = LeagueUniqueID + "plfl";
            try
            {
                _playerFillerDS = new JSDataStorage<PlayerFillerSO>(saveKey, "playerFiller");
            }
            catch (Exception e) 
            {
                Debug.LogError("[LeagueCup] unable to load _playerFillerDS, Reseting.");
                ADataStorage.DeleteSaveFile(saveKey);
                _playerFillerDS = new JSDataStorage<PlayerFillerSO>(saveKey, "playerFiller");
            }
            
            saveKey = LeagueUniqueID + "stat";
            try
            {
                _leagueStats = new JSDataStorage<LeagueStatsSO>(saveKey, "statistiky");
            }
            catch (Exception e) 
            {
                Debug.LogError("[LeagueCup] unable to load _leagueStats, Reseting.");
                ADataStorage.DeleteSaveFile(saveKey);
                _leagueStats = new JSDataStorage<LeagueStatsSO>(saveKey, "statistiky");
            }
            
            // Works out the loaded State. ChangeState fires only if the result differs from the
            // serialized _state.
            UpdateState();
        }

        private void OnTableChange(TableSO tableSO)
        {
            UpdateState();
        }

        private void OnSpiderChange(SpiderSO spiderSO)
        {
            UpdateState();
        }
        
        /// <summary>
        /// The checks run in stage order and the first unfinished stage wins. Example: league
        /// initialized, table ended, spider not ended gives SpiderStage.
        /// </summary>
        private void UpdateState()
        {
            if (!_leagueStorage.Data.Initialized)
            {
                ChangeState(LeagueCupState.Uninitialized);
                return;
            }
            
            if (!_tableStorage.Data.TableEnded)
            {
                ChangeState(LeagueCupState.TableStage);
                return;
            }
            
            if (!_spiderStorage.Data.SpiderEnded)
            {
                ChangeState(LeagueCupState.SpiderStage);
                return;
            }

            ChangeState(LeagueCupState.LeagueEnded);
        }
        
        /// <summary>
        /// Setting the same state again does nothing, so OnStateChange and OnChangeSignal run only
        /// on real transitions.
        /// </summary>
        private void ChangeState(LeagueCupState newState)
        {
            if (newState != _state)
            {
                LeagueCupState oldState = _state;
                _state = newState;
                OnStateChange(oldState, newState);
                OnChangeSignal.Dispatch();
            }
        }
        
        /// <summary>
        /// Only the TableStage to SpiderStage transition does anything here. Other transitions,
        /// including a jump from Uninitialized straight to SpiderStage, leave the spider unfilled.
        /// </summary>
        private void OnStateChange(LeagueCupState oldState, LeagueCupState newState)
        {
            if (oldState == LeagueCupState.TableStage && newState == LeagueCupState.SpiderStage)
            {
                //populate spider
                string[] spiderTeams = new string[16];
                for (int i = 0; i < CupGroupDefinitions.List.Count; i++)
                {
                    CupGroupDefinition groupDefinition = CupGroupDefinitions.List[i];
                    if (groupDefinition.GroupID == SelectedGroupID)
                    {
                        // Example: the selected group at list index 3 puts the table's first and
                        // second places in slots 6 and 7.
                        int groupOffset = i * 2;
                        spiderTeams[groupOffset] = TableSO.GetTeamAtTablePosition(0);
                        spiderTeams[groupOffset + 1] = TableSO.GetTeamAtTablePosition(1);
                    }
                    else
                    {
                        TeamID team1, team2;
                        PickTwoTeams(groupDefinition.GroupID, out team1, out team2);
                        int groupOffset = i * 2;
                        spiderTeams[groupOffset] = team1.ToStringID();
                        spiderTeams[groupOffset + 1] = team2.ToStringID();
                    }
                }
                
                // The spider is filled with the selected team marked by its string ID. If that
                // team did not reach the spider, for instance by finishing third in its group, it
                // has no current series match and the whole spider is completed at once.
                SpiderSO.InitializeSpider(SpiderSO.Layout16Players, spiderTeams, SelectedTeamID.ToStringID());
                if (SpiderSO.GetCurrentSeriesMatchForTeam(SelectedTeamID.ToStringID()) == null)
                {
                    SpiderSO.CompleteSpider(8);
                }
            }
        }
        
        /// <summary>
        /// Picks two teams from a group, weighted by each team's preset Skill. The first team's
        /// weight is set to 0 before the second draw. Example: skills [2, 1, 1] with index 0 picked
        /// first leave [0, 1, 1] for the second draw.
        /// </summary>
        private void PickTwoTeams(CupGroupID groupID, out TeamID team1, out TeamID team2)
        {
            var groupDefinition = GetGroupDefinition(groupID);
            float[] skils = new float[groupDefinition.TeamIds.Length];
            for (int t = 0; t < skils.Length; t++)
            {
                skils[t] = TeamPresets.GetTeamDefinition(groupDefinition.TeamIds[t]).Skill;
            }

            int team1Index = MathHelper.RandomWeighted(skils);
            team1 = groupDefinition.TeamIds[team1Index];
            skils[team1Index] = 0;
            var team2Index = MathHelper.RandomWeighted(skils);
            team2 = groupDefinition.TeamIds[team2Index];
        }
        
        /// <summary>
        /// Converts each ID to its string form, one for one and in the same order.
        /// </summary>
        private string[] GetStringIDArrayFromTeamIDArray(TeamID[] groupIds)
        {
            string[] strIDS = new string[groupIds.Length];

            for (int i = 0; i < groupIds.Length; i++)
            {
                strIDS[i] = groupIds[i].ToStringID();
            }

            return strIDS;
        }
    }
}
