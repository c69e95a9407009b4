/*
 * Gives a soccer season its match list, opponents, presets and rewards, and ties it to saved
 * season data. On Awake the serialized Matches are passed to InitializeWithSavedData. That method
 * fetches the season's storage from a static cache keyed by UniqueID, stamps the ID into the
 * stored data and subscribes to its change event before the base class initializes. Each stored
 * change is forwarded as both a season change signal and a global change signal. OnDestroy removes
 * the subscription.
 */
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Season;
using Assets.Scripts.AI.Soccer;
using Assets.Scripts.Core.Saving;
using Assets.Scripts.Data.ConditionalReward;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Objects.Chests;
using Assets.Scripts.Objects.LeveledCards.Presets;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.SoccerMatchManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Match;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.ChangeType;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.Reward;

namespace Assets.ExternalAssets.DorlaVia.CampaignSystem.SoccerSystem
{
    [Serializable]
    public class SoccerSeason : ASeason
    {
        /// <summary>
        /// Inspector-assigned matches; Awake converts them to ASeasonMatch before initialization.
        /// </summary>
        [SerializeField]
        protected List<SoccerMatch> Matches = new List<SoccerMatch>();
        /// <summary>
        /// Runtime only; filled by InitializeWithSavedData from the shared static cache rather than
        /// serialized with the season.
        /// </summary>
        [NonSerialized]
        private JSDataStorage<SoccerSeasonSO> _seasonDS;
        [NonSerialized]
        private SoccerSeasonSO _soccerSeasonSO;

        public LevelGraphicPreset GraphicPreset;
        public PowerUpPreset DefaultPowerUpPreset;
        public MatchStarsPreset MatchStarsPreset;
        public BaseSoccerBrain DefaultBrain;

        [Header("Opponents")]
        public CardID Opponent1;
        public CardID Opponent2;
        public CardID Opponent3;
        public CardID Opponent4;

        [Header("Rewards")]
        public MultiReward MatchReward;
        public MultiReward RepeatReward;
        public RandomChestDefinition RandomChestDefinition;

        /// <summary>
        /// Shared by all SoccerSeason instances, so two seasons with the same UniqueID get the same
        /// storage and the same data object.
        /// </summary>
        private static Dictionary<string, JSDataStorage<SoccerSeasonSO>> _campaignSOs;

        /// <summary>
        /// The storage and data fields are filled before the base call, so the SeasonDS and
        /// SeasonSO overrides already return them while the base initialization runs.
        /// </summary>
        public override void InitializeWithSavedData(List<ASeasonMatch> matches)
        {
            _seasonDS = GetCampaignStorage(UniqueID.Value);
            _soccerSeasonSO = _seasonDS.Data;
            // Writes the season ID into the loaded data.
            _soccerSeasonSO.ID = UniqueID.Value;

            _soccerSeasonSO.OnChangeEvent += OnCampaignSOChange;

            base.InitializeWithSavedData(matches);
        }

        protected override ADataStorage SeasonDS
        {
            get { return _seasonDS; }
        }

        protected override ISeasonSO SeasonSO
        {
            get { return _soccerSeasonSO; }
        }

        public SoccerMatch GetSoccerSeasonMatch(string matchID)
        {
            return (SoccerMatch)GetSeasonMatch(matchID);
        }

        /// <summary>
        /// The default label shares case 1, so any index outside 1 to 4 returns Opponent1; for
        /// example, 0 or 5 both give Opponent1.
        /// </summary>
        public CardID GetOpponent(int index)
        {
            switch (index)
            {
                default:
                case 1: return this.Opponent1;
                case 2: return this.Opponent2;
                case 3: return this.Opponent3;
                case 4: return this.Opponent4;
            }
        }

        #region Callbacks

        /// <summary>
        /// Converts one stored change into a season-level type, then into a global type, so both
        /// season and global listeners hear about it.
        /// </summary>
        private void OnCampaignSOChange(CampaignSOChangeType changeType)
        {
            var type = changeType.ToCampaignType();
            DispatchChangeSignal(type);
            DispatchGlobalChangeSignal(type.ToCampaignGlobalType());
        }

        private void OnCampaignRewardsChange(SeasonReward reward, CampaignRewardChangeType changeType)
        {
            DispatchGlobalChangeSignal(changeType.ToCampaignGlobalType());
        }
        #endregion

        #region Untility methods

        /// <summary>
        /// Creates the dictionary on first use. A known ID returns the cached storage, and an
        /// unknown ID gets a new storage built from the ID and a fixed second argument, which is
        /// cached before it is returned.
        /// </summary>
        private static JSDataStorage<SoccerSeasonSO> GetCampaignStorage(string campaignID)
        {
            if (_campaignSOs == null)
            {
                _campaignSOs = new Dictionary<string, JSDataStorage<SoccerSeasonSO>>();
            }

            if (_campaignSOs.ContainsKey(campaignID))
            {
                JSDataStorage<SoccerSeasonSO> soccerCampaignSO;
                _campaignSOs.TryGetValue(campaignID, out soccerCampaignSO);
                return soccerCampaignSO;
            }

            var campaignDS = new JSDataStorage<SoccerSeasonSO>(campaignID, "kampan");
            _campaignSOs.Add(campaignID, campaignDS);

            return campaignDS;
        }

        /// <summary>
        /// Returns the Data of the cached or newly created storage for the ID.
        /// </summary>
        private static SoccerSeasonSO GetCampaignSO(string campaignID)
        {
            var storage = GetCampaignStorage(campaignID);
            return storage != null ? storage.Data : null;
        }
        #endregion

        #region Callbacks
        private void Awake()
        {
            InitializeWithSavedData(Matches.ConvertAll<ASeasonMatch>(x => x));
        }

        /// <summary>
        /// The null check covers an object destroyed before InitializeWithSavedData assigned the
        /// data, so there is nothing to unsubscribe.
        /// </summary>
        private void OnDestroy()
        {
            if (_soccerSeasonSO != null)
            {
                _soccerSeasonSO.OnChangeEvent -= OnCampaignSOChange;
            }
        }
        #endregion
    }
}
