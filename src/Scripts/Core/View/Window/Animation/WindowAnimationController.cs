/*
 * Coordinates a set of WindowAnimationBridge components so a window opens or closes as one unit,
 * finishing only after every bridge has reported back. Awake subscribes to each bridge's finished
 * signals, and OnDestroy removes those listeners. A Begin call sets a shared counter to the number
 * of bridges plus one, starts each bridge, then makes one finish call of its own. Each bridge
 * finish also decrements the counter, and whichever call brings it to zero sets the final state,
 * runs the one-shot callback and dispatches this controller's signal.
 */
using System;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Core.View.Window.Animation
{
	public class WindowAnimationController : MonoBehaviour
	{
		public WindowAnimationState WindowAnimationState { get; private set; }
		public bool IsOpened { get { return WindowAnimationState == WindowAnimationState.Open; } }
		public bool Animating { get; protected set; }

		public Action CloseFinishedCallback;
		public Action OpenFinishedCallback;
		public WindowAnimationBridge[] AnimationBridges;

		private int _animationsFinishedCounter = 0;

		private Signal _onOpenAnimationFinishedSignal = new Signal();
		internal Signal OnOpenAnimationFinishedSignal {
			get { return _onOpenAnimationFinishedSignal; }
		}

		private Signal _onCloseAnimationFinishedSignal = new Signal();
		internal Signal OnCloseAnimationFinishedSignal {
			get { return _onCloseAnimationFinishedSignal; }
		}

		/// <summary>
		/// After Start has run the window counts as open, so the first Begin call that succeeds is
		/// a close.
		/// </summary>
		private void Start()
		{
			Animating = false;
			WindowAnimationState = WindowAnimationState.Open;
		}

		private void Awake()
		{
			if (AnimationBridges != null) {
				for (int i = 0; i < AnimationBridges.Length; i++) {
					var bridge = AnimationBridges[i];

					bridge.OnOpenAnimationFinishedSignal.AddListener(OnWindowOpenAnimationFinished);
					bridge.OnCloseAnimationFinishedSignal.AddListener(OnWindowCloseAnimationFinished);
				}
			}
		}

		private void OnDestroy()
		{
			if (AnimationBridges != null) {
				for (int i = 0; i < AnimationBridges.Length; i++) {
					var bridge = AnimationBridges[i];

					bridge.OnOpenAnimationFinishedSignal.RemoveListener(OnWindowOpenAnimationFinished);
					bridge.OnCloseAnimationFinishedSignal.RemoveListener(OnWindowCloseAnimationFinished);
				}
			}
		}

		/// <summary>
		/// Snaps every bridge and this controller to the open state without signals or callbacks;
		/// Animating and the finish counter are left untouched.
		/// </summary>
		public void SetToOpenState()
		{
			for (int i = 0; i < AnimationBridges.Length; i++) {
				var bridge = AnimationBridges[i];
				bridge.SetToOpenState();
			}

			WindowAnimationState = WindowAnimationState.Open;
		}

		public void SetToClosedState()
		{
			for (int i = 0; i < AnimationBridges.Length; i++) {
				var bridge = AnimationBridges[i];
				bridge.SetToClosedState();
			}

			WindowAnimationState = WindowAnimationState.Closed;
		}

		public bool BeginOpenAnimation(Action openFinishedCallback)
		{
			if (Animating) {
				Debug.LogWarning("In BeginOpenAnimation(): Window is already being animated!");
				return false;
			}
			
			if (WindowAnimationState == WindowAnimationState.Open) {
				Debug.LogWarning("In BeginOpenAnimation(): Window is already open!");
				return false;
			}

			bool wasAnimated = false;

			_animationsFinishedCounter = 1; // Start with one to force the not animated path below if there are no animation bridges
			OpenFinishedCallback = openFinishedCallback;

			if (AnimationBridges != null) {
				for (int i = 0; i < AnimationBridges.Length; i++) {
					var bridge = AnimationBridges[i];
					// Incrementing before starting the bridge keeps the counter above zero even
					// when that bridge finishes synchronously. Example with two bridges where the
					// first has no usable animator: the counter goes 1, then 2, back to 1 on its
					// immediate finish, 2 for the second bridge, then 1 after the final call
					// below, and the second bridge's later finish reaches zero and completes the
					// open.
					_animationsFinishedCounter++;
					wasAnimated = true;
					bridge.BeginOpenAnimation();
				}
			}

			// If every bridge already finished during the loop, this state holds only until the
			// final call below replaces it with Open.
			if (wasAnimated) {
				WindowAnimationState = WindowAnimationState.Opening;
				Animating = true;
			} 

			// Take away the initial count of one; finishes now if no bridge is still animating.
			OnWindowOpenAnimationFinished();

			return true;
		}

		/// <summary>
		/// Mirrors BeginOpenAnimation for closing. It shares the counter with opening, and the
		/// Animating check above keeps the two from overlapping once either has started animating.
		/// </summary>
		public bool BeginCloseAnimation(Action closeFinishedCallback)
		{
			if (Animating) {
				Debug.LogWarning("In BeginCloseAnimation(): Window is already being animated!");
				return false;
			}
			
			if (WindowAnimationState == WindowAnimationState.Closed) {
				Debug.LogWarning("In BeginCloseAnimation(): Window is already closed!");
				return false;
			}

			bool wasAnimated = false;

			_animationsFinishedCounter = 1; // Start with one to force the not animated path below if there are no animation bridges
			CloseFinishedCallback = closeFinishedCallback;

			if (AnimationBridges != null) {
				for (int i = 0; i < AnimationBridges.Length; i++) {
					var bridge = AnimationBridges[i];
					_animationsFinishedCounter++;
					wasAnimated = true;
					bridge.BeginCloseAnimation();
				}
			}

			if (wasAnimated) {
				WindowAnimationState = WindowAnimationState.Closing;
				Animating = true;
			}

			// Take away the initial count of one; finishes now if no bridge is still animating.
			OnWindowCloseAnimationFinished();

			return true;
		}

		/// <summary>
		/// Each call consumes one count, and only the call that reaches zero completes. The
		/// callback is invoked before it is cleared and before the signal, so it runs once per
		/// Begin call and ahead of the signal's listeners.
		/// </summary>
		protected internal void OnWindowOpenAnimationFinished()
		{
			_animationsFinishedCounter--;

			if (_animationsFinishedCounter > 0) {
				return;
			}
			WindowAnimationState = WindowAnimationState.Open;
			Animating = false;

			if (OpenFinishedCallback != null) {
				OpenFinishedCallback();
				OpenFinishedCallback = null;
			}

			_onOpenAnimationFinishedSignal.Dispatch();
		}

		protected internal void OnWindowCloseAnimationFinished()
		{
			_animationsFinishedCounter--;

			if (_animationsFinishedCounter > 0) {
				return;
			}

			WindowAnimationState = WindowAnimationState.Closed;
			Animating = false;

			if (CloseFinishedCallback != null) {
				CloseFinishedCallback();
				CloseFinishedCallback = null;
			}

			_onCloseAnimationFinishedSignal.Dispatch();
		}
	}
}
