using UnityEngine;
using System.Security;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Core.View.Screen;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Core.View.Screen
{
    /// <summary>
    /// This class marks an active screen.
    /// </summary>
    internal class ActiveScreen
    {

        /// <summary>
        /// Name of the screen.
        /// </summary>
        public string Name;

        /// <summary>
        /// Scene object reference, where the screen base lives.
        /// </summary>
        public Scene Scene;

        /// <summary>
        /// Assigns the specified scene reference and name to the screen.
        /// </summary>
        /// <param name="scene">Assigned scene reference.</param>
        public void SetScene(Scene scene)
        {
            // Scene and Name are always set together here. Name is copied from the scene at
            // assignment, so a later change to the scene's name does not reach it.
            Scene = scene;
            Name = scene.name;
        }
    }

}
