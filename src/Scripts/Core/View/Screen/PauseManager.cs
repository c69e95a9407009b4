/*
 * Toggles pause with Escape or Pause() by flipping the Canvas on this object and switching
 * Time.timeScale between 0 and 1.
 */
using UnityEngine;

namespace Assets.Scripts.Core.View.Screen
{
    public class PauseManager : MonoBehaviour
    {
        private Canvas _canvas;

        void Start()
        {
            _canvas = GetComponent<Canvas>();
            _canvas.enabled = false;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Pause();
            }
        }

        public void Pause()
        {
            _canvas.enabled = !_canvas.enabled;
            // Any scale other than 0 counts as running, so 0.5 pauses to 0 and then resumes to 1.
            Time.timeScale = Time.timeScale == 0 ? 1 : 0;
        }

        public void Quit()
        {
            Application.Quit();
        }
    }
}
