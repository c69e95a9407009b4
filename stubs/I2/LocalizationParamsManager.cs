// Stand-in for I2 Localization's LocalizationParamsManager (I2.Loc): named values that fill {[NAME]} in the translations of nearby Localize components.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizationParamsManager : MonoBehaviour
    {
        [Serializable]
        public struct Parameter
        {
            public string Name;
            public string Value;
        }

        public List<Parameter> _Params = new List<Parameter>();

        /// <summary>When set, its values serve every Localize that has no value of its own.</summary>
        public bool _IsGlobalManager;

        /// <summary>The parameter's value, or null when it has none.</summary>
        public string GetParameterValue(string ParamName)
        {
            foreach (var param in _Params)
            {
                if (param.Name == ParamName)
                {
                    return param.Value;
                }
            }

            return null;
        }

        /// <summary>Sets (or adds) the value, then re-localizes the Localize on this object when asked.</summary>
        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            int index = _Params.FindIndex(p => p.Name == ParamName);
            var entry = new Parameter { Name = ParamName, Value = ParamValue };
            if (index >= 0)
            {
                _Params[index] = entry;
            }
            else
            {
                _Params.Add(entry);
            }

            if (!localize)
            {
                return;
            }

            if (_IsGlobalManager)
            {
                LocalizationManager.LocalizeAll(true);
                return;
            }

            var target = GetComponent<Localize>();
            if (target != null)
            {
                target.OnLocalize(true);
            }
        }

        private void OnEnable()
        {
            if (_IsGlobalManager)
            {
                LocalizationManager.RegisterGlobalParams(this);
            }
        }

        private void OnDisable()
        {
            LocalizationManager.UnregisterGlobalParams(this);
        }
    }
}
