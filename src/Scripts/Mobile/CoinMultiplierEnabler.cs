/*
 * On every enable, shows or hides each coin-multiplier purchase option by comparing its MultiplyBy
 * with the saved coin multiplier. Only the next tier up is shown, plus the last list entry once it
 * is owned, so list order matters.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Mobile
{
	public class CoinMultiplierEnabler : MonoBehaviour
	{
	    public List<CoinMultiplierPurchaser> CoinMultipliers;

	    private void OnEnable()
	    {
	        for (int i = 0; i < CoinMultipliers.Count; i++)
	        {
	            CoinMultiplierPurchaser cmPurchaser = CoinMultipliers[i];
	            // Example with saved multiplier 2 and entries MultiplyBy 2, 3, 4: entry 2 is owned
	            // but not last, so it is hidden. Entry 3 equals 2 + 1, so it is shown. Entry 4 is
	            // out of reach, so it is hidden.
	            if (GlobalData.ApplicationData.CoinsMultiplier < cmPurchaser.MultiplyBy - 1)
	            {
	                cmPurchaser.gameObject.SetActive(false);
	            }
	            else if (GlobalData.ApplicationData.CoinsMultiplier == cmPurchaser.MultiplyBy - 1)
	            {
	                cmPurchaser.gameObject.SetActive(true);
	            }
	            else if (GlobalData.ApplicationData.CoinsMultiplier == cmPurchaser.MultiplyBy && i == CoinMultipliers.Count - 1)
	            {
	                cmPurchaser.gameObject.SetActive(true);
	            }
	            else
	            {
	                cmPurchaser.gameObject.SetActive(false);
	            }
	        }
	    }
	}
}
