using System.IO;
using System.Reflection;
using Assets.Scripts.Data.Cards;
using Assets.Scripts.Objects.LeveledCards;
using Assets.Scripts.Objects.LeveledCards.Presets;
using UnityEngine;

namespace Host
{
    /// <summary>The card presets in the main boot objects: definitions from src/Resources, blank art.</summary>
    public static class CardsBoot
    {
        public const string PresetsResource = "LeveledCardPresets";

        [Boot]
        public static void AddToBoot(GameObject bootRoot)
        {
            // A boot in the same process stands for a fresh start: CardData's wrappers point into the
            // card save that HostSetup has just dropped, so they go too.
            typeof(CardData).GetField("_cachedCardData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

            var presets = Ui.Obj("LeveledCardPresets", bootRoot).AddComponent<LeveledCardPresets>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, PresetsResource + ".json")), presets);
            foreach (FieldInfo field in typeof(LeveledCardPresets).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(presets, Sprite.Placeholder(field.Name));
                }
            }
            foreach (CardDefinition definition in presets.CardDefinitions)
            {
                definition.AvatarDefinition.HeadSprite = Sprite.Placeholder(definition.CardID + "Head");
                definition.AvatarDefinition.BodySprite = Sprite.Placeholder(definition.CardID + "Body");
                definition.AvatarDefinition.HandSprite = Sprite.Placeholder(definition.CardID + "Hand");
            }
        }
    }
}
