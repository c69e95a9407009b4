/*
 * A screen controller for a window test scene, built on DefaultScreenController. Its overrides of
 * InitializeScreen and PrepareScreen and its public OpenBaseWindow method have empty bodies, so
 * calling them changes no state.
 */
using UnityEngine;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Core.View.Screen;
using Assets.Scripts.Core.Dough;
using Assets.Scripts.Windows;

namespace Assets.Scenes.Test
{
    public class WindowTestSceneController : DefaultScreenController
    {

        // Use this for initialization
        private void Start () {
			
        }
	
        // Update is called once per frame
        private void Update () {
			
        }

        public override void InitializeScreen()
        {
        }

        public override void PrepareScreen( params object[] list)
        {
        }

        public void OpenBaseWindow()
        {
        }
    }

}
