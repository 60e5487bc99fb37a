/*
 * Binds one QuestSceneManager per scene container as IQuestSceneManager, created at install time,
 * and passes the asset's serialized save reference as its SaveContainerElementRefSO constructor
 * argument.
 */
namespace ElleLia.Core.Quests.Logic
{
    using ElleLia.Core.Save.Data;
    using UnityEngine;
    using Zenject;

    [CreateAssetMenu(menuName = "Installers/Quest/Quest Scene Installer")]
    public sealed class QuestSceneInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private SaveContainerElementRefSO _saveReference;

        public override void InstallBindings() =>
            this.Container.Bind<IQuestSceneManager>()
                .To<QuestSceneManager>()
                .AsSingle()
                .WithArguments(this._saveReference)
                .NonLazy();
    }
}
