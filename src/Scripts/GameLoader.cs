/*
 * Boots the game by loading scenes additively one after another and reporting progress to an
 * optional loader scene. When all scenes are loaded, it switches to the first screen and unloads
 * the loader scene and, by default, its own scene. LoadScenes runs as a coroutine. Each LoadAsync
 * or UnloadAsync it waits on polls the shared _operation field, which StartLoadOperation and
 * StartUnloadOperation overwrite with the newest operation. Progress changes go to a LoaderDisplay
 * found on a root object of the loader scene.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Graphic;
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable 618

namespace Assets.Scripts
{
	public class GameLoader : MonoBehaviour 
	{
		[Header("Loading Settings")]
		public string FirstScreen;

		public bool ApplicationRunInBackground;

		public bool UnloadSelf = true;

		public ThreadPriority LoadThreadPriority;
		public ThreadPriority UnloadThreadPriority;

		[Header("Scenes")]
		public string LoaderScreenName;

		public List<SceneSetup> SceneLoadList;

		private AsyncOperation _operation;
		private LoaderDisplay _loaderDisplay;

		private void Start()
		{
			// Keeps the app running and the screen awake during loading; runInBackground is set
			// back to ApplicationRunInBackground once all scenes are in.
			Application.runInBackground = true;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			StartCoroutine(LoadScenes());
		}

		private IEnumerator LoadScenes()
		{
			if (!string.IsNullOrEmpty(LoaderScreenName))
			{
				yield return StartCoroutine(LoadAsync(LoaderScreenName));

				Scene loaderScene = SceneManager.GetSceneByName(LoaderScreenName);
				// The loader scene must finish loading before it can be made active or searched.
				// The first root object carrying a LoaderDisplay is used, and if none has one,
				// progress is not shown.
				SceneManager.SetActiveScene(loaderScene);

				var rootObjects = loaderScene.GetRootGameObjects();

				for (var i = 0; i < rootObjects.Length; i++)
				{
					_loaderDisplay = rootObjects[i].GetComponent<LoaderDisplay>();

					if (_loaderDisplay != null)
					{
						break;
					}
				}
			}

			if (SceneLoadList != null)
			{
				for (var j = 0; j < SceneLoadList.Count; j++)
				{
					var sceneSetup = SceneLoadList[j];

					// Entries with no name or marked Disabled are skipped without loading.
					if (string.IsNullOrEmpty(sceneSetup.SceneName) || sceneSetup.Disabled)
					{
						continue;
					}

					yield return StartCoroutine(LoadAsync(sceneSetup.SceneName));

					if (sceneSetup.SetActiveOnLoad)
					{
						SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneSetup.SceneName));
					}

					if (sceneSetup.UnloadAfterActivation)
					{
						// Waiting makes the next entry start only after this unload finishes;
						// otherwise the unload runs alongside the following loads.
						if (sceneSetup.WaitForUnloadToComplete)
						{
							yield return StartCoroutine(UnloadAsync(sceneSetup.SceneName));
						}
						else
						{
							StartCoroutine(UnloadAsync(sceneSetup.SceneName));
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(FirstScreen))
			{
				Singleton<Assets.Scripts.Core.Game>.Instance.ScreenManager.ChangeScreen(FirstScreen);
			}

			Application.runInBackground = ApplicationRunInBackground;

			// These final unloads are started but not awaited, since the coroutine ends here.
			if (!string.IsNullOrEmpty(LoaderScreenName))
			{
				SceneManager.UnloadSceneAsync(LoaderScreenName);
			}

			if (UnloadSelf)
			{
				SceneManager.UnloadSceneAsync(gameObject.scene);
			}
		}

		private IEnumerator LoadAsync(string sceneName, System.Action callback = null)
		{
			// Yields one frame before starting, so loading begins on the frame after the call.
			yield return null;

			StartLoadOperationAdditive(sceneName);

			float lastProgress = 0;
			while (!_operation.isDone)
			{
				yield return null;
				// Only changed progress values are reported; since lastProgress starts at 0, an
				// initial 0 is never sent.
				if (!Mathf.Approximately(_operation.progress, lastProgress))
				{
					OnProgressChange(_operation.progress, _operation.isDone);
					lastProgress = _operation.progress;
				}
			}

			if (callback != null)
			{
				callback();
			}
		}

		private IEnumerator UnloadAsync(string sceneName, System.Action callback = null)
		{
			yield return null;

			StartUnloadOperation(sceneName);

			float lastProgress = 0;
			while (!_operation.isDone)
			{
				yield return null;
				if (!Mathf.Approximately(_operation.progress, lastProgress))
				{
					OnProgressChange(_operation.progress, _operation.isDone);
					lastProgress = _operation.progress;
				}
			}

			if (callback != null)
			{
				callback();
			}
		}

		private void StartLoadOperationAdditive(string sceneName)
		{
			StartLoadOperation(sceneName, LoadSceneMode.Additive);
		}

		private void StartLoadOperationSingle(string sceneName)
		{
			StartLoadOperation(sceneName, LoadSceneMode.Single);
		}

		private void StartLoadOperation(string sceneName, LoadSceneMode loadSceneMode)
		{
			// The priority is set before each operation starts, so loads use LoadThreadPriority
			// and unloads use UnloadThreadPriority.
			Application.backgroundLoadingPriority = LoadThreadPriority;
			_operation = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
		}

		private void StartUnloadOperation(string sceneName)
		{
			Application.backgroundLoadingPriority = UnloadThreadPriority;
			_operation = SceneManager.UnloadSceneAsync(sceneName);
		}

		private void OnProgressChange(float progress, bool isDone)
		{
			if (_loaderDisplay != null)
			{
				_loaderDisplay.SetPercentage(progress);
			}
		}
	}

#pragma warning restore 618

	/// <summary>
	/// Per-scene options edited in the inspector. SetActiveOnLoad defaults to true, so each loaded
	/// scene becomes the active scene in turn unless that flag is cleared.
	/// </summary>
	[System.Serializable]
	public class SceneSetup
	{
		public string SceneName;
		public bool UnloadAfterActivation;
		public bool WaitForUnloadToComplete;
		public bool Disabled;
		public bool SetActiveOnLoad = true;
	}
}
