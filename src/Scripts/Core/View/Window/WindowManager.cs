/*
 * Loads window prefabs from Resources, parents them under a MainUI canvas, and tracks each window
 * from opening to closing. Start prepares the bottom, main and top canvases, links the main
 * layer's view events under a root ViewEventBehaviour, and fills a pool with one instance per link
 * marked Preload. OpenWindow either reuses the pooled instance or makes a new one, depending on
 * the link's preload setting. It places the window in MainUI sibling order, records it in
 * OpenedWindows and hands it to its controller, whose completion callback marks it Opened. Closing
 * runs the controller's closing handler, whose callback CleanupClosedWindow either returns the
 * window to the pool or destroys it, then updates focus. Every state change is broadcast on one
 * signal as Opening, Open, Closing, Closed or AllClosed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.View.Window
{
	public class WindowManager : Singleton<WindowManager>, IWindowManager, IInspectable
	{
		/// <summary>
		/// Optional in the inspector. When left null, InitTopUI finds an active scene object named
		/// TopUI or creates one.
		/// </summary>
		[Header("TopUI")]
		public RectTransform TopUI;
		/// <summary>
		/// When true, the TopUI object is passed to DontDestroyOnLoad, so it survives scene loads.
		/// </summary>
		public bool DontDestroyTopUI;
		[SerializeField, DisableInInspector]
		private Canvas _topCanvas;
		private CanvasScaler _topCanvasScaler;

		/// <summary>
		/// Every window is parented here, so sibling order under MainUI decides which window is on
		/// top.
		/// </summary>
		[Header("MainUI")]
		public RectTransform MainUI;
		public bool DontDestroyMainUI;
		[SerializeField, DisableInInspector]
		private Canvas _mainCanvas;
		private CanvasScaler _mainCanvasScaler;

		[Header("BottomUI")]
		public RectTransform BottomUI;
		public bool DontDestroyBottomUI;
		[SerializeField, DisableInInspector]
		private Canvas _bottomCanvas;
		private CanvasScaler _bottomCanvasScaler;

		[Header("ViewEvents")]
		[SerializeField, DisableInInspector]
		private ViewEventBehaviour _mainLayerViewEvents;
		[SerializeField, DisableInInspector]
		private ViewEventBehaviour _rootLayerViewEvents;

		/// <summary>
		/// Changed only by UpdateFocus, which replaces it only when it is already non-null.
		/// </summary>
		public WindowDetail FocusWindowDetail;

		/// <summary>
		/// Holds windows in the order they were opened. A window is added before its open animation
		/// and removed only in CleanupClosedWindow, so the list also holds windows that are still
		/// Opening or Closing.
		/// </summary>
		[Space(10), DisableInInspector]
		[SerializeField]
		public List<WindowDetail> OpenedWindows = new List<WindowDetail>(4);

		[Header("Window Linking")]
		public string PathToPrefabsPrefix = "Windows/";
		[HideInInspector]
		public List<WindowPrefabLink> WindowPrefabLinks = new List<WindowPrefabLink>();

		/// <summary>
		/// Holds one pooled instance per WindowID. Dictionary.Add throws on a duplicate key, so two
		/// Preload links with the same Type make Start throw on the second one.
		/// </summary>
		private readonly Dictionary<WindowID, WindowDetail> _preloadedWindows = new Dictionary<WindowID, WindowDetail>();
		private strange.extensions.signal.impl.Signal<WindowEventType, WindowDetail> _windowEventSignal = new strange.extensions.signal.impl.Signal<WindowEventType, WindowDetail>();

		/// <summary>
		/// Being protected, the constructor cannot be called with new from outside the class
		/// hierarchy.
		/// </summary>
		protected WindowManager() { }


		public ViewEventBehaviour RootViewEventBehaviour {
			get { return _rootLayerViewEvents; }
		}

		public strange.extensions.signal.impl.Signal<WindowEventType, WindowDetail> OnWindowEventSignal {
			get { return _windowEventSignal; }
		}

		private void Start()
		{
			InitBottomUI();
			InitMainUI();
			InitTopUI();

			_rootLayerViewEvents = this.GetOrAddComponent<ViewEventBehaviour>();
			_rootLayerViewEvents.AddChildView(_mainLayerViewEvents);

			// Preload windows if needed
			for (int i = 0; i < WindowPrefabLinks.Count; i++)
			{
				WindowPrefabLink link = WindowPrefabLinks[i];
				// Only Preload links are created at startup. LoadAndStore links join the pool the
				// first time they are opened.
				if (link.Preload == WindowPreloadSetting.Preload)
				{
					PreloadWindow(link);
				}
			}
		}

		public void SetWorldCamera(Camera camera)

		{
		}

		/// <summary>
		/// Instantiates the prefab at PathToPrefabsPrefix + PathToPrefab. It links a controller to
		/// a new WindowDetail, centres the instance in MainUI, initialises it, and returns it
		/// inactive.
		/// </summary>
		private WindowDetail LoadWindow(WindowPrefabLink windowPrefabLink)
		{
			GameObject windowPrefab = Instantiate((GameObject) Resources.Load(PathToPrefabsPrefix + windowPrefabLink.PathToPrefab));
			RectTransform rectTransform = windowPrefab.GetComponent<RectTransform>();

			ABaseWindowController controller = rectTransform.GetOrAddComponent<ABaseWindowController, DefaultWindowController>();

			var windowDetail = new WindowDetail(windowPrefabLink.Type, windowPrefab)
			{
				WindowRectTransform = rectTransform
			};

			// Ties the controller to its detail through UniqueID, the key that
			// GetOpenedWindow(int) searches on.
			controller._windowDetailID = windowDetail.UniqueID;

			//prepare transform
			rectTransform.SetParent(MainUI, true);
			// SetParent keeps world position and scale, so scale, sizeDelta and position are reset
			// afterwards. A zero sizeDelta makes the window's size match its anchor rectangle.
			rectTransform.localScale = new Vector3(1, 1, 1);
			rectTransform.sizeDelta = new Vector2(0, 0);
			rectTransform.localPosition = new Vector3(0, 0, 0);

			controller.InitializeWindow();

			//hidden
			windowDetail.RootGameObject.SetActive(false);

			return windowDetail;
		}

		/// <summary>
		/// The first link whose Type matches wins. Returns null when no link matches.
		/// </summary>
		private WindowDetail LoadWindow(WindowID windowID)
		{
			for (int i = 0; i < WindowPrefabLinks.Count; i++)
			{
				if (WindowPrefabLinks[i].Type == windowID)
					return LoadWindow(WindowPrefabLinks[i]);
			}
			return null;
		}

		/// <summary>
		/// Loads an instance, marks it Pooled and stores it under the link's Type, so OpenWindow
		/// can reuse it.
		/// </summary>
		private WindowDetail PreloadWindow(WindowPrefabLink windowPrefabLink)
		{
			WindowDetail windowDetail = LoadWindow(windowPrefabLink);
			if (windowDetail != null)
			{
				windowDetail.State = WindowDetail.WindowState.Pooled;
				windowDetail.RootGameObject.SetActive(false);
				_preloadedWindows.Add(windowPrefabLink.Type, windowDetail);
			}
			return windowDetail;
		}

		/// <summary>
		/// Linear search; the first link with a matching Type wins, and null means the ID is not
		/// configured.
		/// </summary>
		private WindowPrefabLink GetPrefabLink(WindowID windowID)
		{
			for (int i = 0; i < WindowPrefabLinks.Count; i++)
			{
				if (WindowPrefabLinks[i].Type == windowID)
					return WindowPrefabLinks[i];
			}
			return null;
		}


		#region Interface

		/// <summary>
		/// Uses the nearest ABaseWindowController on the object or any of its ancestors. Returns
		/// null when there is none.
		/// </summary>
		public static WindowDetail GetParentWindowDetail(GameObject gameObject)
		{
			ABaseWindowController windowController = gameObject.GetComponentInParent<ABaseWindowController>();

			if (windowController != null)
				return windowController.GetOpenedWindowDetail();

			return null;
		}

		/// <summary>
		/// Returns null when the ID has no link or loading fails, and throws for an unknown preload
		/// setting. The returned detail is still in the Opening state, because OnWindowOpened runs
		/// only when the controller's opening handler calls back.
		/// </summary>
		public WindowDetail OpenWindow(WindowID windowId, [CanBeNull] WindowDetail parent = null, [CanBeNull] System.Object context = null, Action<WindowDetail, object> onClosedCallback = null, Action<WindowDetail> onOpenedCallback = null)
		{
			WindowDetail windowDetail;

			WindowPrefabLink windowPrefabLink = GetPrefabLink(windowId);
			if (windowPrefabLink == null)
			{
				Debug.LogWarningFormat("WindowManager: Window with ID \"{0}\" was not found! Add window prefab in WindowManager instance.", windowId);
				return null;
			}

			switch (windowPrefabLink.Preload)
			{
				case WindowPreloadSetting.Preload:
					if (!_preloadedWindows.TryGetValue(windowPrefabLink.Type, out windowDetail))
					{
						Debug.LogWarningFormat("WindowManager: Window that was supposed to be preloaded is missing. Loading new one");
						windowDetail = PreloadWindow(windowPrefabLink);
						if (windowDetail == null)
						{
							Debug.LogWarningFormat("WindowManager: Unable to load window with ID \"{0}\"!", windowId);
							return null;
						}
					}
					// If the pooled instance is not Pooled, it is already in use. Opening a
					// Preload window twice therefore gives a second, unpooled instance, which
					// CleanupClosedWindow destroys instead of pooling.
					if (windowDetail.State != WindowDetail.WindowState.Pooled)
					{
						windowDetail = LoadWindow(windowId);  // preloaded window is already open, load new one instead
						if (windowDetail == null)
						{
							Debug.LogWarningFormat("WindowManager: Unable to load window with ID \"{0}\"!", windowId);
							return null;
						}
					}
					break;
				// Behaves like Preload, except that the pooled instance is created on the first
				// open instead of in Start.
				case WindowPreloadSetting.LoadAndStore:
					if (!_preloadedWindows.TryGetValue(windowPrefabLink.Type, out windowDetail))
					{
						Debug.LogWarningFormat("WindowManager: Window has not yet been preloaded. Loading new one");
						windowDetail = PreloadWindow(windowPrefabLink);
						if (windowDetail == null)
						{
							Debug.LogWarningFormat("WindowManager: Unable to load window with ID \"{0}\"!", windowId);
							return null;
						}
					}
					if (windowDetail.State != WindowDetail.WindowState.Pooled)
					{
						windowDetail = LoadWindow(windowId);  // preloaded window is already open, load new one instead
						if (windowDetail == null)
						{
							Debug.LogWarningFormat("WindowManager: Unable to load window with ID \"{0}\"!", windowId);
							return null;
						}
					}
					break;
				case WindowPreloadSetting.LoadAndDestroy:
					// Always a fresh instance. It is never put in _preloadedWindows, so closing it
					// destroys it.
					windowDetail = LoadWindow(windowId);
					if (windowDetail == null)
					{
						Debug.LogWarningFormat("WindowManager: Unable to load window with ID \"{0}\"!", windowId);
						return null;
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			ABaseWindowController windowController = windowDetail.WindowController;
			windowController.WindowWillOpen();

			if (!windowDetail.RootGameObject.activeSelf)
				windowDetail.RootGameObject.SetActive(true);

			// Overwritten on every open, so a reused pooled instance does not keep the callbacks
			// of an earlier caller.
			windowDetail.OnOpened = onOpenedCallback;
			windowDetail.OnClosed = onClosedCallback;

			// Must come before UpdateFocus, because focus is read from the last child of MainUI.
			AddWindowToParent(windowDetail, parent);
			OpenedWindows.Add(windowDetail);

			windowDetail.State = WindowDetail.WindowState.Opening;
			_windowEventSignal.Dispatch(WindowEventType.Opening, windowDetail);

			UpdateFocus();

			windowController.PrepareToOpenWindow(context);
			windowController.WindowOpeningHandler(() => OnWindowOpened(windowDetail));

			return windowDetail;
		}

		/// <summary>
		/// A root window goes on top of everything; a child window is placed in MainUI directly
		/// above its parent and the parent's other descendant windows.
		/// </summary>
		private void AddWindowToParent(WindowDetail windowDetail, [CanBeNull] WindowDetail parent)
		{
			windowDetail.WindowRectTransform.SetParent(MainUI, true);

			if (parent == null)
			{
				_mainLayerViewEvents.AddChildView(windowDetail.WindowController);
				windowDetail.WindowRectTransform.SetAsLastSibling();
			}
			else
			{
				ABaseWindowController viewController = parent.WindowController;
				ABaseWindowController last;
				// Follows the chain of last child views down to the deepest one. Example: parent P
				// has children A and B, and B has child C. The walk goes P, B, C, and the new
				// window lands at C's sibling index + 1.
				while ((last = GetLastSiblingController(viewController)) != null)
				{
					viewController = last;
				}

				// Registered only after the walk. Registering first would make the walk find the
				// new window itself as the last child.
				parent.WindowController.AddChildView(windowDetail.WindowController);

				windowDetail.WindowRectTransform.SetSiblingIndex(viewController.transform.GetSiblingIndex() + 1);
			}
		}

		/// <summary>
		/// Treats the last child of MainUI as the top window, but only when it is active and has a
		/// controller. Focus moves only when a focused window already exists and differs from the
		/// top one.
		/// </summary>
		private void UpdateFocus()
		{
			if (MainUI.childCount > 0)
			{
				Transform lastChild = MainUI.GetChild(MainUI.childCount - 1);
				if (lastChild.gameObject.activeSelf)
				{
					ABaseWindowController newFocusWindowController = lastChild.GetComponent<ABaseWindowController>();

					if (newFocusWindowController != null)
					{
						var topWindowDetail = newFocusWindowController.GetOpenedWindowDetail();
						if (FocusWindowDetail != null && topWindowDetail != FocusWindowDetail)
						{
							FocusWindowDetail.HasFocus = false;
							FocusWindowDetail = topWindowDetail;
							topWindowDetail.HasFocus = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Scans MainUI children from last to first and skips inactive children, children without a
		/// controller or detail, and ignored IDs. A null array ignores nothing, and null means no
		/// window qualified.
		/// </summary>
		[CanBeNull]
		public WindowDetail GetTopWindow(WindowID[] windowsToIgnore)
		{
			//loop through and find first non-ignored window
			for (int i = MainUI.childCount - 1; i >= 0; i--)
			{
				Transform child = MainUI.GetChild(i);
				if (!child.gameObject.activeSelf)
					continue;

				ABaseWindowController newFocusWindowController = child.GetComponent<ABaseWindowController>();

				if (newFocusWindowController == null)
					continue;

				WindowDetail windowDetail = newFocusWindowController.GetOpenedWindowDetail();
				if (windowDetail == null)
					continue;

				if (windowsToIgnore == null || !windowsToIgnore.Contains(windowDetail.WindowId))
					return windowDetail;
			}

			return null;
		}

		/// <summary>
		/// Find returns the earliest-opened window with this ID. It logs an error and returns false
		/// when none is open.
		/// </summary>
		public bool CloseWindow(WindowID windowId, object returnValue = null)
		{
			WindowDetail windowDetail = GetOpenedWindow(windowId);
			if (windowDetail == null)
			{
				Debug.LogError("WindowManager: Can't close window with id '" + windowId + "', not found in open windows.", this);
				return false;
			}

			return CloseWindowInternal(windowDetail, returnValue);
		}

		public bool CloseWindow(WindowDetail window, object returnValue = null)
		{
			if (!IsWindowOpened(window))
			{
				Debug.LogError("WindowManager: Can't close window '" + window + "', not found in open windows.", this);
				return false;
			}

			return CloseWindowInternal(window, returnValue);
		}

		public bool CloseWindowImmediately(WindowID windowId, object returnValue = null)
		{
			WindowDetail windowDetail = GetOpenedWindow(windowId);

			if (windowDetail == null)
			{
				Debug.LogError("WindowManager: Can't close window with id '" + windowId + "', not found in open windows.", this);
				return false;
			}

			return CloseWindowImmediatelyInternal(windowDetail, returnValue);
		}

		public bool CloseWindowImmediately(WindowDetail window, object returnValue = null)
		{
			if (!IsWindowOpened(window))
			{
				Debug.LogError("WindowManager: Can't close window '" + window + "', not found in open windows.", this);
				return false;
			}

			return CloseWindowImmediatelyInternal(window, returnValue);
		}

		/// <summary>
		/// Returns true at once. The window stays in OpenedWindows until the controller invokes the
		/// cleanup callback, so a second close during the animation passes the opened check again.
		/// </summary>
		private bool CloseWindowInternal(WindowDetail windowDetail, object returnValue = null)
		{
			windowDetail.WindowResult = returnValue;
			windowDetail.State = WindowDetail.WindowState.Closing;
			_windowEventSignal.Dispatch(WindowEventType.Closing, windowDetail);

			windowDetail.WindowController.WindowClosingHandler(() => CleanupClosedWindow(windowDetail));

			return true;
		}

		/// <summary>
		/// Same steps as CloseWindowInternal, but uses the controller's immediate closing handler.
		/// </summary>
		private bool CloseWindowImmediatelyInternal(WindowDetail windowDetail, object returnValue = null)
		{
			windowDetail.WindowResult = returnValue;
			windowDetail.State = WindowDetail.WindowState.Closing;
			_windowEventSignal.Dispatch(WindowEventType.Closing, windowDetail);

			windowDetail.WindowController.WindowClosingImmediatelyHandler(() => CleanupClosedWindow(windowDetail));

			return true;
		}

		public void CloseAllWindows()
		{
		}

		/// <summary>
		/// Returns null when no opened window has this UniqueID.
		/// </summary>
		public WindowDetail GetOpenedWindow(int windowUniqueID)
		{
			return OpenedWindows.Find((openedWindow) =>
			{
				return openedWindow.UniqueID == windowUniqueID;
			});
		}

		/// <summary>
		/// Uses the assigned MainUI first, then an active scene object named MainUI, then a newly
		/// created one. An assigned object is renamed to MainUI.
		/// </summary>
		private void InitMainUI()
		{
			if (MainUI == null)
			{
				GameObject mainUI = GameObject.Find("MainUI");

				if (mainUI == null)
					mainUI = new GameObject("MainUI", typeof (Canvas));

				MainUI = mainUI.transform as RectTransform;
			}
			else {
				MainUI.gameObject.name = "MainUI";
			}

			_mainLayerViewEvents = MainUI.GetOrAddComponent<ViewEventBehaviour>();

			bool didAdd;
			// Render mode and scaler settings are applied only to components added here.
			// Components that already exist keep their configured values.
			_mainCanvas = MainUI.GetOrAddComponent<Canvas>(out didAdd);
			if (didAdd)
			{
				_mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			}

			_mainCanvasScaler = MainUI.GetOrAddComponent<CanvasScaler>(out didAdd);
			if (didAdd)
			{
				_mainCanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				_mainCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
				_mainCanvasScaler.referenceResolution = new Vector2(0, 0);
			}

			if (DontDestroyMainUI)
				DontDestroyOnLoad(MainUI);
		}

		/// <summary>
		/// Follows the same find-or-create and configure steps as InitMainUI, without attaching
		/// view events.
		/// </summary>
		private void InitBottomUI()
		{
			if (BottomUI == null)
			{
				GameObject bottomUI = GameObject.Find("BottomUI");

				if (bottomUI == null)
					bottomUI = new GameObject("BottomUI", typeof(Canvas));

				BottomUI = bottomUI.transform as RectTransform;
			}
			else
			{
				BottomUI.gameObject.name = "BottomUI";
			}

			bool didAdd;
			_bottomCanvas = BottomUI.GetOrAddComponent<Canvas>(out didAdd);
			if (didAdd)
			{
				_bottomCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			}

			_bottomCanvasScaler = BottomUI.GetOrAddComponent<CanvasScaler>(out didAdd);
			if (didAdd)
			{
				_bottomCanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				_bottomCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
				_bottomCanvasScaler.referenceResolution = new Vector2(0, 0);
			}

			if (DontDestroyBottomUI)
				DontDestroyOnLoad(BottomUI);
		}

		/// <summary>
		/// Follows the same find-or-create and configure steps as InitMainUI, without attaching
		/// view events.
		/// </summary>
		private void InitTopUI()
		{
			if (TopUI == null)
			{
				GameObject topUI = GameObject.Find("TopUI");

				if (topUI == null)
					topUI = new GameObject("TopUI", typeof(Canvas));

				TopUI = topUI.transform as RectTransform;
			}
			else
			{
				TopUI.gameObject.name = "TopUI";
			}

			bool didAdd;
			_topCanvas = TopUI.GetOrAddComponent<Canvas>(out didAdd);
			if (didAdd)
			{
				_topCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			}

			_topCanvasScaler = TopUI.GetOrAddComponent<CanvasScaler>(out didAdd);
			if (didAdd)
			{
				_topCanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				_topCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
				_topCanvasScaler.referenceResolution = new Vector2(0, 0);
			}

			if (DontDestroyTopUI)
				DontDestroyOnLoad(TopUI);
		}

		private WindowDetail GetOpenedWindow(WindowID windowID)
		{
			return OpenedWindows.Find((ow) => ow.WindowId == windowID);
		}

		private bool IsWindowOpened(WindowDetail windowDetail)
		{
			return OpenedWindows.Contains(windowDetail);
		}

		private void RemoveWindowFromParent(WindowDetail windowDetail)
		{
			windowDetail.WindowController.RemoveFromParent();
		}

		/// <summary>
		/// Returns the controller of the last child view, or null when there are no children. The
		/// cast assumes every child view's Context is an ABaseWindowController.
		/// </summary>
		private ABaseWindowController GetLastSiblingController(ABaseWindowController controller)
		{
			if (controller.ChildCount() > 0)
			{
				return ((ABaseWindowController)controller.GetChildAt(controller.ChildCount() - 1).Context);
			}

			return null;
		}

		/// <summary>
		/// Invoked by the controller once its opening handler finishes.
		/// </summary>
		private void OnWindowOpened(WindowDetail windowDetail)
		{
			windowDetail.State = WindowDetail.WindowState.Opened;
			_windowEventSignal.Dispatch(WindowEventType.Open, windowDetail);
		}

		private void OnWindowClosing(WindowDetail windowDetail, Action cleanupWindowAction)
		{
			_windowEventSignal.Dispatch(WindowEventType.Closing, windowDetail);
			windowDetail.WindowController.WindowClosingHandler(cleanupWindowAction);
		}

		/// <summary>
		/// Focus is recalculated once the window is at the bottom of MainUI, while other windows stay
		/// open; pooled windows stay at the bottom so they never count as top.
		/// </summary>
		private void CleanupClosedWindow(WindowDetail windowDetail)
		{
			RemoveWindowFromParent(windowDetail);

			// Removed before the count checks below, so AllClosed fires when the last window
			// finishes closing.
			OpenedWindows.Remove(windowDetail);

			// Putting the window first keeps it from being read as the top child by UpdateFocus
			// and GetTopWindow.
			windowDetail.WindowRectTransform.SetAsFirstSibling();

			// Only the pooled instance goes back to the pool; a copy opened while it was busy is
			// destroyed.
			if (_preloadedWindows.ContainsValue(windowDetail))
			{
				windowDetail.Hide();
				windowDetail.State = WindowDetail.WindowState.Pooled;
			}
			else
			{
				windowDetail.State = WindowDetail.WindowState.Closed;
				DestroyWindow(windowDetail);
			}
			// Focus is recalculated only while other windows remain open.
			if (OpenedWindows.Count > 0)
			{
				UpdateFocus();
			}

			// Dispatched after the window has been pooled or destroyed, so listeners see its final
			// state. AllClosed carries a null detail.
			_windowEventSignal.Dispatch(WindowEventType.Closed, windowDetail);
			if (OpenedWindows.Count == 0)
			{
				_windowEventSignal.Dispatch(WindowEventType.AllClosed, null);
			}
		}

		/// <summary>
		/// Dispose runs only if the root object still exists. Object.Destroy takes effect at the
		/// end of the frame.
		/// </summary>
		private void DestroyWindow(WindowDetail windowDetail)
		{
			windowDetail.State = WindowDetail.WindowState.Closed;

			if (windowDetail.RootGameObject != null)
			{
                Destroy(windowDetail.RootGameObject);
				windowDetail.Dispose();
			}
		}

		#endregion
	}

	#region Data types

	/// <summary>
	/// Inspector entry that maps a WindowID to a Resources path and a preload policy. The lookups
	/// match on Type, and the first match wins.
	/// </summary>
	[Serializable]
	public class WindowPrefabLink
	{
		public WindowID Type;
		public string PathToPrefab;
		public WindowPreloadSetting Preload;
	}

	#endregion
}
