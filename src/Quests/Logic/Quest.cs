/*
 * Runtime driver for one quest scheme. It initializes every node reachable from the roots, then
 * Activate enables roots and background QuestStart nodes; each enabled node is tracked as active,
 * and as visible if it belongs to the shown chain. When a node reports completion the quest
 * deactivates it, finishes on a Finish node, or else moves the visible chain on to the next node
 * not already done. Save and Load store the started and finished flags and register per-node
 * callbacks keyed by each node's GUID. PlayerContainer must be set before Initialize and Activate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.Core.Quests.Logic
{
    public class Quest
    {
        public event Action<Quest> OnStart;
        public event Action<Quest> OnFinish;
        public event Action<Quest> OnUpdate;
        public event Action<Quest> OnProcess;
        public event Action<IEntity> OnEntityDestroyed;

        internal const string SAVE_REGISTER_ID = "c1b71654-8943-4feb-8715-79d7803494f9";

        /// <summary>
        /// Nodes currently enabled and subscribed; _visibleNodes is always a subset of it.
        /// </summary>
        private readonly List<Data.Node> _activeNodes = new List<Data.Node>();
        private readonly List<Data.Node> _visibleNodes = new List<Data.Node>();

        private bool _isStarted;
        private bool _isFinished;

        public QuestSchemeSO Scheme { get; }

        public IObjectContainer PlayerContainer { get; set; }

        public List<Data.Node> ActiveNodes => _activeNodes;
        public List<Data.Node> VisibleNodes => _visibleNodes;

        public bool IsStarted => _isStarted;
        public bool IsFinished => _isFinished;

        public Quest(QuestSchemeSO p_questScheme)
        {
            Scheme = p_questScheme;
        }

        public void Initialize(QuestsVariablesController p_variablesController)
        {
            // Breadth-first over successor links; group children are not queued here because
            // GroupNode.Initialize handles them.
            List<Data.Node> nodes = new List<Data.Node>();

            _isStarted = false;
            _isFinished = false;

            foreach (QuestNode node in Scheme.Nodes)
            {
                // Nodes dereference the container's scene, so PlayerContainer must already be set.
                node.Initialize(PlayerContainer, p_variablesController);
                nodes.AddRange(node.Nodes);
            }

            while (nodes.Count > 0)
            {
                Data.Node node = nodes[0];
                node.Initialize(PlayerContainer, p_variablesController);
                nodes.RemoveAt(0);
                nodes.AddRange(node.Nodes);
            }
        }

        public void Dispose()
        {
            OnStart = null;
            OnFinish = null;
            OnUpdate = null;
            OnProcess = null;
            Deactivate();
            Destroy();
        }

        public void Destroy()
        {
        }

        public void Start(bool p_force = false)
        {
            // A repeated Start is ignored unless forced, in which case OnStart fires again.
            if (_isStarted && !p_force)
            {
                return;
            }

            _isStarted = true;
            OnStart?.Invoke(this);
        }

        public void Finish()
        {
            // No guard, so every call raises OnFinish.
            _isFinished = true;
            OnFinish?.Invoke(this);
        }

        /// <summary>
        /// Roots become visible; deeper nodes marked QuestStart run in the background, invisible,
        /// since they wait on no earlier step. Done ones, e.g. after a load, stay done, and a done
        /// root hands on to the steps after it.
        /// </summary>
        public virtual void Activate()
        {
            List<Data.Node> nodes = new List<Data.Node>();

            foreach (QuestNode node in Scheme.Nodes)
            {
                if (node.IsDone)
                {
                    ActivateNextNode(node);
                }
                else
                {
                    ActivateNode(node, true);
                }

                nodes.AddRange(node.Nodes);
            }
            
            // Deeper nodes reached only through successor links; group children are left to their
            // group.
            while (nodes.Count > 0)
            {
                Data.Node node = nodes[0];
                nodes.RemoveAt(0);
                nodes.AddRange(node.Nodes);

                if (node is QuestNode questNode && questNode.ActivationType == QuestActivation.QuestStart && !questNode.IsDone)
                {
                    ActivateNode(node, false);
                }
            }
        }

        public virtual void Deactivate()
        {
            _isStarted = false;

            // Iterates a copy because DeactivateNode removes from _activeNodes.
            foreach (Data.Node node in _activeNodes.ToArray())
            {
                DeactivateNode(node);
            }
        }

        private bool ActivateNode(Data.Node p_node, bool p_addToVisible = false)
        {
            if (p_node == null)
            {
                return false;
            }

            // An already active node can still be made visible; one already visible is not listed
            // again.
            if (_activeNodes.Contains(p_node))
            {
                if (p_addToVisible && !_visibleNodes.Contains(p_node))
                {
                    _visibleNodes.Add(p_node);
                }

                return false;
            }

            _activeNodes.Add(p_node);

            if (p_addToVisible)
            {
                _visibleNodes.Add(p_node);
            }

            // Subscribed before Enable so a node that completes inside Enable, as a LogicNode
            // does, is still handled.
            p_node.OnProcess += ProcessNodeHandler;
            p_node.OnUpdate += UpdateNodeHandler;
            p_node.Enable(PlayerContainer);

            // True only for a newly activated node; null or already active yields false.
            return true;
        }

        private bool DeactivateNode(Data.Node p_node)
        {
            if (p_node == null)
            {
                return false;
            }

            // A node that was never activated is still disabled and unsubscribed; the return tells
            // whether it was active.
            p_node.Disable(PlayerContainer);
            p_node.OnProcess -= ProcessNodeHandler;
            p_node.OnUpdate -= UpdateNodeHandler;
            _visibleNodes.Remove(p_node);

            return _activeNodes.Remove(p_node);
        }

        private void ProcessNodeHandler(Data.Node p_node)
        {
            // Any node completion implicitly starts the quest.
            if (!_isStarted)
            {
                Start();
            }

            // Read before DeactivateNode drops the node from the visible list.
            bool wasVisible = _visibleNodes.Contains(p_node);
            DeactivateNode(p_node);
            OnProcess?.Invoke(this);

            if (p_node.NodeType == NodeType.Finish)
            {
                Finish();
                return;
            }

            // Background nodes only record that they are done; they do not move the visible chain.
            if (!wasVisible)
            {
                return;
            }

            ActivateNextNode(p_node);
            OnUpdate?.Invoke(this);
        }

        private void UpdateNodeHandler(Data.Node p_node)
        {
            OnUpdate?.Invoke(this);
        }

        private void ActivateNextNode(Data.Node p_node)
        {
            // Follows first successors past steps already done, e.g. A done, B done, C open: C is
            // activated visible. The walk stops at any node that is not a QuestNode, and a null
            // end makes ActivateNode do nothing.
            Data.Node nextNode = p_node.GetNextNode();

            while (nextNode != null)
            {
                if (nextNode is not QuestNode questNode || !questNode.IsDone)
                {
                    break;
                }

                nextNode = questNode.GetNextNode();
            }

            ActivateNode(nextNode, true);
        }

        public void AfterLoad()
        {
            // Visits every node, group children included, so each can clear load-only state.
            List<Data.Node> nodes = new List<Data.Node>();

            foreach (QuestNode node in Scheme.Nodes)
            {
                nodes.Add(node);
            }

            while (nodes.Count > 0)
            {
                Data.Node node = nodes[0];
                nodes.RemoveAt(0);
                nodes.AddRange(node.Nodes);

                if (node is GroupNode group)
                {
                    nodes.AddRange(group.QuestNodes.Where(x => x != null));
                }

                node.OnAfterQuestLoaded();
            }
        }

        public void Save(ISaveRegisterController p_register, SaveContainerDefinitionSO p_containerDefinition)
        {
            // The runtime container is created before anything is written; slot 0 holds started,
            // slot 1 finished.
            p_register.CreateRuntimeContainer(p_containerDefinition);
            SubscribeNodesSave(p_register);
            p_register.SetValue<bool>(0, _isStarted);
            p_register.SetValue<bool>(1, _isFinished);
        }

        public void Load(ILoadRegisterController p_register)
        {
            // Node load callbacks are registered before the flags are read back from slots 0 and
            // 1.
            SubscribeNodesLoad(p_register);

            _isStarted = p_register.GetValue<bool>(0);
            _isFinished = p_register.GetValue<bool>(1);
        }

        private void SubscribeNodesSave(ISaveRegisterController p_register)
        {
            List<Data.Node> nodes = new List<Data.Node>();
            nodes.AddRange(Scheme.Nodes);

            while (nodes.Count > 0)
            {
                Data.Node node = nodes[0];
                nodes.RemoveAt(0);
                nodes.AddRange(node.Nodes);
                
                if(node is GroupNode group)
                {
                    nodes.AddRange(group.QuestNodes.Where(x => x != null));
                }

                // The key is parsed from the asset name's trailing GUID; a group's children are
                // queued too, so their state gets its own callback.
                p_register.SubscribeContainerSaveCallback(new Guid(node.GetGuid()), node.Save);
            }
        }

        private void SubscribeNodesLoad(ILoadRegisterController p_register)
        {
            List<Data.Node> nodes = new List<Data.Node>();
            nodes.AddRange(Scheme.Nodes);

            while (nodes.Count > 0)
            {
                Data.Node node = nodes[0];
                nodes.RemoveAt(0);
                nodes.AddRange(node.Nodes);
                
                if(node is GroupNode group)
                {
                    nodes.AddRange(group.QuestNodes.Where(x => x != null));
                }

                p_register.SubscribeContainerLoadCallback(new Guid(node.GetGuid()), node.Load);
            }
        }
    }
}
