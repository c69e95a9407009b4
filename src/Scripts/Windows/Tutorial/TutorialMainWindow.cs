/*
 * Hosts a TutorialTask asset in a window made of a highlight hole, an arrow and a text guide.
 * PrepareToOpenWindow takes a TutorialContext, writes its positions into the task and hands the
 * task this window and the caller's controller. The task then places the UI and, on each step,
 * calls MoveHoleAnim. The coroutine animates the hole, hides the arrow meanwhile and reports back
 * through MoveHoleAnimDone. Static helpers collect object positions and check whether the campaign
 * has reached a given season and match.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.ExternalAssets.DorlaVia.CampaignSystem.IDs;
using Assets.Scripts.Core.ExtensionMethods;
using Assets.Scripts.Objects;
using UnityEngine;
using Assets.Scripts.SoccerMatchManager;
using Assets.Scripts.Windows.Extensions;

namespace Assets.Scripts.Windows.Tutorial
{
    public class TutorialMainWindow : PuppetBaseWindowController
    {
        public TutorialArrowController TutorialArrow;
        public GameObject TutorialHole;
        public RectTransform CanvasRT;
        public GameObject TutorialGuide;
        public I2.Loc.Localize GuideText;
        public TutorialTask CurrentTask;
        // Move speed of hole animation
        public float MoveSpeed = 20f;

        #region Base

        protected internal override void PrepareToOpenWindow(object context)
        {
            // CanvasRT is read from the parent on every open, replacing any inspector value, and
            // must be set before Initialize, which caches it.
            CanvasRT = transform.parent.GetComponent<RectTransform>();

            if (context != null)
            {
                TutorialContext tutorialContext = (TutorialContext) context;

                CurrentTask = tutorialContext.Task;
                // Positions must be filled before Initialize, because Initialize immediately
                // positions the pointer for part 0.
                CurrentTask.FillTutorialSetups(tutorialContext.ObjectsPositions);
                CurrentTask.Initialize(this, tutorialContext.Controller);
            }
        }
        #endregion

        /// <summary>
        /// Returns each object's world position in list order, with z dropped by the Vector2
        /// conversion.
        /// </summary>
        public static List<Vector2> GetObjectTransforms(List<GameObject> gameObjects)
        {
            List<Vector2> pointerPositions = new List<Vector2>();
            for (int i = 0; i < gameObjects.Count; i++)
            {
                pointerPositions.Add(gameObjects[i].transform.position);
            }

            return pointerPositions;
        }

        /// <summary>
        /// True only when both the latest season and the latest match, compared as their string
        /// IDs, equal the given pair.
        /// </summary>
        public static bool IsTimeToStart(SeasonIDs.ID seasonId, CampaignMatchIDs.ID matchId)
        {
            if (SoccerCampaignsManager.Instance.LatestSeasonID == SeasonIDs.ToString(seasonId) &&
                SoccerCampaignsManager.Instance.LatestMatchID == CampaignMatchIDs.ToString(matchId))
            {
                return true;
            }
            return false;
        }

        public void MoveHoleAnim(Vector2 targetPos, bool worldSpace)
        {
            StartCoroutine(DoMoveHoleAnim(targetPos, worldSpace));
        }

        /// <summary>
        /// With worldSpace true the hole moves in local (canvas) space at MoveSpeed units per
        /// second, matching the canvas coordinates ComputePointerPos produces for world objects.
        /// Otherwise it moves in world space at MoveSpeed/10, e.g. 2 units per second with the
        /// default 20. Each loop ends once within 0.1 of the target.
        /// </summary>
        private IEnumerator DoMoveHoleAnim(Vector2 target, bool worldSpace)
        {
            TutorialArrow.gameObject.SetActive(false);
            if (worldSpace)
            {
                while (Vector2.Distance(TutorialHole.transform.localPosition, target) > 0.1f)
                {
                    TutorialHole.transform.localPosition = Vector2.MoveTowards(TutorialHole.transform.localPosition, target, MoveSpeed*Time.deltaTime);
                    yield return null;
                }
            }
            else
            {
                while (Vector2.Distance(TutorialHole.transform.position, target) > 0.1f)
                {
                    TutorialHole.transform.position = Vector2.MoveTowards(TutorialHole.transform.position, target, (MoveSpeed/10)*Time.deltaTime);
                    // Flattens local z to zero each frame so the hole stays on the canvas plane.
                    TutorialHole.transform.localPosition = TutorialHole.transform.localPosition.WithZ(0f);
                    yield return null;
                }
            }
            TutorialArrow.gameObject.SetActive(true);
            
            if (CurrentTask != null)
            {
                CurrentTask.MoveHoleAnimDone();
            }
        }
    }
}
