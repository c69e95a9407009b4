/*
 * Carries a TutorialTask, its target positions and an optional controller object from the caller
 * into TutorialMainWindow.PrepareToOpenWindow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Windows.Tutorial
{
    internal class TutorialContext
    {
        public TutorialTask Task;
        public List<Vector2> ObjectsPositions;
        public object Controller;

        public TutorialContext(TutorialTask givenTask, List<Vector2> objectsPositions, object controller)
        {
            Task = givenTask;
            ObjectsPositions = objectsPositions;
            Controller = controller;
        }

        /// <summary>
        /// Leaves Controller null, which TutorialTask.Initialize then receives as its active window
        /// reference.
        /// </summary>
        public TutorialContext(TutorialTask givenTask, List<Vector2> objectsPositions)
        {
            Task = givenTask;
            ObjectsPositions = objectsPositions;
        }
    }
}
