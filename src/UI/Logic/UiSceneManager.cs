/*
 * InitializeElement must run before any tick. It instantiates the canvas and wraps each canvas
 * tooltip in a controller. It then builds a tree of panel controllers, matching each scheme to a
 * panel creator found by name anywhere in the canvas. After the blocking rules are wired, it
 * raises start and applies each panel's initial visibility. TickElement drives navigation and
 * panel updates and polls the window size, while LateTickElement snaps the tooltips to the mouse.
 * DisposeElement disposes the panels and the navigation controller and clears the internal events,
 * so a later InitializeElement rebuilds everything from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Helpers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ElleLia.Core.UI.Logic
{
	/// <summary>
	/// Builds the UI from a canvas prefab and panel schemes, then drives panel start, update and
	/// dispose through its own events, and rescales tooltips whenever the window size
	/// changes.
	/// </summary>
	public class UiSceneManager : LogicManager<ISceneContainer>, IUiSceneManager, ILateTickElement
	{
		private ISceneAudioManager _sceneAudioManager;

		/// <summary>
		/// Holds only top-level panels; subpanels are reachable through their parent's SubPanels,
		/// while _allPanels holds every created panel at any depth.
		/// </summary>
		private readonly List<PanelController> _corePanels = new();
		private readonly UiNavigationData _navigationData;
		private readonly List<TooltipController> _tooltips = new();

		private IInputSceneManager _inputSceneManager;
		private NavigationController _navigationController;
		private readonly GameObject _uiCanvasPrefab;
		private UiCanvas _uiCanvas;
		private readonly PanelControllerSchemeSO[] _coreControllerSchemesSO;
		private readonly PanelControllerSchemeSO[] _panelToCloseSchemesSO;
		private readonly PanelControllerSchemeSO _panelToOpenOnAllCloseScheme;
		private readonly UiAudioData _uiAudioData;
		private readonly List<PanelController> _allPanels;

		/// <summary>
		/// Filled by AssignPanels from each scheme's ActiveOnStart flag, and applied only after
		/// _onStart has run.
		/// </summary>
		private List<PanelController> _activeOnStartPanels = new();
		private UnityEngine.UI.CanvasScaler _canvasScaler;
		private List<PanelController> _inactiveOnStartPanels = new();
		private UnityEngine.Vector2 _screenSize;

		/// <summary>
		/// Every created panel controller adds its OnStart, OnUpdate and Dispose to these three
		/// events.
		/// </summary>
		private event Action _onStart;

		private event Action _onUpdate;

		private event Action _onDispose;

		public Vector2 ScreenSize => _screenSize;
		public float ScaleFactor => _canvasScaler.scaleFactor;
		public UiCanvas UiCanvas => _uiCanvas;

		public event Action<Vector2, Vector2> OnScreenSizeChanged;

		public UiSceneManager(
			ISceneContainer p_container,
			GameObject p_canvasPrefab,
			PanelControllerSchemeSO[] p_corePanelControllerSchemes,
			UiNavigationData p_navigationData,
			PanelControllerSchemeSO[] p_canBeClosedPanels,
			UiAudioData p_uiAudioData,
			PanelControllerSchemeSO p_panelToOpenOnAllCloseScheme
		)
			: base(p_container)
		{
			if (p_canvasPrefab == null)
			{
				throw new NullReferenceException(nameof(p_canvasPrefab));
			}

			_allPanels = new List<PanelController>();

			_uiCanvasPrefab = p_canvasPrefab;
			_panelToOpenOnAllCloseScheme = p_panelToOpenOnAllCloseScheme;
			_uiAudioData = p_uiAudioData;
			// A null list becomes empty, so the Any check in AssignPanels needs no null test.
			_panelToCloseSchemesSO = p_canBeClosedPanels ?? Array.Empty<PanelControllerSchemeSO>();
			_navigationData = p_navigationData;
			_coreControllerSchemesSO = p_corePanelControllerSchemes;
		}

		public void DisposeElement()
		{
			// Removed here because InitializeElement adds it again at its end, which keeps one
			// subscription per start.
			OnScreenSizeChanged -= ScreenSizeChangedHandler;

			// Panels are disposed before the navigation controller they were given.
			_onDispose?.Invoke();

			_navigationController?.Dispose();

			// Clearing the events keeps a later start from calling controllers of the previous
			// build.
			_onStart = null;
			_onUpdate = null;
			_onDispose = null;
		}

		public void InitializeElement()
		{
			_inputSceneManager = Container.GetElement<IInputSceneManager>(true);
			_sceneAudioManager = Container.GetElement<ISceneAudioManager>(true);

			// A start after a dispose begins without the tooltips and panels of the last one.
			_tooltips.Clear();
			_corePanels.Clear();
			_allPanels.Clear();
			_activeOnStartPanels.Clear();
			_inactiveOnStartPanels.Clear();

			var canvasCreator = Object.Instantiate(_uiCanvasPrefab)
									  .GetComponent<CanvasCreator>();
			canvasCreator.ValidateData();

			_uiCanvas = canvasCreator.UiCanvas;
			_canvasScaler = canvasCreator.GetComponent<UnityEngine.UI.CanvasScaler>();

			var resolution = GetCurrentResolution();
			_screenSize = new Vector2(resolution.width, resolution.height);
			// Only the width sets the scale; for example, a 1920 wide window with a 1280 reference
			// width gives 1.5.
			var refScale = _screenSize.x / _canvasScaler.referenceResolution.x;

			for (var i = 0; i < _uiCanvas.Tooltips.Count; i++)
			{
				var tooltip = new TooltipController(new TooltipReferences(_uiCanvas.Tooltips[i].gameObject.GetComponent<RectTransform>(), _uiCanvas.Tooltips[i].Texts,
					_uiCanvas.Tooltips[i].Images, _uiCanvas.Tooltips[i].ElementToScaleWith));
				tooltip.TooltipReferences.Transform.gameObject.SetActive(true);
				tooltip.HideTooltip();
				tooltip.UpdateScreenInfo(_screenSize, refScale);
				_tooltips.Add(tooltip);
			}

			// Called directly, with a zero old size, because the handler is not subscribed yet; it
			// repeats the same per-tooltip update made in the loop.
			ScreenSizeChangedHandler(Vector2.zero, _screenSize);

			if (_uiCanvas.CorePanels != null)
			{
				// Must exist before AssignPanels, which hands it to every PanelReferences and may
				// store the all-closed panel on it.
				_navigationController = new NavigationController(_uiCanvas.NavigationContainer, _navigationData, _inputSceneManager);
				_navigationController.OnLeftMouseClick += PlayClickEvent;

				AssignPanels(_coreControllerSchemesSO, null);
				// Runs after the whole tree is built, so that blocking names can match panels at
				// any depth.
				AssignBlockers();

				// Every panel gets OnStart before any initial show or hide is applied.
				_onStart?.Invoke();

				for (var i = 0; i < _activeOnStartPanels.Count; i++)
				{
					_activeOnStartPanels[i].ShowHidePanel(true, true);
				}
				for (var i = 0; i < _inactiveOnStartPanels.Count; i++)
				{
					_inactiveOnStartPanels[i].ShowHidePanel(false, true);
				}
			}
			else
			{
				Debug.Log("<color=red><b>Canvas hasn't any Panels!!!</b></color>");
			}

			// Subscribed last, so size changes detected by TickElement reach the tooltips from now
			// on.
			OnScreenSizeChanged += ScreenSizeChangedHandler;
		}

		public void TickElement()
		{
			// If the canvas has no core panels, no navigation controller is created and there is
			// nothing to navigate.
			_navigationController?.Navigate();
			_onUpdate?.Invoke();

			var resolution = GetCurrentResolution();

			// The window size is polled every tick, and subscribers get both the old and the new
			// size.
			if (resolution.width != _screenSize.x || resolution.height != _screenSize.y)
			{
				var oldSize = _screenSize;

				_screenSize = new Vector2(resolution.width, resolution.height);

				OnScreenSizeChanged?.Invoke(oldSize, _screenSize);
			}
		}

		public void LateTickElement()
		{
			// Runs in the late tick, after panel updates in TickElement, each frame.
			for (var i = 0; i < _tooltips.Count; i++)
			{
				_tooltips[i].MouseSnap();
			}
		}

		public void DisableAllCorePanels(float p_fadeTime = -1)
		{
			foreach (var corePanel in _corePanels)
			{
				// A negative fade time, the default, closes each panel with its own fade-out; the
				// panel that opens when all others are closed always stays open.
				if (corePanel.IsActive && _navigationController.OpenPanelOnOtherClosed != corePanel)
				{
					if (p_fadeTime < 0)
					{
						corePanel.ShowHidePanel(false, true);
					}
					else
					{
						corePanel.ShowHidePanel(false, p_fadeTime, true);
					}
				}
			}
		}

		/// <summary>
		/// Returns a new list of top-level panels only; active subpanels are not included.
		/// </summary>
		public List<PanelController> GetActivePanels()
		{
			var activePanels = new List<PanelController>();
			foreach (var corePanel in _corePanels)
			{
				if (corePanel.IsActive)
				{
					activePanels.Add(corePanel);
				}
			}

			return activePanels;
		}

		public T GetPanel<T>(string p_name = "")
			where T : PanelController
		{
			return FindPanelController<T>(_corePanels, p_name);
		}

		/// <summary>
		/// Depth-first search. Subpanels are searched only under panels that are not of type T, and
		/// an empty name returns the first T found.
		/// </summary>
		private T FindPanelController<T>(List<PanelController> p_panels, string p_name = "")
			where T : PanelController
		{
			for (var i = 0; i < p_panels.Count; i++)
			{
				if (p_panels[i] is T)
				{
					if (string.IsNullOrEmpty(p_name) || p_panels[i].PanelName == p_name)
					{
						return p_panels[i] as T;
					}

					continue;
				}
				else
				{
					var result = FindPanelController<T>(p_panels[i].SubPanels.Values.ToList(), p_name);

					if (result != null)
					{
						return result;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Posts a sound for the first UI element under the mouse whose children include a
		/// Selectable. ClickEvent plays if any of those Selectables is interactable, ClickNotEvent
		/// if none are. If no element has one, no sound plays.
		/// </summary>
		private void PlayClickEvent()
		{
			if (_sceneAudioManager == null || _uiAudioData == null)
			{
				return;
			}

			var uiElements = RayCheckers.GetUiElementsUnderMouse();

			foreach (var uiElement in uiElements)
			{
				var components = uiElement.GetComponentsInChildren<UnityEngine.UI.Selectable>();

				if (components is { Length: > 0 })
				{
					_sceneAudioManager.Post(components.Any(p_x => p_x.interactable) ? _uiAudioData.ClickEvent : _uiAudioData.ClickNotEvent);

					break;
				}
			}
		}

		/// <summary>
		/// Depth-first by transform name, skipping null entries, so with duplicate names the first
		/// match in tree order wins.
		/// </summary>
		private PanelCreator FindPanelCreator(string p_panelName, List<PanelCreator> p_parents)
		{
			for (var i = 0; i < p_parents.Count; i++)
			{
				if (p_parents[i] == null)
				{
					continue;
				}

				if (p_parents[i].PanelTransform.name == p_panelName)
				{
					return p_parents[i];
				}
				else
				{
					var result = FindPanelCreator(p_panelName, p_parents[i].Subpanels);

					if (result != null)
					{
						return result;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Recursive: each scheme's creator is looked up from the canvas root rather than under the
		/// parent's creator, and the scheme's subschemes are built with this controller as parent.
		/// </summary>
		private void AssignPanels(PanelControllerSchemeSO[] p_panelControllerSchemesSO, PanelController p_parentController)
		{
			for (var i = 0; i < p_panelControllerSchemesSO.Length; i++)
			{
				if (p_panelControllerSchemesSO[i] == null)
				{
					Debug.LogError($"Null panel controller scheme in parent: {p_parentController?.PanelName}");

					continue;
				}

				var uiPanel = FindPanelCreator(p_panelControllerSchemesSO[i].PanelName, _uiCanvas.CorePanels);

				if (uiPanel == null)
				{
					Debug.LogError($"Null panel creator for: {p_panelControllerSchemesSO[i].PanelName}");

					continue;
				}

				var panelRef = new PanelReferences(uiPanel.PanelTransform, uiPanel.PanelCanvasGroup, uiPanel.PanelElements, _navigationController,
					string.IsNullOrEmpty(uiPanel.StartActiveElementID) ? -1 : Convert.ToInt32(uiPanel.StartActiveElementID, 16));
				var panelData = new AdditionalPanelData
				{
					CanvasGroup = panelRef.PanelTransform.GetComponent<CanvasGroup>(),
					FadeInTime = p_panelControllerSchemesSO[i].PanelData.FadeInTime,
					FadeOutTime = p_panelControllerSchemesSO[i].PanelData.FadeOutTime,
					IsAlwaysOnTop = p_panelControllerSchemesSO[i].PanelData.IsAlwaysOnTop
				};

				var panelBaseData = new PanelControllerBaseData
				{
					AdditionalPanelData = panelData, Parent = p_parentController, SceneContainer = Container, UiPanel = panelRef, Tooltips = _tooltips
				};

				var panelController = p_panelControllerSchemesSO[i].CreatePanelController(ref panelBaseData);

				if (p_panelControllerSchemesSO[i].PanelData.ActiveOnStart)
				{
					_activeOnStartPanels.Add(panelController);
				}
				else
				{
					_inactiveOnStartPanels.Add(panelController);
				}

				_onStart += panelController.OnStart;
				_onUpdate += panelController.OnUpdate;
				_onDispose += panelController.Dispose;

				// Compared by reference against the scheme asset given to the constructor.
				if (_panelToOpenOnAllCloseScheme == p_panelControllerSchemesSO[i])
				{
					_navigationController.OpenPanelOnOtherClosed = panelController;
				}

				panelController.PanelName = p_panelControllerSchemesSO[i].PanelName;
				// Stores the names of the blocking schemes; a null array becomes empty.
				panelController.BlockingPanels = p_panelControllerSchemesSO[i].BlockingPanels?.Select(p_x => p_x.PanelName).ToArray() ?? Array.Empty<string>();

				// Panels whose scheme is listed as closable are in PanelsToClose exactly while
				// they are active.
				if (_panelToCloseSchemesSO.Any(p_x => p_x == p_panelControllerSchemesSO[i]))
				{
					panelController.OnSetActive += active =>
					{
						if (active)
						{
							_navigationController.PanelsToClose.Add(panelController);

							return;
						}

						_navigationController.PanelsToClose.Remove(panelController);
					};
				}

				// A null parent marks a top-level panel; subpanels are keyed in the parent by
				// their transform name.
				if (p_parentController == null)
				{
					_corePanels.Add(panelController);
				}
				else
				{
					p_parentController.SubPanels.Add(panelController.PanelReferences.PanelTransform.name, panelController);
				}

				_allPanels.Add(panelController);

				AssignPanels(p_panelControllerSchemesSO[i].SubPanelControllersSchemes, panelController);
			}
		}

		/// <summary>
		/// Checks every ordered pair of panels. If A lists B's name among its blocking panels, A
		/// gains a CanBeActivated condition that is true only while B is inactive and has no
		/// running tween.
		/// </summary>
		private void AssignBlockers()
		{
			for (var i = 0; i < _allPanels.Count; i++)
			{
				var currentPanel = _allPanels[i];

				for (var j = 0; j < _allPanels.Count; j++)
				{
					if (i == j)
					{
						continue;
					}

					var blockingPanels = currentPanel.BlockingPanels;

					if (!(blockingPanels is { Length: > 0 }))
					{
						continue;
					}

					var panel = _allPanels[j];

					if (currentPanel.BlockingPanels.Any(p_x => p_x == panel.PanelName))
					{
						// panel is declared inside the loop, so each lambda captures its own
						// panel.
						currentPanel.CanBeActivated += () => !panel.IsActive && panel.CurrentTween == null;
					}
				}
			}
		}

		private void ScreenSizeChangedHandler(Vector2 p_oldSize, Vector2 p_screenSize)
		{
			// Recomputed from the new width on each change, as in InitializeElement.
			var refScale = p_screenSize.x / _canvasScaler.referenceResolution.x;

			foreach (var tooltip in _tooltips)
			{
				tooltip.UpdateScreenInfo(p_screenSize, refScale);
			}
		}

		/// <summary>
		/// Built from Screen.width and Screen.height, which give the window size rather than the
		/// monitor resolution.
		/// </summary>
		private Resolution GetCurrentResolution() => new Resolution { width = Screen.width, height = Screen.height };
	}
}
