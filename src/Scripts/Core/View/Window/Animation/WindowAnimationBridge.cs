/*
 * Drives one Animator through a window's open and close transitions and reports when each one ends
 * through two signals. BeginOpenAnimation and BeginCloseAnimation refuse to start while the window
 * is animating or already in the target state. Otherwise they set the animator's skip and open
 * booleans, or finish at once by calling the matching finished method when there is no usable
 * animator. The finished methods clear Animating, set the final state and dispatch the signal, so
 * listeners hear about completion whether or not anything played.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.Core.View.Window.Animation
{
	public class WindowAnimationBridge : MonoBehaviour {
		[Space(10f)]
		public Animator Animator;
		public bool SkipAnimation;
		public WindowAnimationState WindowAnimationState = WindowAnimationState.Open;

		public string AnimatorOpenParam = "isOpen";
		public string AnimatorSkipParameter = "skipAnim";

		public bool IsOpened { get; protected set; }
		public bool Animating { get; protected set; }

		private Signal _onOpenAnimationFinishedSignal = new Signal();
		internal Signal OnOpenAnimationFinishedSignal {
			get { return _onOpenAnimationFinishedSignal; }
		}

		private Signal _onCloseAnimationFinishedSignal = new Signal();
		internal Signal OnCloseAnimationFinishedSignal {
			get { return _onCloseAnimationFinishedSignal; }
		}

		private void Start()
		{
			Animating = false;
		}

		/// <summary>
		/// Jumps straight to the OpenIdle animator state instead of playing the transition;
		/// Animating is left as it is and no signal fires.
		/// </summary>
		public void SetToOpenState()
		{
			if (Animator != null) {
				Animator.SetBool(AnimatorOpenParam, true);
				Animator.Play("OpenIdle");
			}
			this.WindowAnimationState = WindowAnimationState.Open;
		}

		public void SetToClosedState()
		{
			if (Animator != null) {
				Animator.SetBool(AnimatorOpenParam, false);
				Animator.Play("ClosedIdle");
			}
			this.WindowAnimationState = WindowAnimationState.Closed;
		}

		public bool BeginOpenAnimation()
		{
			if (Animating) {
				Debug.LogWarning("In BeginOpenAnimation(): Window is already being animated!");
				return false;
			}

			if (this.WindowAnimationState == WindowAnimationState.Open) {
				Debug.LogWarning("In BeginOpenAnimation(): Window is already open!");
				return false;
			}

			// Animates only when the animator exists, is enabled and declares the open parameter;
			// otherwise Animating stays false and the finish happens synchronously below.
			if (Animator != null && ContainsParameter(Animator.parameters, AnimatorOpenParam) && Animator.enabled) {
				Animating = true;
				this.WindowAnimationState = WindowAnimationState.Opening;
				Animator.SetBool(AnimatorSkipParameter, SkipAnimation);
				Animator.SetBool(AnimatorOpenParam, true);
			}

			if (!Animating) {
				OnWindowOpenAnimationFinished();
			}

			return true;
		}

		public bool BeginCloseAnimation()
		{
			if (Animating) {
				Debug.LogWarning("In BeginCloseAnimation(): Window is already being animated!");
				return false;
			}

			if (this.WindowAnimationState == WindowAnimationState.Closed) {
				Debug.LogWarning("In BeginCloseAnimation(): Window is already closed!");
				return false;
			}

			if (Animator != null && ContainsParameter(Animator.parameters, AnimatorOpenParam) && Animator.enabled) {
				Animating = true;
				this.WindowAnimationState = WindowAnimationState.Closing;
				Animator.SetBool(AnimatorSkipParameter, SkipAnimation);
				Animator.SetBool(AnimatorOpenParam, false);
			}

			if (!Animating) {
				OnWindowCloseAnimationFinished();
			}

			return true;
		}

		/// <summary>
		/// Nothing else in this class clears Animating after an animated start, so this must be
		/// called once the transition ends, or later Begin calls keep returning false.
		/// </summary>
		protected internal void OnWindowOpenAnimationFinished()
		{
			Animating = false;
			this.WindowAnimationState = WindowAnimationState.Open;

			_onOpenAnimationFinishedSignal.Dispatch();
		}

		protected internal void OnWindowCloseAnimationFinished()
		{
			Animating = false;
			this.WindowAnimationState = WindowAnimationState.Closed;

			_onCloseAnimationFinishedSignal.Dispatch();
		}

		/// <summary>
		/// Linear scan by name; a null parameter array counts as not found.
		/// </summary>
		private bool ContainsParameter(AnimatorControllerParameter[] parameters, string parameterName)
		{
			if (parameters == null) {
				return false;
			}
			for (int i = 0; i < parameters.Length; i++) {
				if (parameters[i].name == parameterName) {
					return true;
				}
			}
			return false;
		}
	}
}
