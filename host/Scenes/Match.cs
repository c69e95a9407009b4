// The match: the Level scene (field, goals, ball, players, match manager, touch controls) and the
// windows around a match (after-level, save-goal offer, in-match settings, confirmation, tutorial
// animation). Camera size 5 and FloorHeight 5 put the floor at y 0, the height the AI's jump band
// (ball heights -0.5 to 1.2) is measured from; FieldWidth 9.47 puts the goal lines at x ±4.735 and
// the walls 0.4 behind them.
using System;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.Scripts.AI.Soccer;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.Dough.View;
using Assets.Scripts.Core.Graphic;
using Assets.Scripts.Core.Timer;
using Assets.Scripts.Data;
using Assets.Scripts.Data.ConditionalReward;
using Assets.Scripts.Graphic;
using Assets.Scripts.Mobile;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Utils;
using Assets.Scripts.Localization;
using Assets.Scripts.Objects;
using Assets.Scripts.Objects.Ability;
using Assets.Scripts.Objects.Branka;
using Assets.Scripts.Objects.Player;
using Assets.Scripts.Objects.PowerUp;
using Assets.Scripts.Screens.LevelScreen;
using Assets.Scripts.Screens.LevelScreen.Controls;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.UI;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.I2Utils;
using Assets.Scripts.Graphic.Buttons;
using Assets.Scripts.Graphic.LeveledCards;
using Assets.Scripts.Graphic.LeveledCards.Player;
using Assets.Scripts.Windows;
using Assets.Scripts.Windows.Tutorial;
using Assets.Scripts.Core.View.Window;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// Builds the Level scene and the match windows from code. The scene attribute and the
    /// window-prefab attributes tie each public builder to a scene name or a window ID. Private
    /// builders assemble the parts, and the helpers at the end create named children under a
    /// parent.
    /// </summary>
    public static class Match
    {
        /// <summary>
        /// The prefab path that RegisterTutorialPrefab registers a factory under, and that
        /// BuildLevel hands to the match manager as TutorialPrefabLocation.
        /// </summary>
        public const string TutorialPrefabPath = "Match/TutorialLevel";
        /// <summary>
        /// Both the match's default preset in BuildPowerUpManager and the first-run tutorial preset
        /// in SetUpGameInitialization go through LoadPowerUpPreset with this path.
        /// </summary>
        public const string PowerUpPresetPath = "Match/PowerUpPreset";
        /// <summary>
        /// BuildPowerUpManager registers BuildPowerUp under this path and then loads the pick-up
        /// from it.
        /// </summary>
        public const string PowerUpPrefabPath = "Match/PowerUp";
        /// <summary>
        /// The ID that BuildSaveGoalOffer passes to CoreBoot.SetTimerID for the offer window's
        /// timer.
        /// </summary>
        public const string SaveGoalTimerID = "saveGoalOffer";

        /// <summary>
        /// The first screen of a first run (GameInitialization.FirstRunInitialScreen) when set, e.g.
        /// "Tutorial" for the first-run tutorial match; the game's own default otherwise.
        /// </summary>
        public const string FirstRunScreenVariable = "GAME_FIRST_RUN_SCREEN";

        /// <summary>
        /// Collision layers for the pick-ups, the players and their body colliders, and the ball.
        /// BuildLevel turns off PowerUpLayer against layer 0, where every object made here without
        /// an explicit layer sits, and against PlayerLayer.
        /// </summary>
        private const int PowerUpLayer = 8;
        private const int PlayerLayer = 9;
        private const int BallLayer = 10;

        #region Level scene
        /// <summary>
        /// The order of steps matters. The ball is built before the players because each player's
        /// KickCalculator holds it. Both players must exist before the intelligence loop, because
        /// each needs the other as its opponent. The power-up manager is built after the match
        /// manager, which it receives. BuildUi comes last because the ability button reads
        /// manager.PowerUpManager.PlayerAbilityCharger2.
        /// </summary>
        [Scene("Level")]
        public static void BuildLevel()
        {
            // IgnoreLayerCollision changes the global 2D layer collision matrix, so these two
            // pairs stay ignored for every scene after this one runs.
            Physics2D.IgnoreLayerCollision(PowerUpLayer, 0);
            Physics2D.IgnoreLayerCollision(PowerUpLayer, PlayerLayer);
            // This only registers a factory for the tutorial prefab, so the tutorial objects are
            // made later, when that path is loaded.
            RegisterTutorialPrefab();

            var root = new GameObject("LevelScreen");
            var screen = root.AddComponent<LevelScreenController>();

            var cameraObject = Child(root, "Camera");
            // At z -10 the camera sits in front of the scene objects at z 0. An orthographic size
            // of 5 is half the view height, so the view spans y -5 to 5.
            cameraObject.transform.position = new Vector3(0, 0, -10);
            screen.Camera = cameraObject.AddComponent<Camera>();
            screen.Camera.orthographic = true;
            screen.Camera.orthographicSize = 5;
            screen.FloorHeight = 5f;

            screen.Boundaries = BuildBoundaries(root);
            // The side argument mirrors the goal's collider offsets: -1 for the left goal, +1 for
            // the right.
            screen.LeftGoal = BuildGoal(root, "BrankaLeft", -1);
            screen.RightGoal = BuildGoal(root, "BrankaRight", 1);

            // The ball and the players are created at the scene root, not under LevelScreen.
            GameObject ball = BuildBall();
            // A reset y of 0.4 is half the 0.8-high body collider, so a player reset there stands
            // with its feet at y 0, on the floor.
            var left = BuildPlayer("PlayerLeft", ball, true, new Vector2(-2.5f, 0.4f));
            var right = BuildPlayer("PlayerRight", ball, false, new Vector2(2.5f, 0.4f));

            var managerObject = Child(root, "MatchManager");
            var manager = managerObject.AddComponent<MatchManager>();
            screen.MatchManager = manager;
            manager.BallController = ball.GetComponent<BallController>();
            manager.PlayerLeftController = left;
            manager.PlayerRightController = right;
            manager.PlayerLeftInteligence = left.SoccerPlayerInteligence;
            manager.PlayerRightInteligence = right.SoccerPlayerInteligence;
            // The left player scores into the right goal.
            manager.PlayerLeftScored = screen.RightGoal.GetComponentInChildren<ScoreTrigger>();
            // Likewise, the right player scores into the left goal's trigger.
            // GetComponentInChildren finds the ScoreTrigger that BuildGoal puts on the GoalTrigger
            // child.
            manager.PlayerRightScored = screen.LeftGoal.GetComponentInChildren<ScoreTrigger>();
            manager.OnGoalBallOffset = new Vector2(1.5f, 2f);
            manager.Fireworks = Child(root, "Fireworks").AddComponent<FireworksInstantiator>();
            // Both brains are created as runtime ScriptableObject instances rather than loaded
            // assets, so each built scene gets its own pair.
            manager.ManualBrain = ScriptableObject.CreateInstance<ManualBrain>();
            manager.AutoPlayBrain = ScriptableObject.CreateInstance<SoccerAIBrain>();
            manager.TutorialPrefabLocation = TutorialPrefabPath;
            // The confirmation shown when the tutorial ends. Its yes term is "Continue" and its no
            // term is "Again".
            manager.TutorialEndConfirmation = new ConfirmationWndSetup();
            manager.TutorialEndConfirmation.TitleTerm.Term = "Tutorial/EndTitle";
            manager.TutorialEndConfirmation.MainTextTerm.Term = "Tutorial/EndText";
            manager.TutorialEndConfirmation.YesTerm.Term = "Tutorial/Continue";
            manager.TutorialEndConfirmation.NoTerm.Term = "Tutorial/Again";

            // Wires each player's intelligence to the shared manager, to its own controller and to
            // the other player. The side-dependent values are chosen by comparing references with
            // left.
            foreach (var player in new[] { left, right })
            {
                var inteligence = player.SoccerPlayerInteligence;
                inteligence.MatchManager = manager;
                inteligence.PlayerController = player;
                // The opponent is the other element of the two-player array. For right, left is
                // returned, and the reverse.
                inteligence.OpponentController = player == left ? right : left;
                inteligence.PlayerIndex = player == left ? PlayerIndex.Player1 : PlayerIndex.Player2;
                inteligence.FieldSide = player == left ? Assets.Scripts.AI.FieldSide.Left : Assets.Scripts.AI.FieldSide.Right;
            }

            // Must come after the manager's fields are set and before BuildUi, which reads the
            // chargers of this power-up manager.
            manager.PowerUpManager = BuildPowerUpManager(managerObject, manager);

            BuildUi(root, screen, manager, right);
            BuildMechanicIntros(root, screen);
        }

        /// <summary>
        /// The mechanic intros shown (TutorialAnimWindow) while the player's latest campaign match
        /// is the one each names: lob kick, strong kick, the freeze power-up, the boxer ability.
        /// </summary>
        private static void BuildMechanicIntros(GameObject root, LevelScreenController screen)
        {
            // The holder is inactive, so the four TutorialAnimSetup components under it are not
            // awoken while it stays off. The screen keeps direct references to them.
            GameObject intros = Ui.Obj("MechanicIntros", root);
            intros.SetActive(false);
            screen.LobKickTutorialPrefab = MechanicIntro(intros, "LobKick", CampaignMatchIDs.ID.Match2);
            screen.StrongKickTutorialPrefab = MechanicIntro(intros, "StrongKick", CampaignMatchIDs.ID.Match3);
            screen.IceTutorialPrefab = MechanicIntro(intros, "Ice", CampaignMatchIDs.ID.Match4);
            screen.BoxerTutorialPrefab = MechanicIntro(intros, "Boxer", CampaignMatchIDs.ID.Match5);
        }

        /// <summary>
        /// Names are composed from the mechanic. For "Ice" the object is "IceIntro", and the terms
        /// are "Tutorial/IceName" and "Tutorial/IceHint". Every intro built here is for Season1.
        /// </summary>
        private static TutorialAnimSetup MechanicIntro(GameObject parent, string name, CampaignMatchIDs.ID matchID)
        {
            var setup = Ui.Add<TutorialAnimSetup>(name + "Intro", parent);
            setup.SeasonID = SeasonIDs.ID.Season1;
            setup.MatchID = matchID;
            setup.TutorialIcon = Sprite.Placeholder(name + "Intro");
            setup.TutorialNameTerm = Term("Tutorial/" + name + "Name");
            setup.TutorialHintTerm = Term("Tutorial/" + name + "Hint");
            return setup;
        }

        /// <summary>
        /// The first-run tutorial match's power-ups, and the first screen of a first run when
        /// GAME_FIRST_RUN_SCREEN names one.
        /// </summary>
        public static void SetUpGameInitialization(GameInitialization initialization)
        {
            // The preset is set before the environment variable is read, so the tutorial power-ups
            // are in place even when the variable is unset or invalid.
            initialization.TutorialPowerUpPreset = LoadPowerUpPreset();
            string firstRunScreen = Environment.GetEnvironmentVariable(FirstRunScreenVariable);
            GameInitialization.ScreenType screenType;
            // An unset or empty variable leaves FirstRunInitialScreen as the scene already has it.
            if (string.IsNullOrEmpty(firstRunScreen))
            {
                return;
            }
            // TryParse ignores case, so "tutorial" matches "Tutorial". TryParse also accepts
            // numeric strings such as "42" and, for non-flags enums, comma lists. IsDefined turns
            // away any resulting value that is not a named member.
            if (Enum.TryParse(firstRunScreen, true, out screenType) && Enum.IsDefined(typeof(GameInitialization.ScreenType), screenType))
            {
                initialization.FirstRunInitialScreen = screenType;
            }
            else
            {
                // The warning lists every valid ScreenType name and reports the value that stays
                // in place.
                Debug.LogWarning(FirstRunScreenVariable + "=" + firstRunScreen + " is no screen type (" + string.Join(", ", Enum.GetNames(typeof(GameInitialization.ScreenType))) + "); the scene's " + initialization.FirstRunInitialScreen + " stays");
            }
        }

        /// <summary>
        /// Adds the walls, the ceiling and two floor colliders as empty children. The solid floor
        /// and the separate trigger floor both carry the "Ground" tag, so a tag check treats
        /// contact with either as ground.
        /// </summary>
        private static LevelScreenBoundaries BuildBoundaries(GameObject root)
        {
            var boundariesObject = Child(root, "Boundaries");
            var boundaries = boundariesObject.AddComponent<LevelScreenBoundaries>();
            boundaries.LeftWall = Child(boundariesObject, "LeftWall").AddComponent<BoxCollider2D>();
            boundaries.RightWall = Child(boundariesObject, "RightWall").AddComponent<BoxCollider2D>();
            boundaries.Ceiling = Child(boundariesObject, "Ceiling").AddComponent<BoxCollider2D>();
            var floor = Child(boundariesObject, "Floor");
            floor.tag = "Ground";
            boundaries.Floor = floor.AddComponent<BoxCollider2D>();
            var floorTrigger = Child(boundariesObject, "FloorTrigger");
            floorTrigger.tag = "Ground";
            boundaries.FloorTrigger = floorTrigger.AddComponent<BoxCollider2D>();
            boundaries.FloorTrigger.isTrigger = true;
            return boundaries;
        }

        /// <summary>
        /// side -1 is the left goal. The crossbar and the goal trigger sit in the container, which
        /// the goal raises to its height; the trigger lies 0.2 behind the goal line, so a ball of
        /// radius 0.25 reaches it only once its centre has crossed the line. The crossbar is round
        /// and fills the 0.4 up to the wall, so a ball landing on the goal rolls back into play.
        /// </summary>
        private static BrankaController BuildGoal(GameObject root, string name, int side)
        {
            // The front and back graphics hang directly under the goal object. The bar and the
            // trigger go under the container, so moving the container moves the colliders without
            // the graphics.
            var goalObject = Child(root, name);
            var goal = goalObject.AddComponent<BrankaController>();
            goal.ContainerTransform = Child(goalObject, "Container").transform;
            goal.FrontGraphic = ClipSprite(goalObject, "Front");
            goal.BackGraphic = ClipSprite(goalObject, "Back");

            var bar = Child(goal.ContainerTransform.gameObject, "Bar");
            bar.tag = "BrankaBar";
            var barCollider = bar.AddComponent<CircleCollider2D>();
            barCollider.radius = 0.2f;
            // For the left goal (side -1), the circle's centre sits at x -0.2 from the container,
            // so its 0.2 radius spans x -0.4 to 0. It sits 0.1 below the container's origin.
            barCollider.offset = new Vector2(side * 0.2f, -0.1f);

            var trigger = Child(goal.ContainerTransform.gameObject, "GoalTrigger");
            var triggerCollider = trigger.AddComponent<BoxCollider2D>();
            triggerCollider.isTrigger = true;
            triggerCollider.size = new Vector2(0.2f, 3f);
            // For the left goal, the 0.2 by 3 box is centred at (-0.3, -1.5). It spans x -0.4 to
            // -0.2 and y -3 to 0, so it hangs from the container's origin downward.
            triggerCollider.offset = new Vector2(side * 0.3f, -1.5f);
            // The ScoreTrigger shares the object with the trigger collider, so it is the component
            // that BuildLevel's GetComponentInChildren finds.
            trigger.AddComponent<ScoreTrigger>();
            return goal;
        }

        /// <summary>
        /// The SpriteRenderer is added before the ClipSpriteController on the same child. The
        /// controller is what the goal keeps.
        /// </summary>
        private static NGS.ClipSpriteController ClipSprite(GameObject parent, string name)
        {
            var graphic = Child(parent, name);
            graphic.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder(name);
            return graphic.AddComponent<NGS.ClipSpriteController>();
        }

        private static GameObject BuildBall()
        {
            var ball = new GameObject("Ball");
            ball.tag = "Ball";
            // Its own layer: of the moving objects, only the ball takes the pick-ups.
            ball.layer = BallLayer;
            // A mass of 1 and the default gravity scale of 1, against the players' gravity scale
            // of 1.5.
            var body = ball.AddComponent<Rigidbody2D>();
            body.mass = 1f;
            var circle = ball.AddComponent<CircleCollider2D>();
            circle.radius = 0.25f;
            // The material is created per ball with a bounciness of 0.7 and a friction of 0.4.
            circle.sharedMaterial = new PhysicsMaterial2D("Ball") { bounciness = 0.7f, friction = 0.4f };
            var controller = ball.AddComponent<BallController>();
            // The ball resets to the field's centre line, 2 units above the floor at y 0.
            controller.ResetPosition = new Vector2(0, 2f);
            controller.ExplosionParticles = Child(ball, "Explosion").AddComponent<ParticleSystem>();
            return ball;
        }

        /// <summary>
        /// The player's position is the centre of its 0.7 x 0.8 body: a ball resting on a player's
        /// head (y 1.05) is still in the AI's jump band, and a player standing on the ball still
        /// has it in kick reach.
        /// </summary>
        private static PlayerController BuildPlayer(string name, GameObject ball, bool left, Vector2 resetPosition)
        {
            // The root object carries the rigidbody and every player component. The solid box sits
            // on a child.
            var playerObject = new GameObject(name);
            playerObject.tag = "Player";
            playerObject.layer = PlayerLayer;
            var body = playerObject.AddComponent<Rigidbody2D>();
            body.mass = 1f;
            // Gravity scale 1.5 makes a player fall faster than the ball, whose scale is 1. Frozen
            // rotation keeps the body upright when it is hit.
            body.gravityScale = 1.5f;
            body.constraints = RigidbodyConstraints2D.FreezeRotation;

            var bodyCollider = Child(playerObject, "bodyCollider");
            // A child does not inherit its parent's tag or layer, so the collider's object is
            // tagged and layered itself. Collisions with the box then report a Player-tagged
            // object on PlayerLayer.
            bodyCollider.tag = "Player";
            bodyCollider.layer = PlayerLayer;
            var box = bodyCollider.AddComponent<BoxCollider2D>();
            box.size = new Vector2(0.7f, 0.8f);

            var kick = playerObject.AddComponent<KickCalculator>();
            kick.Ball = ball;
            // Only the left player's kick is Inverted.
            kick.Inverted = left;

            var inteligence = playerObject.AddComponent<SoccerPlayerInteligence>();
            var controller = playerObject.AddComponent<PlayerController>();
            // The controller references the intelligence and the kick calculator on the same
            // object, and gets its own avatar component.
            controller.SoccerPlayerInteligence = inteligence;
            controller.KickCalculator = kick;
            controller.ResetPosition = resetPosition;
            controller.AvatarController = playerObject.AddComponent<PlayerAvatarController>();

            var fartParticles = Child(playerObject, "FartParticles");
            controller.FartParticlesPrefab = fartParticles.AddComponent<ParticleSystem>();
            // The particle system's object is deactivated so the system does not play at start.
            // The controller keeps the reference.
            fartParticles.SetActive(false);
            return controller;
        }

        /// <summary>
        /// Builds one AbilityCharger per player. The ability touch button later uses charger 2, the
        /// right player's.
        /// </summary>
        private static PowerUpManager BuildPowerUpManager(GameObject parent, MatchManager manager)
        {
            var managerObject = Child(parent, "PowerUpManager");
            var powerUps = managerObject.AddComponent<PowerUpManager>();
            powerUps.MatchManager = manager;
            powerUps.PlayerAbilityCharger1 = Child(managerObject, "AbilityCharger1").AddComponent<AbilityCharger>();
            powerUps.PlayerAbilityCharger2 = Child(managerObject, "AbilityCharger2").AddComponent<AbilityCharger>();
            powerUps.DefaultPowerUpPreset = LoadPowerUpPreset();

            // The factory is registered under the path before the next line loads that path,
            // giving the PowerUpController of the built pick-up.
            Resources.RegisterPrefab(PowerUpPrefabPath, BuildPowerUp);
            powerUps.PowerUpPrefab = Resources.Load<PowerUpController>(PowerUpPrefabPath);
            return powerUps;
        }

        /// <summary>
        /// The pick-up the manager copies for each spawn.
        /// </summary>
        private static GameObject BuildPowerUp()
        {
            var pickup = new GameObject("PowerUp");
            pickup.layer = PowerUpLayer;
            var pickupCollider = pickup.AddComponent<CircleCollider2D>();
            pickupCollider.isTrigger = true;
            pickupCollider.radius = 0.3f;
            var pickupController = pickup.AddComponent<PowerUpController>();
            pickupController.PowerUpIcon = Child(pickup, "Icon").AddComponent<SpriteRenderer>();
            return pickup;
        }

        /// <summary>
        /// The preset from src/Resources with the prefab of each ability it sets up.
        /// </summary>
        public static PowerUpPreset LoadPowerUpPreset()
        {
            var preset = Resources.Load<PowerUpPreset>(PowerUpPresetPath);
            foreach (Ability ability in preset.Abilities)
            {
                if (ability.AbilityPrefab == null)
                {
                    ability.AbilityPrefab = BuildAbilityPrefab(ability.Type);
                }
            }
            return preset;
        }

        /// <summary>
        /// The path takes the enum's name, so Boot gives "Match/AbilityBoot". The registered
        /// factory adds components by type. Farts and Boxer get a rigidbody with gravity 0, so they
        /// do not fall. Farts uses a 0.4-radius trigger, and Boxer a solid 0.4 by 0.3 box.
        /// ScorpionMagnet gets a GrabPoint child at its origin, and Boot gets its controller alone.
        /// A type with no case yields a bare named object.
        /// </summary>
        private static GameObject BuildAbilityPrefab(AbilityType type)
        {
            string path = "Match/Ability" + type;
            Resources.RegisterPrefab(path, () =>
            {
                var abilityObject = new GameObject("Ability" + type);
                switch (type)
                {
                    case AbilityType.Boot:
                        abilityObject.AddComponent<AbilityBootController>();
                        break;
                    case AbilityType.Farts:
                        var fartCollider = abilityObject.AddComponent<CircleCollider2D>();
                        fartCollider.isTrigger = true;
                        fartCollider.radius = 0.4f;
                        abilityObject.AddComponent<Rigidbody2D>().gravityScale = 0;
                        abilityObject.AddComponent<AbilityFartsController>();
                        break;
                    case AbilityType.Boxer:
                        abilityObject.AddComponent<Rigidbody2D>().gravityScale = 0;
                        abilityObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.3f);
                        abilityObject.AddComponent<AbilityBoxerController>();
                        break;
                    case AbilityType.ScorpionMagnet:
                        var magnet = abilityObject.AddComponent<AbilityScorpionMagnetController>();
                        magnet.GrabPoint = Child(abilityObject, "GrabPoint").transform;
                        break;
                }
                return abilityObject;
            });
            // The registration comes first so this load returns the object the factory builds. The
            // cast turns the untyped load result into that GameObject.
            return (GameObject)Resources.Load(path);
        }
        #endregion

        #region Level UI
        /// <summary>
        /// Builds the canvas and every in-match control. The touch controls, their ability button
        /// and charger 2 all drive the right player passed in.
        /// </summary>
        private static void BuildUi(GameObject root, LevelScreenController screen, MatchManager manager, PlayerController right)
        {
            var canvas = Ui.Obj("Canvas", root, typeof(RectTransform), typeof(Canvas));

            var score = Ui.Add<ScoreDisplay>("Score", canvas);
            score.Score1Field = Ui.Text(score.gameObject, "Score1");
            score.Score2Field = Ui.Text(score.gameObject, "Score2");
            score.Player1HeadImage = Ui.Image(score.gameObject, "Player1Head");
            score.Player2HeadImage = Ui.Image(score.gameObject, "Player2Head");
            manager.ScoreDisplay = score;
            manager.TimeDisplay = Ui.Text(canvas, "Time");
            manager.PlayerLeftNameText = Ui.Text(canvas, "PlayerLeftName");
            manager.PlayerRightNameText = Ui.Text(canvas, "PlayerRightName");

            var arrow = Child(canvas, "PlayerArrow");
            manager.PlayerArrow = arrow.AddComponent<SelfDeactivation>();
            // The arrow and the bonus popup start inactive. Each carries a SelfDeactivation, and
            // the popup's is set to 1.
            arrow.SetActive(false);

            var bonus = Ui.Text(canvas, "BonusPopup").gameObject;
            // The popup's Localize sits on the same object as its Text, and MatchBonusLocalization
            // holds the three bonus terms.
            var bonusLocalization = bonus.AddComponent<MatchBonusLocalization>();
            bonusLocalization.Localize = bonus.AddComponent<Localize>();
            bonusLocalization.GoalTerm = Term("Match/BonusGoal");
            bonusLocalization.SaveTerm = Term("Match/BonusSave");
            bonusLocalization.HitTerm = Term("Match/BonusHit");
            bonus.AddComponent<SelfDeactivation>().TimeToDeactivate = 1;
            bonus.SetActive(false);
            manager.BonusLocalization = bonusLocalization;

            screen.OptionsButton = Ui.Button(canvas, "Options", "Options");

            // The toggle shows its state by its On or Off child.
            var aiToggle = Ui.Button(canvas, "AIToggle", "Autoplay");
            manager.AIToggleButton = aiToggle.gameObject.AddComponent<ToggleButton>();
            manager.AIToggleButton.Display = Toggler(aiToggle.gameObject, "State");

            var controls = Ui.Add<LevelTouchControls>("TouchControls", canvas);
            controls.PlayerController = right;
            // One ControlsPreset is loaded per ID in ServicesScenes.ControlSchemes, in the same
            // order, from "Match/Controls/<id>".
            controls.Presets = Array.ConvertAll(ServicesScenes.ControlSchemes, id => Resources.Load<ControlsPreset>("Match/Controls/" + id));
            // Left and Right share the "Horz1" axis with values -1 and +1. Jump, Kick and Ability
            // pass no axis, so they act as the named virtual buttons.
            controls.LeftButton = TouchButton(controls.gameObject, "Left", "Horz1", -1, null);
            controls.RightButton = TouchButton(controls.gameObject, "Right", "Horz1", 1, null);
            controls.JumpButton = TouchButton(controls.gameObject, "Jump", null, 0, "Jump1");
            controls.KickButton = TouchButton(controls.gameObject, "Kick", null, 0, "Fire1");
            controls.AbilityButton = TouchButton(controls.gameObject, "Ability", null, 0, "Ability1");
            manager.TouchControls = controls;

            var abilityButton = controls.AbilityButton.gameObject.AddComponent<AbilityButton>();
            abilityButton.AbilityCharger = manager.PowerUpManager.PlayerAbilityCharger2;
            // Relies on TouchButton having created the "Icon" child of every touch button.
            abilityButton.IconImage = controls.AbilityButton.transform.Find("Icon").GetComponent<Image>();
            abilityButton.GreyIconImage = Ui.Image(abilityButton.gameObject, "GreyIcon");
            abilityButton.ColoredBgImage = Ui.Image(abilityButton.gameObject, "ColoredBg");
            abilityButton.SparkSlider = Ui.Image(abilityButton.gameObject, "Spark");
            abilityButton.Selector = Ui.Obj("Selector", abilityButton.gameObject, typeof(RectTransform));
            abilityButton.Selector.SetActive(false);
            right.AbilityButton = abilityButton;
        }

        /// <summary>
        /// A touch button: holding it sets the virtual axis (or button) that ManualBrain reads.
        /// </summary>
        private static PointerDownListener TouchButton(GameObject parent, string name, string axis, float axisValue, string button)
        {
            var buttonObject = Ui.Button(parent, name).gameObject;
            Ui.Image(buttonObject, "Icon");
            var input = buttonObject.AddComponent<VirtualInputButton>();
            input.Axis = axis;
            input.AxisValue = axisValue;
            input.ButtonName = button;
            return buttonObject.AddComponent<PointerDownListener>();
        }

        /// <summary>
        /// The prefab the first tutorial match loads: the step bubbles over the touch buttons.
        /// </summary>
        private static void RegisterTutorialPrefab()
        {
            Resources.RegisterPrefab(TutorialPrefabPath, () =>
            {
                var tutorialObject = new GameObject("TutorialLevel");
                var tutorial = tutorialObject.AddComponent<TutorialLevelController>();
                var localization = tutorialObject.AddComponent<TutorialLocalization>();
                localization.GoRight = Term("Tutorial/GoRight");
                localization.GoLeft = Term("Tutorial/GoLeft");
                localization.Jump = Term("Tutorial/Jump");
                localization.Kick = Term("Tutorial/Kick");
                tutorial.TutorialLocalization = localization;

                // The templates are active under an inactive holder, so their copies show.
                GameObject templates = Ui.Obj("Templates", tutorialObject);
                // The holder is inactive, so the bubble and selector templates stay hidden while
                // sitting inside the tutorial object.
                templates.SetActive(false);
                var bubble = new GameObject("HintBubble");
                bubble.AddComponent<RectTransform>();
                var animator = bubble.AddComponent<Animator>();
                animator.DeclareParameter("Created");
                animator.DeclareParameter("Destroy", AnimatorControllerParameterType.Trigger);
                // The "Destroy" clip ends with the event that removes the bubble.
                bubble.AddComponent<AnimationCompleteController>().Action = AnimationCompleteController.CompleteAction.Destroy;
                // The clip's trigger name matches the "Destroy" trigger parameter declared on the
                // bubble's animator.
                bubble.AddComponent<TriggerClip>().Trigger = "Destroy";
                var bubbleText = Child(bubble, "Text");
                bubbleText.AddComponent<Text>();
                bubbleText.AddComponent<Localize>();
                // Passing false keeps the bubble's local values as they are rather than preserving
                // its world position under the holder.
                bubble.transform.SetParent(templates.transform, false);
                tutorial.HintBubblePrefab = bubble;

                var selector = Child(templates, "Selector");
                selector.AddComponent<RectTransform>();
                // The selector template is a plain RectTransform under the same inactive holder.
                tutorial.SelectorButtonPrefab = selector;
                return tutorialObject;
            });
        }
        #endregion


        #region Windows
        [WindowPrefab(WindowID.LevelSettingsWindow)]
        public static GameObject BuildLevelSettings()
        {
            // The surrender, language and controls buttons each have a localized "Text" child. The
            // close button closes the window through its ClickClosesWindow component.
            var controller = Ui.Window<SettingsIngameWindowController>("LevelSettingsWindow");
            GameObject window = controller.gameObject;
            controller.SurrenderButton = LocalizedButton(window, "Surrender", "Match/Surrender");
            controller.LanguageButton = LocalizedButton(window, "Language", "Settings/Language");
            controller.ControlsButton = LocalizedButton(window, "Controls", "Settings/Controls");
            Ui.Button(window, "Close", "Close").gameObject.AddComponent<ClickClosesWindow>();
            controller.SkipTutorialBtnTerm = Term("Tutorial/Skip");
            controller.SkipTutorialTxtTerm = Term("Tutorial/SkipText");
            // The confirmation the settings window uses for surrendering, with the shared yes and
            // no terms.
            controller.SurrenderConfirmationWndSetup = new ConfirmationWndSetup();
            controller.SurrenderConfirmationWndSetup.TitleTerm.Term = "Match/SurrenderTitle";
            controller.SurrenderConfirmationWndSetup.MainTextTerm.Term = "Match/SurrenderText";
            controller.SurrenderConfirmationWndSetup.YesTerm.Term = "Common/Yes";
            controller.SurrenderConfirmationWndSetup.NoTerm.Term = "Common/No";
            return window;
        }

        [WindowPrefab(WindowID.ConfirmationWindow)]
        public static GameObject BuildConfirmation()
        {
            // A generic two-button confirmation. The title, the main text and each button carry
            // their own Localize, and the ConfirmationWndSetup objects in this file hold matching
            // title, text, yes and no terms.
            var controller = Ui.Window<ConfirmationWindowController>("ConfirmationWindow");
            GameObject window = controller.gameObject;
            controller.TitleLocalize = LocalizedText(window, "Title");
            controller.MainTextLocalize = LocalizedText(window, "MainText");
            controller.IconImage = Ui.Image(window, "Icon");
            controller.LeftButton = Ui.Button(window, "Left");
            controller.LeftLocalize = LocalizedText(controller.LeftButton.gameObject, "Text");
            controller.RightButton = Ui.Button(window, "Right");
            controller.RightLocalize = LocalizedText(controller.RightButton.gameObject, "Text");
            return window;
        }

        /// <summary>
        /// The offer runs on its own timer of the TimerManager; one save costs 10 diamonds, more
        /// for each later offer in the same match.
        /// </summary>
        [WindowPrefab(WindowID.SaveGoalOfferWindow)]
        public static GameObject BuildSaveGoalOffer()
        {
            var controller = Ui.Window<SaveGoalOfferWindowController>("SaveGoalOfferWindow");
            GameObject window = controller.gameObject;
            // Built inactive: the controller binds the buttons and the timer when it is enabled.
            window.SetActive(false);
            Ui.Text(window, "Title", "Save the goal?");
            controller.VideoButton = Ui.Button(window, "Video", "Watch video");
            controller.BuyButton = Ui.Button(window, "Buy");
            controller.CloseButton = Ui.Button(window, "Close", "No thanks");
            controller.RemainingTimeText = Ui.Text(window, "RemainingTime");
            controller.ButtonBuyPrice = CurrencyDisplay(controller.BuyButton.gameObject, "Price");
            // The timer's object stays inactive while its ID is set, so the TimerController gets
            // SaveGoalTimerID before it is enabled.
            var timerObject = Ui.Obj("Timer", window);
            timerObject.SetActive(false);
            controller.SaveGoalTimer = timerObject.AddComponent<TimerController>();
            CoreBoot.SetTimerID(controller.SaveGoalTimer, SaveGoalTimerID);
            timerObject.SetActive(true);
            controller.PriceForOneSave = new CurrencyAmount(CurrencyID.Diamonds, 10);
            window.SetActive(true);
            return window;
        }

        [WindowPrefab(WindowID.TutorialAnimWindow, Preload = WindowPreloadSetting.LoadAndDestroy)]
        public static GameObject BuildTutorialAnim()
        {
            // The animation holder is a RectTransform child, and the window takes its
            // RectTransform as ParentTransform.
            var controller = Ui.Window<TutorialAnimWindow>("TutorialAnimWindow");
            GameObject window = controller.gameObject;
            controller.ParentTransform = Ui.Obj("Animation", window, typeof(RectTransform)).GetComponent<RectTransform>();
            controller.MainIcon = Ui.Image(window, "Icon");
            controller.NameLocalize = LocalizedText(window, "Name");
            controller.HintLocalize = LocalizedText(window, "Hint");
            controller.OkButton = LocalizedButton(window, "Ok", "Common/Ok");
            return window;
        }

        /// <summary>
        /// The result of a campaign match: title and score, the three star objectives and the stars
        /// won, the match bonuses, the reward chest (tap it to reveal the rewards) and the buttons
        /// that follow (Home, Next or Restart with its countdown, Upgrade).
        /// </summary>
        [WindowPrefab(WindowID.AfterLevelWindow)]
        public static GameObject BuildAfterLevel()
        {
            var controller = Ui.Window<AfterLevelController>("AfterLevelWindow");
            GameObject window = controller.gameObject;
            // Built inactive, so the parts wake with their references set.
            window.SetActive(false);
            // The window's own animator: the defeat path waits for its current state.
            window.AddComponent<Animator>();

            controller.TitleLocalize = LocalizedText(window, "Title");
            // The three result titles are colored term selectors, unlike the plain terms used
            // elsewhere in this window.
            controller.VictoryTerm = ColoredTerm("AfterLevel/Victory");
            controller.DrawTerm = ColoredTerm("AfterLevel/Draw");
            controller.DefeatTerm = ColoredTerm("AfterLevel/Defeat");
            controller.ScoreText = Ui.Text(window, "Score");
            controller.LevelText = Ui.Text(window, "Level");

            controller.StarsDisplay = BuildStars(window);
            controller.FirstStarRequirementDisplay = BuildObjective(window, "Objective1");
            controller.SecondStarRequirementDisplay = BuildObjective(window, "Objective2");
            controller.ThirdStarRequirementDisplay = BuildObjective(window, "Objective3");
            controller.AfterLevelBonusDisplay = BuildBonus(window);

            controller.RewardsText = Ui.Text(window, "RewardsText", "Rewards");
            controller.RewardsDisplay = BuildRewards(window);

            controller.HomeButton = AnimatedButton(window, "Home", "AfterLevel/Home");
            // The double button shows a fixed, unlocalized "x2" text.
            controller.DoubleButton = AnimatedButton(window, "Double", null);
            Ui.Text(controller.DoubleButton.gameObject, "Text", "x2");
            // The Next button gets a localized Text child with no term set here, unlike Home and
            // Upgrade.
            controller.NextButton = AnimatedButton(window, "Next", null);
            controller.ContinueButtonLocalize = LocalizedText(controller.NextButton.gameObject, "Text");
            controller.BigHomeButton = AnimatedButton(window, "BigHome", "AfterLevel/Home");
            controller.UpgradeButton = AnimatedButton(window, "Upgrade", "AfterLevel/Upgrade");
            controller.SpecialOfferButton = AnimatedButton(window, "SpecialOffer", "AfterLevel/SpecialOffer");

            controller.CountDownLocalize = LocalizedText(window, "CountDown");
            // The countdown number is a separate Text inside the CountDown text object.
            controller.CountDownNumberText = Ui.Text(controller.CountDownLocalize.gameObject, "Number");
            controller.NextMatchTerm = Term("AfterLevel/NextMatchIn");
            controller.NextMatchBtnTerm = Term("AfterLevel/NextMatch");
            controller.RestartMatchTerm = Term("AfterLevel/RestartIn");
            controller.RestartMatchBtnTerm = Term("AfterLevel/Restart");
            controller.ClaimableRewardTerm = Term("AfterLevel/ClaimRewardIn");
            controller.ClaimableRewardBtnTerm = Term("AfterLevel/ClaimReward");

            // The particle holder starts inactive.
            controller.Particles = Ui.Obj("Particles", window);
            controller.Particles.SetActive(false);
            // The trainer state uses the default On and Off children.
            controller.TrainerToggler = Toggler(window, "Trainer");
            // The piggy bank button goes into Content/Foreground.
            Ui.Obj("Foreground", Ui.Obj("Content", window, typeof(RectTransform)), typeof(RectTransform));

            window.SetActive(true);
            return window;
        }

        /// <summary>
        /// Builds Star1 to Star3 as images in order, sets a 0.3 animation delay, and gives the
        /// stars an empty, non-null ToggleDisplays array.
        /// </summary>
        private static AnimatedStarsDisplay BuildStars(GameObject window)
        {
            var stars = Ui.Add<AnimatedStarsDisplay>("Stars", window);
            stars.AnimationDelay = 0.3f;
            stars.ToggleDisplays = new ToggleDisplays[0];
            stars.AnimatedObjects = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                stars.AnimatedObjects[i] = Ui.Image(stars.gameObject, "Star" + (i + 1)).gameObject;
            }
            return stars;
        }

        /// <summary>
        /// One star objective: its text (the parameter is the goal count) and a Done/NotDone mark.
        /// </summary>
        private static StarRequirementDisplay BuildObjective(GameObject window, string name)
        {
            // The Text, the Localize and the parameter manager share one object. The objective's
            // term picks between a win, a minimum-goals and an opponent-goals text.
            var objective = Ui.Add<StarRequirementDisplay>(name, window);
            GameObject go = objective.gameObject;
            go.AddComponent<Text>();
            objective.Localize = go.AddComponent<Localize>();
            objective.LocalizationParamsManager = go.AddComponent<LocalizationParamsManager>();
            objective.ParamID = "VALUE";
            objective.WinTerm = Term("AfterLevel/ObjectiveWin");
            objective.MinGoalsTerm = Term("AfterLevel/ObjectiveMinGoals");
            objective.OpponentGoalsTerm = Term("AfterLevel/ObjectiveMaxOpponentGoals");
            // The mark uses Done and NotDone children in place of On and Off, and starts in the
            // NotDone state.
            objective.ToggleDisplays = Toggler(go, "Mark", "Done", "NotDone");
            return objective;
        }

        /// <summary>
        /// Six text fields, one per bonus kind and one for the total.
        /// </summary>
        internal static AfterLevelBonusDisplay BuildBonus(GameObject window)
        {
            var bonus = Ui.Add<AfterLevelBonusDisplay>("Bonus", window);
            bonus.GoalsText = Ui.Text(bonus.gameObject, "Goals");
            bonus.PowerUpsText = Ui.Text(bonus.gameObject, "PowerUps");
            bonus.SavesText = Ui.Text(bonus.gameObject, "Saves");
            bonus.HitsText = Ui.Text(bonus.gameObject, "Hits");
            bonus.AbilitiesText = Ui.Text(bonus.gameObject, "Abilities");
            bonus.TotalText = Ui.Text(bonus.gameObject, "Total");
            return bonus;
        }

        /// <summary>
        /// The reward chest and the row it fills: the chest won, each card and each currency, one
        /// after another, then the video reward. The card and currency entries are copied from
        /// the inactive templates.
        /// </summary>
        internal static CardRewardsDisplay BuildRewards(GameObject window)
        {
            var rewards = Ui.Add<CardRewardsDisplay>("Rewards", window);
            GameObject go = rewards.gameObject;
            rewards.DelayDelayFromChestOpeninig = 0.3f;
            rewards.DelayBetweenRewards = 0.3f;
            rewards.ChestButton = Ui.Button(go, "Chest", "Open");
            rewards.ChestAnimator = rewards.ChestButton.gameObject.AddComponent<Animator>();
            rewards.ChestAnimator.DeclareParameter("open", AnimatorControllerParameterType.Bool);
            rewards.SkipButton = Ui.Button(go, "Skip", "Skip");
            rewards.RewardContainerTransform = Ui.Obj("List", go, typeof(RectTransform)).GetComponent<RectTransform>();

            var chestCard = Ui.Add<ChestRewardCard>("ChestReward", rewards.RewardContainerTransform.gameObject);
            chestCard.ChestImage = Ui.Image(chestCard.gameObject, "ChestImage");
            chestCard.NoFreeSlotGO = Ui.Text(chestCard.gameObject, "NoFreeSlot", "No free slot").gameObject;
            chestCard.gameObject.SetActive(false);
            rewards.ChestRewardCard = chestCard;

            var videoObject = Ui.Obj("VideoReward", rewards.RewardContainerTransform.gameObject, typeof(RectTransform));
            videoObject.SetActive(false);
            var video = videoObject.AddComponent<AfterLevelVideoReward>();
            video.VideoButton = Ui.Button(videoObject, "Video", "Watch video");
            video.CurrencyDisplay = CurrencyDisplay(videoObject, "Reward");
            video.DefaultMultirewardID = "AfterLevelVideo";
            video.MultiReward = Resources.Load<MultiReward>("Match/AfterLevelVideo");
            // The video reward is set to require 2 matches, with "AfterLevelVideo" as both its
            // default ID and its loaded MultiReward path.
            video.NumOfMatchesRequired = 2;
            rewards.AfterLevelVideoReward = video;

            GameObject templates = Ui.Obj("Templates", go, typeof(RectTransform));
            // The card and currency templates sit under an inactive holder, so they never show
            // themselves.
            templates.SetActive(false);
            var card = Ui.Add<RewardedCardController>("CardReward", templates);
            card.InAfterLevel = true;
            card.NumOfRewardedCardsText = Ui.Text(card.gameObject, "Count");
            rewards.CardRewardDisplayPrefab = card.gameObject;
            rewards.CurrencyRewardDisplayPrefab = CurrencyDisplay(templates, "CurrencyReward").gameObject;
            return rewards;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// A new GameObject starts at the world origin. Passing false keeps that as its local
        /// position, so each child lands on its parent's origin.
        /// </summary>
        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Adds a Localize to the new Text's object and returns it, so callers set the term on what
        /// they get back.
        /// </summary>
        internal static Localize LocalizedText(GameObject parent, string name)
        {
            var text = Ui.Text(parent, name);
            return text.gameObject.AddComponent<Localize>();
        }

        /// <summary>
        /// The label is a child named "Text" carrying the term.
        /// </summary>
        private static Button LocalizedButton(GameObject parent, string name, string term)
        {
            var button = Ui.Button(parent, name);
            LocalizedText(button.gameObject, "Text").Term = term;
            return button;
        }

        /// <summary>
        /// A button that appears with an animation (the window waits for its current state).
        /// </summary>
        internal static Button AnimatedButton(GameObject parent, string name, string term)
        {
            // A null term gives a plain button with no localized text child. Either way, the
            // Animator goes on the button's own object.
            var button = term != null ? LocalizedButton(parent, name, term) : Ui.Button(parent, name);
            button.gameObject.AddComponent<Animator>();
            return button;
        }

        private static CurrencyDisplay CurrencyDisplay(GameObject parent, string name)
        {
            var display = Ui.Add<CurrencyDisplay>(name, parent);
            display.TextField = Ui.Text(display.gameObject, "Value");
            display.CurrencyImage = Ui.Image(display.gameObject, "Icon");
            return display;
        }

        /// <summary>
        /// A state shown by which of its two children is active.
        /// </summary>
        internal static ToggleGameObject Toggler(GameObject parent, string name, string on = "On", string off = "Off")
        {
            var toggler = Ui.Add<ToggleGameObject>(name, parent);
            toggler.OnObject = Ui.Obj(on, toggler.gameObject, typeof(RectTransform));
            toggler.OffObject = Ui.Obj(off, toggler.gameObject, typeof(RectTransform));
            toggler.SetState(false);
            return toggler;
        }

        /// <summary>
        /// Each call returns a new selector, so no two fields share one.
        /// </summary>
        private static I2TermSelector Term(string term)
        {
            return new I2TermSelector { Term = term };
        }

        internal static I2ColoredTermSelector ColoredTerm(string term)
        {
            return new I2ColoredTermSelector { Term = term };
        }
        #endregion
    }

    /// <summary>
    /// The engine's touch input for a control button: while the pointer is down on it, the virtual
    /// axis holds AxisValue (or the virtual button is held). A button that does not take touches
    /// (not interactable, no raycast target, or its PointerDownListener disabled) does nothing.
    /// </summary>
    public class VirtualInputButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// With a non-null Axis the button drives that axis. Otherwise it drives ButtonName.
        /// </summary>
        public string Axis;
        public float AxisValue;
        public string ButtonName;

        /// <summary>
        /// Set only when a press actually took. Release therefore does nothing for a press that was
        /// turned away, or when pointer-up and disabling both fire.
        /// </summary>
        private bool _held;

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press turned away here never sets _held, so the matching pointer-up changes
            // nothing.
            if (!TakesTouches())
            {
                return;
            }

            _held = true;
            if (Axis != null)
            {
                Input.SetAxis(Axis, AxisValue);
            }
            else
            {
                Input.SetButton(ButtonName, true);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Release();
        }

        /// <summary>
        /// Disabling a held button releases it, so hiding the controls does not leave an axis or
        /// button stuck.
        /// </summary>
        private void OnDisable()
        {
            Release();
        }

        private void Release()
        {
            if (!_held)
            {
                return;
            }

            _held = false;
            if (Axis != null)
            {
                // The axis is zeroed only while it still holds this button's value. For example,
                // hold Left (-1), then press Right (+1), then lift Left. The axis reads 1, not -1,
                // so it stays at 1 and Right keeps working.
                if (Input.GetAxisRaw(Axis) == AxisValue)
                {
                    Input.SetAxis(Axis, 0);
                }
            }
            else
            {
                // Buttons are released without a check, because each virtual button name belongs
                // to one touch button.
                Input.SetButton(ButtonName, false);
            }
        }

        /// <summary>
        /// The components are looked up on every press. A missing listener, button or image counts
        /// as allowing the touch, and only an existing one in the off state blocks it.
        /// </summary>
        private bool TakesTouches()
        {
            var listener = GetComponent<PointerDownListener>();
            var button = GetComponent<Button>();
            var image = GetComponent<Image>();
            return (listener == null || listener.enabled)
                   && (button == null || button.interactable)
                   && (image == null || image.raycastTarget);
        }
    }
}
