using Assets.Scripts.Core.Dough.Rewarding;
using Assets.Scripts.Data.ConditionalReward;
using UnityEngine;

/// <summary>
/// Holds reward fields for Inspector setup only; Start and Update have empty bodies.
/// </summary>
public class ZennerexTestScript : MonoBehaviour {

    public RandomCurrencyAmount RandomCurrencyAmount;
    public ConditionalRewardLevel3 ConditionalReward;
    
    
	// Use this for initialization
    void Start () {
		
    }
	
	// Update is called once per frame
    void Update () {
		
    }
}
