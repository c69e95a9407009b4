/*
 * Holds the serialized settings of one card: its ID, quality, default ability, and a player
 * definition that is either edited per card or looked up from the shared player presets.
 * PlayerDefinition chooses between the two using InheritPlayerDefinition. The inherited one is
 * only filled when UpdateInheriting runs, so it reads null until then.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.Player.presets;
using Assets.Scripts.Objects.Player.presets.Ids;

namespace Assets.Scripts.Objects.Cards
{
    [System.Serializable]
    public class CardDefinition
    {
        public CardID CardID;

        public int CardQuality = 10;

        public AbilityType DefaultAbility = AbilityType.Boxer;
        public bool InheritPlayerDefinition;

        [UnityEngine.SerializeField]
        private PlayerID _inheritFrom;

        [UnityEngine.SerializeField]
        private PlayerDefinition _customPlayerDefinition = new PlayerDefinition();

        /// <summary>
        /// Not serialized. CardPresets.Initialize refreshes it through UpdateInheriting, and so
        /// does setting InheritFrom.
        /// </summary>
        private PlayerDefinition _inheritedPlayerDefinition;

        public PlayerID InheritFrom { get { return _inheritFrom; } set { SetInheritFrom(value); } }

        public PlayerDefinition PlayerDefinition { get { return this.InheritPlayerDefinition ? _inheritedPlayerDefinition : _customPlayerDefinition; } }

        public void UpdateInheriting()
        {
            if (InheritPlayerDefinition)
                _inheritedPlayerDefinition = Singleton<CardPresets>.Instance.PlayerPresets.GetPlayerDefinition(_inheritFrom);
        }

        private void SetInheritFrom(PlayerID playerID)
        {
            _inheritFrom = playerID;
            UpdateInheriting();
        }
    }
}
