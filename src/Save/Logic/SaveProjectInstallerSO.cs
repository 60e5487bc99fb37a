/*
 * Binds the save project manager as one shared instance, built from this asset's serialized file
 * definition, elements database and objects register reference, which Zenject passes to its
 * constructor as extra arguments.
 */
using ElleLia.Core.Save.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Save.Logic
{
    [CreateAssetMenu(menuName = "Installers/Core/Project/Save Installer")]
    public class SaveProjectInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] private SaveFileDefinitionSO _saveFileDefinition;
        [SerializeField] private SaveElementsDatabaseSO _saveElementsDatabase;
        [SerializeField] private SaveContainerElementRefSO _objectsReference;

        public override void InstallBindings()
        {
            // NonLazy builds the manager during install, so its constructor subscribes the objects
            // save and load callbacks before anything asks for it.
            Container.Bind<ISaveProjectManager>().To<SaveProjectManager>().AsSingle()
                .WithArguments(_saveFileDefinition, _saveElementsDatabase, _objectsReference).NonLazy();
        }
    }
}
