/*
 * Turns a button click into a request to show an interstitial ad tagged "tester" if one is ready.
 * The listener is added on enable and removed on disable, so re-enabling adds no duplicate.
 */
using Assets.Scripts.Core;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mobile
{
    [RequireComponent(typeof(Button))]
    public class InterstitialTester : MonoBehaviour
    {
        private Button _button;
        private void Awake()
        {
            _button = GetComponent<Button>();            
        }

        private void OnEnable()
        {
            _button.onClick.AddListener(OnClick);
        }
        
        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnClick);
        }

        private void OnClick()
        {
            Singleton<AAdsManager>.Instance.ShowInterstitialIfReady("tester");
        }
    }
}
