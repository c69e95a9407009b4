/*
 * Serializable data for one ability: its type, cooldown, strength, duration and whether it affects
 * its user, plus the prefab and button sprite used to show it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Objects.Ability
{
    [Serializable]
    public class Ability
    {
		public AbilityType Type;
        public float CoolDown;
		public float BaseEffectStrength;
		public float Duration;
        public bool SelfEffect;
	    public GameObject AbilityPrefab;
        public Sprite ButtonSprite;

		/// <summary>
		/// The defaults give a None ability with a 15-unit cooldown, and the prefab and sprite are
		/// not set here.
		/// </summary>
		public Ability(AbilityType type = AbilityType.None, float coolDown = 15.0f, float baseEffectStrength = 0f, float duration = 0f, bool selfEffect = false)
		{
			Type = type;
			CoolDown = coolDown;
			Duration = duration;
			BaseEffectStrength = baseEffectStrength;
            SelfEffect = selfEffect;
		}
    }
}
