/*
 * Asset that holds the list of cup group definitions, creatable from the editor's asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    [CreateAssetMenu(fileName = "CupGroupDefinitions", menuName = "DorlaVia/League Cup/Cup Group Definitions")]
    public class CupGroupDefinitions : ScriptableObject
    {
        public List<CupGroupDefinition> List;
    }
}
