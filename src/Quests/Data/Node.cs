/*
 * Base for quest graph nodes stored as assets: each holds a node type and successor links, raises
 * OnProcess and OnUpdate for whoever drives it, and gets its player container, shared variables
 * and localization manager in Initialize, which must run before anything uses them. Saving is
 * split by class level: Save and Load pick the type at the given index of the inheritance chain
 * below Node and call that level's own OnSave or OnLoad. A node's save identity is the GUID at the
 * end of its asset name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ElleLia.Core.Quests.Data
{
    [Serializable]
    public abstract class Node : ScriptableObject, INode
    {
        public event Action<Node> OnProcess;
        public event Action<Node> OnUpdate;

        [SerializeField]
        protected NodeType _nodeType;

        [SerializeField]
        protected Node[] _nodes = new Node[0];

        protected ILocalizationProjectManager LocalizationManager;
        protected QuestsVariablesController VariablesController;
        protected IObjectContainer PlayerContainer;

        public abstract void Enable(IObjectContainer p_playerContainer);

        public abstract void Disable(IObjectContainer p_playerContainer);

        protected abstract string SaveRegisterGuid();

        public NodeType NodeType => _nodeType;
        public Node[] Nodes => _nodes;

        public virtual void Initialize(IObjectContainer p_playerContainer, QuestsVariablesController p_variablesController)
        {
            PlayerContainer = p_playerContainer;
            VariablesController = p_variablesController;
            // Reaches the localization manager through the container's scene and project, so the
            // container and its scene must already be set.
            LocalizationManager = p_playerContainer.Scene.Project.GetElement<ILocalizationProjectManager>();
            OnInitialize(p_playerContainer);
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Method need for simple nodes
        /// </summary>
        public virtual Node GetNextNode()
        {
            if (_nodes.Length == 0)
            {
                return null;
            }

            return _nodes[0];
        }

        public virtual void PublishOnProcess()
        {
            OnProcess?.Invoke(this);
        }

        public virtual void PublishOnUpdate()
        {
            OnUpdate?.Invoke(this);
        }

        protected virtual void OnInitialize(IObjectContainer p_playerContainer)
        {
        }

        public string GetGuid()
        {
            // The length of a GUID in its 36-character hyphenated form.
            int length = Guid.Empty.ToString().Length;
            // Takes that many trailing characters of the asset name, so the name must end with a
            // GUID; a shorter name makes Substring throw.
            return name.Substring(name.Length - length, length);
        }

        public void Save(ISaveRegisterController p_register, int p_index, RegisterDefinitionSO p_registerDefinition)
        {
            // p_index counts levels from the class just below Node, so for a class deriving
            // directly from QuestNode, index 0 is QuestNode and index 1 the derived class.
            Type filterType = GetTypesStack()[p_index];
            Action<ISaveRegisterController> action = GetMethod<Action<ISaveRegisterController>>("OnSave", filterType);
            action(p_register);
        }

        internal void Load(ILoadRegisterController p_register, int p_index, RegisterDefinitionSO p_registerDefinition)
        {
            Type filterType = GetTypesStack()[p_index];
            Action<ILoadRegisterController> action = GetMethod<Action<ILoadRegisterController>>("OnLoad", filterType);
            action(p_register);
        }

        public virtual void OnAfterQuestLoaded()
        {
        }

        protected virtual void OnSave(ISaveRegisterController p_register)
        {
        }

        protected virtual void OnLoad(ILoadRegisterController p_register)
        {
        }

        private List<Type> GetTypesStack()
        {
            Type currentType = GetType();
            List<Type> types = new List<Type>();

            do
            {
                // Generic classes are left out, so indexes count only non-generic levels.
                if (!currentType.IsInterface && !currentType.IsGenericType)
                {
                    types.Add(currentType);
                }

                currentType = currentType.BaseType;
            } while (currentType != typeof(Node));

            // The walk collects from the most derived type upward; reversing puts the level
            // nearest Node first.
            types.Reverse();

            return types;
        }

        private T GetMethod<T>(string p_name, Type p_type)
        {
            // The delegate is built from the method's raw function pointer, so it runs the
            // implementation seen at p_type rather than dispatching to the most derived override.
            IntPtr ptr = p_type.GetMethod(p_name, BindingFlags.Instance | BindingFlags.NonPublic)
                .MethodHandle.GetFunctionPointer();

            return (T) Activator.CreateInstance(typeof(T), this, ptr);
        }
    }
}
