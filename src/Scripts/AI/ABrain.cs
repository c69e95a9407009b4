/*
 * Base for player logic stored as a ScriptableObject asset: Initialize prepares it for a player,
 * UpdateState optionally refreshes it (empty by default), and Think is the per-step decision.
 */
using UnityEngine;

namespace Assets.Scripts.AI
{
    public abstract class ABrain : ScriptableObject
    {
        public abstract void Initialize(IPlayerInteligence playerInteligence, params object[] additionalData);

        public virtual void UpdateState(IPlayerInteligence playerInteligence, params object[] additionalData)
        { }

        public abstract void Think(IPlayerInteligence playerInteligence, params object[] additionalData);
                              
    }
}
