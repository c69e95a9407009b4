/*
 * Runs a step-by-step movement tutorial on the level's touch controls. InitializeTutorial must be
 * called first: it disables the move, jump and kick buttons, builds Input Manager action names and
 * starts the tutorial 3.5 seconds later. Steps run right, left, jump, kick. Each step enables one
 * more button, places a hint bubble and arrow on it, and waits for that button's click or the
 * matching input in Update; the handler then clears the bubble and advances. OnGoal logs the end
 * and saves that the tutorial was played.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using static Assets.Scripts.Data.GlobalData;
using Assets.Scripts.Localization;
using Assets.Scripts.Utils.Analytics;
using Assets.Scripts.Utils.Firebase;
using Assets.Scripts.Windows;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Screens.LevelScreen
{
	public class TutorialLevelController : MonoBehaviour
	{
		public GameObject HintBubblePrefab;
		public GameObject SelectorButtonPrefab;
		public TutorialLocalization TutorialLocalization;

		private GameObject _activeBubble;
		private GameObject _activeSelector;
		private Localize _activeBubbleLocalize;
		private LevelTouchControls _touchControls;
		private Button _buttonLeft;
		private Button _buttonRight;
		private Button _buttonUp;
		private Button _buttonKick;
		private string _jumpActionName;
		private string _moveActionName;
		private string _kickActionName;

		private List<Button> _buttonsArray = new List<Button>();

		/// <summary>
		/// Appended to the action names, so 1 gives "Jump1", "Horz1" and "Fire1"; it must be set
		/// before InitializeTutorial, which reads it once.
		/// </summary>
		public int _inputChannel = 1;
		/// <summary>
		/// Guards every press handler: before StartTutorial, _currentState still holds its default
		/// PRESS_LEFT (the enum's first value), so without this flag a left input could advance the
		/// tutorial early.
		/// </summary>
		private bool _tutorialStarted;
		private TutorialState _currentState;

		/// <summary>
		/// Declaration order is not play order; the handlers chain the steps as RIGHT, LEFT, UP,
		/// KICK.
		/// </summary>
		private enum TutorialState
		{
			PRESS_LEFT,
			PRESS_RIGHT,
			PRESS_UP,
			PRESS_KICK
		}


		public void InitializeTutorial(LevelTouchControls touchControls)
		{
			_touchControls = touchControls;
			// Only four buttons are collected; the ability button is not disabled by the tutorial.
			_buttonLeft = _touchControls.LeftButton.GetComponent<Button>();
			_buttonRight = _touchControls.RightButton.GetComponent<Button>();
			_buttonUp = _touchControls.JumpButton.GetComponent<Button>();
			_buttonKick = _touchControls.KickButton.GetComponent<Button>();

			_buttonsArray.Add(_buttonLeft);
			_buttonsArray.Add(_buttonRight);
			_buttonsArray.Add(_buttonUp);
			_buttonsArray.Add(_buttonKick);

			DisableAllButtons();
			UpdateActionNames();

			// Invoke looks the method up by name, so renaming StartTutorial stops the delayed
			// start without a compile error.
			Invoke("StartTutorial", 3.5f);
		}

		private void StartTutorial()
		{
			// Only the right button becomes usable at first; each later step enables one more and
			// leaves earlier ones enabled.
			EnableButton(_buttonRight);
			GAWrapper.Instance.LogTutorialStart(GAWrapper.Instance.Tutorial1String);
			FirebaseQueryController.LogTutorialStart();
			ChangeState(TutorialState.PRESS_RIGHT);
			// Set last, so press handlers stay ignored until the first state and bubble are in
			// place.
			_tutorialStarted = true;
		}

		private void SetBubblePosition(Button button)
		{
			//Bubble location
			_activeBubble = Object.Instantiate(HintBubblePrefab);
			_activeBubble.transform.SetParent(button.transform);
			// SetParent keeps the world position by default, which can change local scale, so
			// scale is reset to 1 afterwards.
			_activeBubble.transform.localScale = new Vector3(1, 1, 1);
			_activeBubbleLocalize = _activeBubble.transform.Find("Text").GetComponent<Localize>();

			var bubbleTransform = _activeBubble.GetComponent<RectTransform>();
			var iconTransform = button.transform.Find("Icon").GetComponent<RectTransform>();
			bubbleTransform.anchorMin = iconTransform.anchorMin;
			bubbleTransform.anchorMax = iconTransform.anchorMax;
			bubbleTransform.pivot = iconTransform.pivot;
			// Anchors and pivot are copied from the button's Icon child, then the bubble is raised
			// by 1.2 icon heights: an icon at y 40 with height 100 puts the bubble at y 160.
			bubbleTransform.anchoredPosition = new Vector2(iconTransform.anchoredPosition.x, iconTransform.anchoredPosition.y + iconTransform.sizeDelta.y*1.2f);

			//Small arrow location
			_activeSelector = Object.Instantiate(SelectorButtonPrefab);
			_activeSelector.transform.SetParent(button.transform);
			// First sibling draws before the button's other children, so the arrow sits behind the
			// icon.
			_activeSelector.transform.SetAsFirstSibling();
			_activeSelector.transform.localScale = new Vector3(1, 1, 1);

			var selectorTransform = _activeSelector.GetComponent<RectTransform>();
			selectorTransform.anchorMin = iconTransform.anchorMin;
			selectorTransform.anchorMax = iconTransform.anchorMax;
			selectorTransform.pivot = iconTransform.pivot;
			selectorTransform.anchoredPosition = new Vector2(iconTransform.anchoredPosition.x, iconTransform.anchoredPosition.y);

			_activeBubble.GetComponent<Animator>().SetBool("Created", true);
		}

		private void DestroyBubble()
		{
			if (_activeBubble != null)
			{
				// The bubble is left to its Animator's Destroy trigger and the arrow is only
				// hidden; clearing the references makes the next step create fresh ones.
				_activeBubble.GetComponent<Animator>().SetTrigger("Destroy");
				_activeSelector.SetActive(false);
				_activeSelector = null;
				_activeBubble = null;
				_activeBubbleLocalize = null;
			}
		}

		private void EnableButton(Button button)
		{
			button.interactable = true;
			// Raycast target is switched along with interactable so the Image receives touches
			// again; DisableAllButtons turns both off.
			button.GetComponent<Image>().raycastTarget = true;
		}

		private void DisableAllButtons()
		{
			
			foreach (var button in _buttonsArray)
			{
				button.interactable = false;
				button.GetComponent<Image>().raycastTarget = false;
			}
		}

		private void ChangeState(TutorialState newState)
		{
			// Each of the first three steps logs its number (1 to 3) to both analytics services,
			// shows the hint on its button and subscribes the matching click handler; the kick
			// step only shows its hint.
			switch (newState)
			{
				case TutorialState.PRESS_RIGHT:
					FirebaseQueryController.LogTutorialStep(1);
					GAWrapper.Instance.LogTutorialStep(GAWrapper.Instance.Tutorial1String, 1);
					SetBubblePosition(_buttonRight);
					if (_activeBubbleLocalize != null) _activeBubbleLocalize.Term = TutorialLocalization.GoRight.Term;
					_touchControls.RightButton.OnClickEvent += OnRightPressed;
					break;
				case TutorialState.PRESS_LEFT:
					FirebaseQueryController.LogTutorialStep(2);
					GAWrapper.Instance.LogTutorialStep(GAWrapper.Instance.Tutorial1String, 2);
					SetBubblePosition(_buttonLeft);
					if (_activeBubbleLocalize != null) _activeBubbleLocalize.Term = TutorialLocalization.GoLeft.Term;
					_touchControls.LeftButton.OnClickEvent += OnLeftPressed;
					break;
				case TutorialState.PRESS_UP:
					FirebaseQueryController.LogTutorialStep(3);
					GAWrapper.Instance.LogTutorialStep(GAWrapper.Instance.Tutorial1String, 3);
					SetBubblePosition(_buttonUp);
					if (_activeBubbleLocalize != null) _activeBubbleLocalize.Term = TutorialLocalization.Jump.Term;
					_touchControls.JumpButton.OnClickEvent += OnUpPressed;
					break;
				case TutorialState.PRESS_KICK:
					SetBubblePosition(_buttonKick);
					if (_activeBubbleLocalize != null) _activeBubbleLocalize.Term = TutorialLocalization.Kick.Term;
					break;
			}
			_currentState = newState;
		}

		private void Update()
		{
			// Action names are null until InitializeTutorial runs, so Update does nothing before
			// then.
			if (_jumpActionName == null) return;
			// GetButton is true on every frame the jump is held, so this can fire repeatedly; the
			// state check in OnUpPressed lets only the first call advance.
			if (Input.GetButton(_jumpActionName)) OnUpPressed();
			if (Input.GetButtonDown(_kickActionName)) OnKickPressed();
			// Only the sign of the raw axis is used: negative means left, positive means right,
			// zero does nothing.
			float horizontal = Input.GetAxisRaw(_moveActionName);
			if (horizontal < 0) OnLeftPressed();
			else if (horizontal > 0) OnRightPressed();
		}

		private void OnLeftPressed()
		{
			if (!_tutorialStarted) return;
			if(_currentState != TutorialState.PRESS_LEFT) return;
			DestroyBubble();
			// Unsubscribed so later clicks of this button no longer reach the handler once its
			// step is done.
			_touchControls.LeftButton.OnClickEvent -= OnLeftPressed;
			EnableButton(_buttonUp);
			ChangeState(TutorialState.PRESS_UP);

		}

		private void OnRightPressed()
		{
			if (!_tutorialStarted) return;
			if(_currentState != TutorialState.PRESS_RIGHT) return;
			DestroyBubble();
			_touchControls.RightButton.OnClickEvent -= OnRightPressed;
			EnableButton(_buttonLeft);
			ChangeState(TutorialState.PRESS_LEFT);
		}

		private void OnUpPressed()
		{
			if (!_tutorialStarted) return;
			if(_currentState != TutorialState.PRESS_UP) return;
			DestroyBubble();
			_touchControls.JumpButton.OnClickEvent -= OnUpPressed;
			EnableButton(_buttonKick);
			ChangeState(TutorialState.PRESS_KICK);
		}

		private void OnKickPressed()
		{
		}

		/// <summary>
		/// Ends the tutorial whichever step is current and saves the played flag right away.
		/// </summary>
		public void OnGoal()
		{
			FirebaseQueryController.LogTutorialEnd();
			GAWrapper.Instance.LogTutorialEnd(GAWrapper.Instance.Tutorial1String);
			if(_activeBubble != null) DestroyBubble();
			CampaignGlobalData.Tutorial1Played = true;
			CampaignGlobalDS.Save();
		}

		private void UpdateActionNames()
		{
			_jumpActionName = "Jump" + _inputChannel;
			_moveActionName = "Horz" + _inputChannel;
			_kickActionName = "Fire" + _inputChannel;
		}
	}
}
