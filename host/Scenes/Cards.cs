using System.IO;
using System.Reflection;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;

namespace Host.Scenes
{
    /// <summary>
    /// The card collection's boot object: LeveledCardPresets filled from src/Resources/LeveledCardPresets.json,
    /// with blank placeholders for the rarity, class, ability and avatar art.
    /// </summary>
    public static class Cards
    {
        [Boot]
        public static void AddToBoot(GameObject bootRoot)
        {
            // A boot in the same process stands for a fresh start: CardData's wrappers point into the
            // card save that HostSetup has just dropped, so they go too.
            typeof(CardData).GetField("_cachedCardData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

            GameObject go = Ui.Obj("LeveledCardPresets", bootRoot);
            // Filled before it wakes: Initialize builds its lookup from the definitions.
            go.SetActive(false);
            var presets = go.AddComponent<LeveledCardPresets>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, "LeveledCardPresets.json")), presets);

            presets.BkgForCommonCard = Sprite.Placeholder("BkgForCommonCard");
            presets.BkgForRareCard = Sprite.Placeholder("BkgForRareCard");
            presets.BkgForEpicCard = Sprite.Placeholder("BkgForEpicCard");
            presets.BkgForLegendaryCard = Sprite.Placeholder("BkgForLegendaryCard");
            presets.AttackerIcon = Sprite.Placeholder("AttackerIcon");
            presets.DefenderIcon = Sprite.Placeholder("DefenderIcon");
            presets.MidfielderIcon = Sprite.Placeholder("MidfielderIcon");
            presets.GoalkeeperIcon = Sprite.Placeholder("GoalkeeperIcon");
            presets.AbilityBootSprite = Sprite.Placeholder("AbilityBoot");
            presets.AbilityBoxSprite = Sprite.Placeholder("AbilityBox");
            presets.AbilityFartSprite = Sprite.Placeholder("AbilityFart");
            presets.AbilityScorpionMagnetSprite = Sprite.Placeholder("AbilityScorpionMagnet");

            foreach (CardDefinition definition in presets.CardDefinitions)
            {
                definition.AvatarDefinition.HeadSprite = Sprite.Placeholder(definition.CardID + "Head");
                definition.AvatarDefinition.BodySprite = Sprite.Placeholder(definition.CardID + "Body");
                definition.AvatarDefinition.HandSprite = Sprite.Placeholder(definition.CardID + "Hand");
            }

            go.SetActive(true);
        }
    }
}
