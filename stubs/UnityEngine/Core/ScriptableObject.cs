// Stand-in for the Unity engine (headless): ScriptableObject.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Constructs the object and sends it Awake and OnEnable (if it declares them).</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Construct(type);
            so.Created();
            return so;
        }

        /// <summary>Through the parameterless constructor; a type without one is made as the engine does, running none.</summary>
        internal static ScriptableObject Construct(Type type)
        {
            try { return (ScriptableObject)Activator.CreateInstance(type, true); }
            catch (MissingMethodException)
            {
                var so = (ScriptableObject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                so.AssignNewId();
                so.name = "";
                return so;
            }
        }

        internal void Created()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }
    }
}
