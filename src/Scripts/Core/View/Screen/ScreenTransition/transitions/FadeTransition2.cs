/*
 * Shows a full-screen textured quad through a shader and drives the shader's "_Progress" value to
 * move from the first screenshot to the second. The class is not a component, so Initialize builds
 * the quad object under the manager's container and the timed coroutines run on the manager.
 * StartTransition spends half the duration ramping progress from 0 to 1 with the first shot as
 * texture, then swaps in the second shot and ramps back from 1 to 0. Both ramps step with the
 * manager's DeltaTime.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.ExtensionMethods;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Core.View.Screen.ScreenTransition.transitions
{
    /// <summary>
    /// Fade transition.
    /// Uses a quad and a shader to show a texture on screen.
    /// </summary>
    public class FadeTransition2 : IScreenTransition 
    {
        public Color fadeToColor = Color.black;
        /// <summary>
        /// Total seconds for both halves; 0.5 gives two ramps of 0.25 s each.
        /// </summary>
        public float duration = 0.5f;
        public float fadedDelay = 0f;

        private GameObject _rootGameObject;
        private MeshRenderer _meshRenderer;
        private MeshFilter _meshFilter;
        private Mesh _mesh;
        private Texture2D tex1, tex2;

        private Signal _onTransitionCompleteSignal;
        public Signal OnTransitionComplete
        {
            get { return _onTransitionCompleteSignal ?? (_onTransitionCompleteSignal = new Signal()); }
        }

        private TransitionManager _manager;

        public void Initialize(TransitionManager manager)
        {
            _manager = manager;
            // The quad sits one unit in front of the container locally and is squeezed to half
            // width on X; it stays hidden until ShowScreenOverlay.
            _rootGameObject = new GameObject();
            _rootGameObject.name = "FadeTransition";
            _rootGameObject.transform.SetParent(manager.TransitionsContainer.transform);
            _rootGameObject.transform.localPosition = new Vector3(0f, 0f, 1);
            _rootGameObject.transform.localScale = _rootGameObject.transform.localScale.WithX(0.5f);
            _meshFilter = _rootGameObject.AddComponent<MeshFilter>();
            _meshRenderer = _rootGameObject.AddComponent<MeshRenderer>();
            // Reading material here creates a per-renderer material instance, and every later
            // texture, colour and _Progress change goes to that instance.
            _meshRenderer.material.shader = Shader.Find("prime[31]/Transitions/Fader");

            _mesh = generateQuadMesh();
            _meshFilter.mesh = _mesh;
            _meshRenderer.enabled = false;
        }

        /// <summary>
        /// Switches the camera to clear with a solid colour, tints the material with fadeToColor
        /// and makes the quad visible.
        /// </summary>
        public void ShowScreenOverlay(Camera camera)
        {
            camera.clearFlags = CameraClearFlags.Color;
            _meshRenderer.material.color = this.fadeToColor;
            _meshRenderer.enabled = true;
        }

        /// <summary>
        /// tickProgressPropertyInMaterial 0.5f first half not reversed.
        /// 2nd half reversed true. Sample 1st half result, set through and tick 2nd half reversed to get to shot2 tex
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public IEnumerator StartTransition(TransitionManager manager) {
            yield return manager.StartCoroutine(tickProgressPropertyInMaterial(this.duration / 2));

            // The swap happens at the midpoint, while progress sits at 1, so the second ramp runs
            // from 1 back to 0 over the new shot.
            _meshRenderer.material.mainTexture = this.tex2;
            yield return manager.StartCoroutine(tickProgressPropertyInMaterial(this.duration / 2, true));
        }

        /// <summary>
        /// Progress eases in by squaring normalised time. For duration 0.25 at elapsed 0.125, t is
        /// 0.5 and squared is 0.25, giving step 0.25 forward or 0.75 reversed. Mathf.Lerp clamps t,
        /// so the last step lands exactly on end even when elapsed overshoots.
        /// </summary>
        public IEnumerator tickProgressPropertyInMaterial(float duration, bool reverseDirection = false) 
        {
            float start = reverseDirection ? 1f : 0f;
            float end = reverseDirection ? 0f : 1f;
            float elapsed = 0f;

            while (elapsed < duration) 
            {
                elapsed += _manager.DeltaTime;
                float step = Mathf.Lerp(start, end, Mathf.Pow(elapsed / duration, 2f));
                _meshRenderer.material.SetFloat("_Progress", step);
                yield return null; // skips a frame to prevent a flicker for some reason
            }
        }

        /// <summary>
        /// The quad is 10 units tall with its width set by the screen aspect at creation, e.g.
        /// 1920x1080 gives xSize 8.89. Its two triangles share the 1-2 edge, and its UVs map the
        /// texture's corners onto the quad's corners.
        /// </summary>
        private Mesh generateQuadMesh() 
        {
            float ySize = 5f;
            float xSize = ySize * (UnityEngine.Screen.width / (float)UnityEngine.Screen.height); 
            return new Mesh
            {
                vertices = new Vector3[]
                {
                    new Vector3(-xSize, -ySize, 10f), new Vector3(-xSize, ySize, 10f), 
                    new Vector3(xSize, -ySize, 10f), new Vector3(xSize, ySize, 10f)
                },
                uv = new Vector2[]
                {
                    new Vector2(0, 0), new Vector2(0, 1), 
                    new Vector2(1, 0), new Vector2(1, 1)
                },
                triangles = new int[] { 0, 1, 2, 3, 2, 1 }
            };
        }

        // Uses screenshots before and after transition
        public bool UsesScreenShot1 { get { return true; } }
        public bool UsesScreenShot2 { get { return true; } }

        /// <summary>
        /// Setting the first shot also puts it on the material at once, so it is shown during the
        /// first half.
        /// </summary>
        public Texture2D ScreenShot1 {
            get {
                return tex1;
            }
            set {
                tex1 = value;
                _meshRenderer.material.mainTexture = tex1;
            }
        }

        public Texture2D ScreenShot2 {
            get {
                return tex2;
            }
            // Only stored here; StartTransition moves it onto the material at the midpoint.
            set {
                tex2 = value;
            }
        }
    }
}
