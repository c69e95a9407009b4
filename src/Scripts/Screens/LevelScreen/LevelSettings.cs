/*
 * Serializable settings for one level: a card setup for each side, the match time, whether a draw
 * is allowed, two tutorial flags, a power-up limit, and the graphic and power-up presets.
 */
using Assets.Scripts.SoccerMatchManager;
using System;

namespace Assets.Scripts.Screens.LevelScreen
{
    [Serializable]
    public class LevelSettings
    {
        public LevelCardSetup Card1Setup = new LevelCardSetup();
        public LevelCardSetup Card2Setup = new LevelCardSetup();

        public int MatchTime = 0;
        public bool DrawAllowed = false;
        public bool IsTutorial = false;
        public bool IsTutorial2 = false;
        public int MaxActivePowerUps = 0;

        public LevelGraphicPreset GraphicPreset;

        public PowerUpPreset PowerUpPreset;
    }
}
