/*
 * Abstract ScriptableObject base for unlock requirements. Subclasses decide progress through
 * CheckUnlocked and GetUnlockedRatio, and keep the serialized, inspector-hidden _unlocked flag
 * that Unlocked exposes read-only.
 */
using System;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts.Core.Unlockables.Requirements
{
    [Serializable]
    public abstract class ARequirement : ScriptableObject
    {
        [SerializeField ,HideInInspector] protected bool _unlocked;

        public bool Unlocked
        {
            get { return _unlocked; }
        }

        public abstract bool CheckUnlocked(bool deepCheck = false);

        public abstract float GetUnlockedRatio();

        protected ARequirement()
        {
            _unlocked = false;
        }
    }
}
