using System;
using System.Reflection;
using Assets.Scripts.Core.View.Window;
using Assets.Scripts.Core.View.Window.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Small helpers for the builders: objects with the components the scripts bind.</summary>
    public static class Ui
    {
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static GameObject Obj(string name, GameObject parent, params Type[] components)
        {
            return Obj(name, parent != null ? parent.transform : null, components);
        }

        public static T Add<T>(string name, GameObject parent) where T : Component
        {
            return Obj(name, parent, typeof(RectTransform)).AddComponent<T>();
        }

        public static Text Text(GameObject parent, string name, string text = "")
        {
            var t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(GameObject parent, string name)
        {
            var image = Add<Image>(name, parent);
            image.sprite = Sprite.Placeholder(name);
            return image;
        }

        public static Button Button(GameObject parent, string name, string label = null)
        {
            var button = Add<Button>(name, parent);
            button.gameObject.AddComponent<Image>();
            if (label != null)
            {
                Text(button.gameObject, "Text", label);
            }
            return button;
        }

        public static Toggle Toggle(GameObject parent, string name, bool isOn = false)
        {
            var toggle = Add<Toggle>(name, parent);
            toggle.isOn = isOn;
            return toggle;
        }

        /// <summary>An object built inactive, so Awake and OnEnable see the fields set as a scene holds them.</summary>
        public static GameObject Inactive(string name, GameObject parent, params Type[] components)
        {
            GameObject go = Obj(name, parent, components);
            go.SetActive(false);
            return go;
        }

        /// <summary>Sets a serialized field that the builder cannot reach otherwise, as a scene holds it.</summary>
        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// A window prefab root: a RectTransform with a CanvasGroup and the controller, whose opening
        /// and closing take their animation's time, as the game's windows each have their open and
        /// close animation: an Animator with its "isOpen" parameter, played by WindowClip.
        /// </summary>
        public static T Window<T>(string name) where T : ABaseWindowController
        {
            var window = Obj(name, (Transform)null, typeof(RectTransform), typeof(CanvasGroup)).AddComponent<T>();
            GameObject animated = Obj("Animator", window.gameObject, typeof(RectTransform));
            var animator = animated.AddComponent<Animator>();
            animator.DeclareParameter("isOpen");
            animator.DeclareParameter("skipAnim");
            var bridge = animated.AddComponent<WindowAnimationBridge>();
            bridge.Animator = animator;
            animated.AddComponent<WindowClip>();
            window.AnimationController = window.gameObject.AddComponent<WindowAnimationController>();
            window.AnimationController.AnimationBridges = new[] { bridge };
            return window;
        }
    }

    /// <summary>
    /// The call a window prefab's button makes to its window's CloseWindow (a persistent OnClick
    /// in the engine's prefab, which code-added listeners are not: they are not copied with it).
    /// </summary>
    public class ClickClosesWindow : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => GetComponentInParent<ABaseWindowController>().CloseWindow());
        }
    }

    /// <summary>
    /// A window's open and close clips: each ends, one frame after the Animator's "isOpen" changes,
    /// with the animation event that tells the window's bridge it has finished.
    /// </summary>
    public class WindowClip : MonoBehaviour
    {
        private Animator _animator;
        private bool _open;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            bool open = _animator.GetBool("isOpen");
            if (open != _open)
            {
                _open = open;
                SendMessage(open ? "OnWindowOpenAnimationFinished" : "OnWindowCloseAnimationFinished");
            }
        }
    }

    /// <summary>
    /// A clip that its Animator's trigger starts: it ends, one frame after the trigger is set,
    /// with the animation event OnAnimationComplete (AnimationCompleteController).
    /// </summary>
    public class TriggerClip : MonoBehaviour
    {
        public string Trigger;

        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            if (_animator.GetBool(Trigger))
            {
                _animator.ResetTrigger(Trigger);
                SendMessage("OnAnimationComplete");
            }
        }
    }
}
