using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Quests.Data
{
    public interface INode
    {
        NodeType NodeType { get; }
        /// <summary>
        /// Child nodes reached from this node.
        /// </summary>
        Node[] Nodes { get; }
        
        event Action<Node> OnProcess;
        event Action<Node> OnUpdate;

        /// <summary>
        /// Must be called before the node processes, because it needs the player and the quest
        /// variables.
        /// </summary>
        void Initialize(IObjectContainer p_playerContainer, QuestsVariablesController p_variablesController);
    }
    
    /// <summary>
    /// Nodes store position of the node and node type, logic behind division in nodes
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// Entry starts a quest graph and Finish ends it. Normal nodes lie between them.
        /// </summary>
        Normal,
        Entry,
        Finish,
    }
}
