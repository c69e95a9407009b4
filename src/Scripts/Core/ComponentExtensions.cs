using UnityEngine;

namespace Assets.Scripts.Core
{
    /// <summary>
    /// GetComponent that adds the component to the same GameObject when it is missing.
    /// </summary>
    public static class ComponentExtensions
    {
        public static T GetOrAddComponent<T>(this Component component) where T : Component
        {
            bool added;
            return component.GetOrAddComponent<T>(out added);
        }

        /// <summary>
        /// added tells whether the component was missing and has just been added, so the caller
        /// can set up a new one without overriding one configured in the scene.
        /// </summary>
        public static T GetOrAddComponent<T>(this Component component, out bool added) where T : Component
        {
            T result = component.GetComponent<T>();
            added = result == null;

            if (added)
            {
                result = component.gameObject.AddComponent<T>();
            }

            return result;
        }

        /// <summary>
        /// Returns any component of type TBase, or adds a TDefault when there is none; for
        /// example a window without a controller gets the default controller.
        /// </summary>
        public static TBase GetOrAddComponent<TBase, TDefault>(this Component component)
            where TBase : Component
            where TDefault : TBase
        {
            TBase result = component.GetComponent<TBase>();

            if (result == null)
            {
                result = component.gameObject.AddComponent<TDefault>();
            }

            return result;
        }
    }
}
