using System.IO;
using System.Reflection;
using Assets.Scripts.Objects.LeveledCards;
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
            var presets = Ui.Obj("LeveledCardPresets", bootRoot).AddComponent<LeveledCardPresets>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Resources.ResourcesRoot, PresetsResource + ".json")), presets);
            foreach (FieldInfo field in typeof(LeveledCardPresets).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(presets, Sprite.Placeholder(field.Name));
                }
            }
        }
    }
}
