/*
 * Runs the level screen. It reads level settings from the screen parameters, picks the backdrop at
 * random from the graphic preset, and lays out goals, shadows, field lines, boundary colliders and
 * backdrop sprites from the camera's orthographic size. It then hands the layout and settings to
 * the match manager. PrepareScreen stores and applies Settings, and ActivateScreen then reads the
 * same Settings to open a due tutorial window and start either a match or the tutorial. While
 * windows are open the screen pauses the game by setting Time.timeScale to 0 and restores the
 * saved scale once all are closed. The options button opens a settings window whose "surrender"
 * result ends the match.
 */
using static Assets.Scripts.Core.Game;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Objects.Branka;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Windows.Tutorial;
using Assets.ExternalAssets.DorlaVia.LevelProps;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;

namespace Assets.Scripts.Screens.LevelScreen
{
    public class LevelScreenController : PuppetBaseScreenController, IWindowManagerUpdateCallback
    {

        [Header("UI")]
        public Button OptionsButton;

        /// <summary>
        /// Y of the field floor in local coordinates, computed by UpdateLayout as FloorHeight above
        /// the camera's bottom edge.
        /// </summary>
        [DisableInInspector]
        public float FloorY;

        /// <summary>
        /// Distance between the goals; each goal sits half of it to either side of x = 0.
        /// </summary>
        [Header("Screen Layout")]
        public float FieldWidth = 9.47f;
        public float FloorHeight = 1.7f;

        [Header("Screen Objects")]
        public Camera Camera;

        [Header("Floor")]
        public float GrassYOffsetFromFloor = 0.3f;

        [Header("Sky")]
        public float SkyBottomYOffsetFromFloor = 1.7f;

        [Header("Tribuna")]
        public float TribunaBottomYOffsetFromFloor = 0.2f;

        /// <summary>
        /// Each prefab carries the season and match IDs that CheckAndShowTutorial tests; a null
        /// prefab is skipped.
        /// </summary>
        [Header("TutorialPrefabs")]
        public TutorialAnimSetup BoxerTutorialPrefab;
        public TutorialAnimSetup IceTutorialPrefab;
        public TutorialAnimSetup LobKickTutorialPrefab;
        public TutorialAnimSetup StrongKickTutorialPrefab;

        [Header("Goals")]
        public BrankaController LeftGoal;
        public BrankaController RightGoal;

        [Header("Lines")]
        public SpriteRenderer LeftFieldLines;
        public SpriteRenderer RightFieldLines;

        [Header("Shadows")]
        public Transform BallShadow;
        public Transform Player1Shadow;
        public Transform Player2Shadow;

        public SpriteRenderer Grass;
        public SpriteRenderer Ground;

        public SpriteRenderer Sky;
        public SpriteRenderer[] Clouds;

        public SpriteRenderer Tribuna;

        public SpriteRenderer Spectators1;
        public SpriteRenderer Spectators2;

        [Header("Boundaries")]
        public LevelScreenBoundaries Boundaries;

        [Space(10)]
        public MatchManager MatchManager;

        /// <summary>
        /// Fully qualified because this namespace has its own LevelSettings class, which the short
        /// name would resolve to.
        /// </summary>
        public Assets.Scripts.SoccerMatchManager.LevelSettings Settings;

        [Space(10)]
        [SerializeField]
        [DisableInInspector]
        private bool _paused;

        #region Private Members

        /// <summary>
        /// Time.timeScale as it was at the last pause, restored when the pause ends.
        /// </summary>
        private float _previousTimeScale = 0;

        #endregion

        /// <summary>
        /// Writes go through SetPaused, so setting the current value again does nothing and leaves
        /// the saved scale alone.
        /// </summary>
        public bool Paused
        {
            get
            {
                return _paused;
            }
            set
            {
                SetPaused(value);
            }
        }

        #region Init

        void Start()
        {
        }

        /// <summary>
        /// The listener is added on enable and removed on disable, so toggling the screen never
        /// stacks duplicate click handlers.
        /// </summary>
        private void OnEnable()
        {
            if (OptionsButton != null)
            {
                OptionsButton.onClick.AddListener(OnOptionsClicked);
            }
        }

        private void OnDisable()
        {
            if (OptionsButton != null)
            {
                OptionsButton.onClick.RemoveListener(OnOptionsClicked);
            }
        }

        /// <summary>
        /// Settings is assigned twice: the second assignment replaces the first with the first list
        /// element that is a LevelSettings, or null if there is none. Initialize then does nothing
        /// without settings.
        /// </summary>
        public override void PrepareScreen(params object[] list)
        {
            base.PrepareScreen(list);
            Settings = ParamUtils.GetType<Assets.Scripts.SoccerMatchManager.LevelSettings>(list);

            // The cast can't fail because Find returns only a matching item or null.
            Settings = (Assets.Scripts.SoccerMatchManager.LevelSettings)System.Array.Find(list, (object item) => { return item is Assets.Scripts.SoccerMatchManager.LevelSettings; });

            Initialize();
        }

        /// <summary>
        /// Three cases follow. A normal match (neither tutorial flag set) refreshes goal heights,
        /// resets shield and AI data and starts the game. The first tutorial hides the options
        /// button and starts the tutorial. Anything else, including null Settings or IsTutorial2
        /// alone, starts the tutorial with the button left visible.
        /// </summary>
        public override void ActivateScreen()
        {
            base.ActivateScreen();

            CheckAndShowTutorial();

            if (Settings != null && !Settings.IsTutorial && !Settings.IsTutorial2)
            {
                UpdateGoals();
                MatchManager.ResetShieldData();
                MatchManager.ResetAIData();
                MatchManager.StartGame();
            }
            else if (Settings != null && Settings.IsTutorial)
            {
                if (OptionsButton != null)
                {
                    OptionsButton.gameObject.SetActive(false);
                }

                MatchManager.StartTutorial();
            }
            else
            {
                MatchManager.StartTutorial();
            }
        }

        /// <summary>
        /// Time.timeScale is global, so it is reset here to keep a pause from carrying past this
        /// screen.
        /// </summary>
        public override void DeactivateScreen()
        {
            base.DeactivateScreen();

            Time.timeScale = 1;
        }
        #endregion

        /// <summary>
        /// Every Opening event pauses and only AllClosed unpauses, so with stacked windows the game
        /// resumes once the last one closes; SetPaused ignores the repeated Opening events.
        /// </summary>
        public void OnWindowManagerUpdate(WindowEventType eventType, WindowDetail windowDetail)
        {
            switch (eventType)
            {
                case WindowEventType.Opening:
                    Paused = true;
                    break;
                case WindowEventType.AllClosed:
                    Paused = false;
                    break;
                default:
                    break;
            }
        }

        #region IButtonListener

        /// <summary>
        /// Checks tutorials in a fixed priority (boxer, ice, lob kick, strong kick) and opens at
        /// most one, the first whose season and match IDs say it is due.
        /// </summary>
        private void CheckAndShowTutorial()
        {
            if (BoxerTutorialPrefab != null && TutorialMainWindow.IsTimeToStart(BoxerTutorialPrefab.SeasonID, BoxerTutorialPrefab.MatchID))
            {
                WindowMgr.OpenWindow(WindowID.TutorialAnimWindow, null, BoxerTutorialPrefab.gameObject);
            }
            else if (IceTutorialPrefab != null && TutorialMainWindow.IsTimeToStart(IceTutorialPrefab.SeasonID, IceTutorialPrefab.MatchID))
            {
                WindowMgr.OpenWindow(WindowID.TutorialAnimWindow, null, IceTutorialPrefab.gameObject);
            }
            else if (LobKickTutorialPrefab != null && TutorialMainWindow.IsTimeToStart(LobKickTutorialPrefab.SeasonID, LobKickTutorialPrefab.MatchID))
            {
                WindowMgr.OpenWindow(WindowID.TutorialAnimWindow, null, LobKickTutorialPrefab.gameObject);
            }
            else if (StrongKickTutorialPrefab != null && TutorialMainWindow.IsTimeToStart(StrongKickTutorialPrefab.SeasonID, StrongKickTutorialPrefab.MatchID))
            {
                WindowMgr.OpenWindow(WindowID.TutorialAnimWindow, null, StrongKickTutorialPrefab.gameObject);
            }
        }

        /// <summary>
        /// canSettingsCheat is true for either tutorial flag and is passed to the settings window
        /// together with OnOptionsClosed as its close handler.
        /// </summary>
        private void OnOptionsClicked()
        {
            bool canSettingsCheat = Settings.IsTutorial || Settings.IsTutorial2;
            Singleton<WindowManager>.Instance.OpenWindow(WindowID.LevelSettingsWindow, null, canSettingsCheat, OnOptionsClosed, null);
        }

        /// <summary>
        /// Only the string result "surrender" has an effect: the match is surrendered through
        /// MatchManager and the options button is made non-interactable so it can't be used again.
        /// </summary>
        private void OnOptionsClosed(WindowDetail windowDetail, object result)
        {
            if (result is string)
            {
                string resultValue = (string)result;
                if (resultValue == "surrender")
                {
                    MatchManager.Surrender();
                    if (OptionsButton != null)
                    {
                        OptionsButton.interactable = false;
                    }
                }
            }
        }
        #endregion

        #region Screen Management

        private void Initialize()
        {
            if (Settings != null)
            {
                InitFromSettings();
            }
        }

        /// <summary>
        /// Pausing saves the current scale and sets it to 0; resuming restores the saved value
        /// rather than 1. For example, pausing at 0.5 and then resuming returns to 0.5.
        /// </summary>
        private void SetPaused(bool state)
        {
            if (_paused == state)
            {
                return;
            }

            if (state)
            {
                _previousTimeScale = Time.timeScale;
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = _previousTimeScale;
            }
            _paused = state;
        }

        /// <summary>
        /// Applies each card's height ratio to its own goal, then passes only the right goal's
        /// resulting height to MatchManager.
        /// </summary>
        private void UpdateGoals()
        {
            LeftGoal.HeightRatio = Settings.Card1Setup.BrankaHeightRatio;
            RightGoal.HeightRatio = Settings.Card2Setup.BrankaHeightRatio;

            MatchManager.BrankaHeight = RightGoal.GetHeight();
        }

        /// <summary>
        /// Order matters: sprites are picked before UpdateCustomGraphic sizes them, because the
        /// grass, tribune and spectator heights come from the sprites, and UpdateLayout computes
        /// FloorY before UpdateCustomGraphic places the backdrop relative to it.
        /// </summary>
        private void InitFromSettings()
        {
            if (Settings != null)
            {
                //Graphic
                if (Settings.GraphicPreset != null)
                {
                    LevelGraphicPreset graphicPreset = Settings.GraphicPreset;

                    WeightedProbabilitySprite weightedProbabilitySprite;
                    // Each renderer gets its own weighted random pick, and a null pick leaves the
                    // renderer's current look unchanged.
                    if (Sky != null)
                    {
                        weightedProbabilitySprite = WeightedProbabilitySprite.PickSprite(graphicPreset.SkyProbabilitySprites);
                        if (weightedProbabilitySprite != null)
                        {
                            weightedProbabilitySprite.ApplyToSpriteRenderer(Sky);
                        }
                    }
                    WeightedProbabilityColor weightedProbabilityColor;
                    if (Ground != null)
                    {
                        weightedProbabilityColor = WeightedProbabilityColor.PickColor(graphicPreset.GroundProbabilityColors);
                        if (weightedProbabilityColor != null)
                        {
                            weightedProbabilityColor.ApplyToSpriteRenderer(Ground);
                        }
                    }
                    if (Grass != null)
                    {
                        weightedProbabilitySprite = WeightedProbabilitySprite.PickSprite(graphicPreset.GrassProbabilitySprites);
                        if (weightedProbabilitySprite != null)
                        {
                            weightedProbabilitySprite.ApplyToSpriteRenderer(Grass);
                        }
                    }
                    if (Clouds != null)
                    {
                        // One colour is picked and applied to every cloud, so all clouds share it.
                        weightedProbabilityColor = WeightedProbabilityColor.PickColor(graphicPreset.CloudProbabilityColors);
                        if (weightedProbabilityColor != null)
                        {
                            for (int i = 0; i < Clouds.Length; i++)
                            {
                                weightedProbabilityColor.ApplyToSpriteRenderer(Clouds[i]);
                            }
                        }
                    }
                    // One lines sprite is picked for both halves of the field, so the left and
                    // right markings match.
                    weightedProbabilitySprite = WeightedProbabilitySprite.PickSprite(graphicPreset.LinesProbabilitySprites);
                    if (weightedProbabilitySprite != null)
                    {
                        if (LeftFieldLines != null)
                        {
                            weightedProbabilitySprite.ApplyToSpriteRenderer(LeftFieldLines);
                        }
                        if (RightFieldLines != null)
                        {
                            weightedProbabilitySprite.ApplyToSpriteRenderer(RightFieldLines);
                        }
                    }
                    if (Tribuna != null)
                    {
                        weightedProbabilitySprite = WeightedProbabilitySprite.PickSprite(graphicPreset.TribuneProbabilitySprites);
                        if (weightedProbabilitySprite != null)
                        {
                            weightedProbabilitySprite.ApplyToSpriteRenderer(Tribuna);
                        }
                    }
                }

                UpdateLayout();

                if (MatchManager != null)
                {
                    UpdateGoals();
                    MatchManager.ApplySettings(Settings);
                }
                UpdateCustomGraphic();
                AddLevelObjects(Settings.LevelObjects);
            }
        }

        /// <summary>
        /// Creates the listed level objects through the LevelPropsPresets singleton.
        /// </summary>
        private void AddLevelObjects(System.Collections.Generic.List<Objects.LevelObjects.LevelObjectID> levelObjects)
        {
            Singleton<LevelPropsPresets>.Instance.InstantiateLevelObjects(levelObjects);
        }

        #region Layout
        /// <summary>
        /// Puts the floor FloorHeight above the camera's bottom edge. Example: an orthographic size
        /// of 5 and FloorHeight 1.7 give FloorY = -3.3, so with the default FieldWidth of 9.47 the
        /// goals sit at (-4.735, -3.3) and (4.735, -3.3).
        /// </summary>
        private void UpdateLayout()
        {
            // Without a camera the layout is skipped, and FloorY and every position keep their
            // previous values.
            if (Camera == null)
            {
                Debug.LogError("Link Camera for layout to function!");
                return;
            }

            //Read values
            float cameraOrthoSize = Camera.orthographicSize;

            //Calculate fixed values
            FloorY = -cameraOrthoSize + FloorHeight;

            //Updated fixed elements using fixed values
            //Layout FIELD
            //**GOALS
            if (LeftGoal != null)
            {
                LeftGoal.transform.localPosition = new Vector3(-FieldWidth / 2, FloorY, 0);
            }
            if (RightGoal != null)
            {
                RightGoal.transform.localPosition = new Vector3(FieldWidth / 2, FloorY, 0);
            }
            //**Shadows
            if (BallShadow != null)
            {
                BallShadow.transform.localPosition = new Vector3(0, FloorY);
            }
            if (Player1Shadow != null)
            {
                Player1Shadow.transform.localPosition = new Vector3(0, FloorY);
            }
            if (Player2Shadow != null)
            {
                Player2Shadow.transform.localPosition = new Vector3(0, FloorY);
            }
            if (LeftFieldLines != null)
            {
                LeftFieldLines.transform.localPosition = new Vector3(0, FloorY, 0);
            }
            if (RightFieldLines != null)
            {
                RightFieldLines.transform.localPosition = new Vector3(0, FloorY, 0);
            }

            // Boundaries and MatchManager get the same FloorY and FieldWidth that positioned the
            // goals.
            if (Boundaries != null)
            {
                Boundaries.UpdateColliders(FloorY, FieldWidth);
            }

            if (MatchManager != null)
            {
                MatchManager.FloorY = FloorY;
                MatchManager.FieldWidth = FieldWidth;
            }
        }

        /// <summary>
        /// width is half the visible world width, the orthographic size times the aspect. Example:
        /// size 5 at a 16:9 aspect gives about 8.89, so each strip is placed at x = -8.89 and made
        /// 17.78 wide. Sprite pixel heights are converted to units by dividing by 100.
        /// </summary>
        private void UpdateCustomGraphic()
        {
            //Read values
            float cameraOrthoSize = Camera.orthographicSize;

            //Calculate fixed values
            float width = Camera.aspect * cameraOrthoSize;

            if (Grass != null)
            {
                Grass.transform.localPosition = new Vector3(-width, FloorY + GrassYOffsetFromFloor);
                // Only the width stretches to the screen; the height stays the picked sprite's
                // pixel height over 100.
                Grass.size = new Vector2(width * 2, Grass.sprite.rect.height / 100f);
            }
            if (Ground != null)
            {
                Ground.transform.localPosition = new Vector3(-width, FloorY);
                Ground.size = new Vector2(width * 2, Mathf.Abs(FloorHeight));
            }

            if (Tribuna != null)
            {
                // The tribune's y adds its own height on top of the offset from the floor; a
                // 200-pixel sprite puts it at FloorY + 0.2 + 2.
                Tribuna.transform.localPosition = new Vector3(-width, FloorY + TribunaBottomYOffsetFromFloor + Tribuna.sprite.rect.height / 100f);
                Tribuna.size = new Vector2(width * 2, Tribuna.sprite.rect.height / 100f);
            }

            if (Spectators1 != null)
            {
                // The spectator strips go to the local origin rather than relative to the floor.
                Spectators1.transform.localPosition = new Vector3(0, 0);
                Spectators1.size = new Vector2(width * 2, Spectators1.sprite.rect.height / 100f);
            }
            if (Spectators2 != null)
            {
                Spectators2.transform.localPosition = new Vector3(0, 0);
                Spectators2.size = new Vector2(width * 2, Spectators2.sprite.rect.height / 100f);
            }

            if (Sky != null)
            {
                // The sky spans from SkyBottomYOffsetFromFloor above the floor up to the camera's
                // top edge. Example: size 5, FloorY -3.3 and offset 1.7 give 5 - (-1.6) = 6.6.
                float skyTargetHeight = cameraOrthoSize - (FloorY + SkyBottomYOffsetFromFloor);
                Transform SkyTransform = Sky.transform;
                Vector2 SkyInitialSize = Sky.bounds.size;

                // Dividing the world bounds by the current scale recovers the unscaled size, so
                // repeated calls compute the same scale instead of compounding it.
                SkyInitialSize.x /= SkyTransform.localScale.x;
                SkyInitialSize.y /= SkyTransform.localScale.y;

                SkyTransform.localPosition = new Vector3(-width, cameraOrthoSize);
                // The sky is scaled rather than resized, stretching it to the full screen width
                // and the target height below the top edge.
                SkyTransform.localScale = new Vector3((width * 2) / SkyInitialSize.x, skyTargetHeight / SkyInitialSize.y);
            }
        }
        #endregion
        #endregion
    }
}
