/*
 * A component whose Start and Update methods run no code.
 */
using UnityEngine;

namespace Assets.Scripts.Mobile
{
    public class PurchaseResult : MonoBehaviour
    {
        void Start () {
		
        }
	
        void Update () {
		
        }
    }
}
