/*
 * Keeps a rewarded-video button in step with whether the ads manager has a video ready: it can
 * hide an object, disable the button, swap a localized label with its colour, or both disable and
 * swap. Awake picks the button, OnEnable subscribes Refresh to the availability signal and adds
 * the click handler, then runs Refresh once. Every change after that comes through Refresh, which
 * branches on WhenUnavailable.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Utils.I2Utils;
using I2.Loc;
using DorlaVia.Adverts;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Scripts.Mobile
{
    public class VideoButtonEnabler : MonoBehaviour
    {
        /// <summary>
        /// How the control reacts to readiness. Each value selects one case in Refresh.
        /// </summary>
        public enum Behaviour
        {
            Hide,
            Uninteractible,
            UninteractibleAndChangeText,
            ChangeText
        }

        /// <summary>
        /// Set in the inspector. A value outside the enum makes Refresh throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Behaviour WhenUnavailable;

        /// <summary>
        /// When assigned, Awake uses this button instead of a Button on this GameObject.
        /// </summary>
        [Space(10)] 
        public Button DifferentRootButton;

        /// <summary>
        /// Read only by the Hide case. When assigned, this object is shown or hidden instead of
        /// this component's own GameObject.
        /// </summary>
        [Space(10)] 
        public GameObject DifferentRootObject;

        /// <summary>
        /// Label whose Term the text-changing cases swap. When null, those cases leave the text
        /// untouched.
        /// </summary>
        [Space(10)] 
        public Localize Localize;

        /// <summary>
        /// Term and colour used when a video is ready. The colour goes to the Text on the Localize
        /// object.
        /// </summary>
        public I2ColoredTermSelector AvailableTerm;
        public I2ColoredTermSelector UnavailableTerm;

        private Button _button;

        /// <summary>
        /// Awake runs before OnEnable, so _button is set before OnEnable adds the click listener to
        /// it.
        /// </summary>
        private void Awake()
        {
            if (DifferentRootButton != null)
            {
                _button = DifferentRootButton;
            }
            else
            {
                _button = GetComponent<Button>();
            }
        }

        private void OnEnable()
        {
            Singleton<AAdsManager>.Instance.OnRewardedVideoAvailabilityChangeSignal.AddListener(Refresh);
            _button.onClick.AddListener(OnBtnClicked);
            // Refreshing right away makes the control match the current readiness without waiting
            // for the next change signal.
            Refresh(Singleton<AAdsManager>.Instance.IsRewardedVideoReady);
        }


        private void OnDisable()
        {
            // The listener is removed only while the MobileManager singleton exists.
            if (Singleton<MobileManager>.Instance != null)
            {
                Singleton<AAdsManager>.Instance.OnRewardedVideoAvailabilityChangeSignal.RemoveListener(Refresh);
            }
        }

        /// <summary>
        /// The argument is not read. Every branch queries IsRewardedVideoReady again.
        /// </summary>
        void Refresh(bool available)
        {
            switch (WhenUnavailable)
            {
                case Behaviour.Hide:
                    if (DifferentRootObject != null)
                    {
                        // Example: readiness false deactivates DifferentRootObject, and this
                        // component keeps running.
                        DifferentRootObject.SetActive(Singleton<AAdsManager>.Instance.IsRewardedVideoReady);
                    }
                    else
                    {
                        gameObject.SetActive(Singleton<AAdsManager>.Instance.IsRewardedVideoReady);
                    }

                    break;

                case Behaviour.Uninteractible:
                    _button.interactable = Singleton<AAdsManager>.Instance.IsRewardedVideoReady;
                    break;

                // Changes only the label. Interactivity is left as it is.
                case Behaviour.ChangeText:
                    if (Localize != null)
                    {
                        if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
                        {
                            Localize.Term = AvailableTerm.Term;
                            AvailableTerm.UpdateColor(Localize.GetComponent<Text>());
                        }
                        else
                        {
                            Localize.Term = UnavailableTerm.Term;
                            UnavailableTerm.UpdateColor(Localize.GetComponent<Text>());
                        }
                    }

                    break;

                // Combines Uninteractible and ChangeText, using the same term selection.
                case Behaviour.UninteractibleAndChangeText:
                    _button.interactable = Singleton<AAdsManager>.Instance.IsRewardedVideoReady;

                    if (Localize != null)
                    {
                        if (Singleton<AAdsManager>.Instance.IsRewardedVideoReady)
                        {
                            Localize.Term = AvailableTerm.Term;
                            AvailableTerm.UpdateColor(Localize.GetComponent<Text>());
                        }
                        else
                        {
                            Localize.Term = UnavailableTerm.Term;
                            UnavailableTerm.UpdateColor(Localize.GetComponent<Text>());
                        }
                    }

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Readiness is checked again at click time, so the button is disabled if no video is ready
        /// at that moment.
        /// </summary>
        private void OnBtnClicked()
        {
            _button.interactable = Singleton<AAdsManager>.Instance.IsRewardedVideoReady;
        }
    }
}
