/*
 * An asset of weighted sprite and color pools for the level backdrop: grass, ground, sky, clouds,
 * field lines and tribune. The level screen controller picks one entry from a pool when it sets up
 * a level.
 */
using Assets.Scripts.Core.Graphic;
using UnityEngine;

namespace Assets.Scripts.Screens.LevelScreen
{
    [CreateAssetMenu(fileName = "LevelGraphicPreset", menuName = "DorlaVia/Presets/Level Graphic Preset")]
    public class LevelGraphicPreset : ScriptableObject
    {
        public WeightedProbabilitySprite[] GrassProbabilitySprites;
        public WeightedProbabilityColor[] GroundProbabilityColors;

        public WeightedProbabilitySprite[] SkyProbabilitySprites;
        public WeightedProbabilityColor[] CloudProbabilityColors;

        public WeightedProbabilitySprite[] LinesProbabilitySprites;

        public WeightedProbabilitySprite[] TribuneProbabilitySprites;
    }
}
