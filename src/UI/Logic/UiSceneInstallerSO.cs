/*
 * Zenject installer asset that binds IUiSceneManager to one shared UiSceneManager. The canvas
 * prefab, panel schemes, navigation and audio data, and the closing rules go in as constructor
 * arguments. NonLazy makes the container build the manager when the bindings are set up rather
 * than on first request.
 */
using ElleLia.Core.UI.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.UI.Logic
{
	[CreateAssetMenu(menuName = "Core/UI/UI Scene Installer", fileName = "UI_Scene_Installer_SO")]
	internal class UiSceneInstallerSO : ScriptableObjectInstaller<UiSceneInstallerSO>
	{
		[SerializeField] private GameObject _mainCanvasPrefab;
		
		[SerializeField] private UiAudioData _uiAudioData;
		[SerializeField] private UiNavigationData _uiNavigationData;
		
		[SerializeField] private PanelControllerSchemeSO[] _uiPanelControllerSchemes;
		[SerializeField] private PanelControllerSchemeSO[] _canBeClosePanels;
		[SerializeField] private PanelControllerSchemeSO _panelToOpenOnAllClose;
		
		public override void InstallBindings()
		{
			Container.Bind<IUiSceneManager>().To<UiSceneManager>().AsSingle().WithArguments(_mainCanvasPrefab, _uiPanelControllerSchemes, _uiNavigationData, 
			                                                                                 _canBeClosePanels, _uiAudioData, _panelToOpenOnAllClose).NonLazy();
		}
		
		private void ValidatePrefab()
		{
			// A missing prefab is left as it is.
			if(_mainCanvasPrefab == null)
			{
				return;
			}
			
			// GetComponent checks only the prefab's root object; a root without a CanvasCreator
			// clears the field and logs a red message.
			if(_mainCanvasPrefab.GetComponent<CanvasCreator>() == null)
			{
				_mainCanvasPrefab = null;
				
				Debug.Log("<color=red><b>Prefab is invalid!!!</b></color>");
			}
		}
	}
}
