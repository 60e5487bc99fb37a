/*
 * Quest step made of child steps that run side by side: the group initializes, enables and
 * disables its children itself, listens to their events, and counts as done once every non-null
 * child is done, then reports its own completion upward. Child progress is forwarded as the
 * group's own update. The group has no objective text and no save register id of its own.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.Core.Quests.Logic
{
    [Serializable]
    public class GroupNode : QuestNode, IGroupNode
    {
        [SerializeField]
        private QuestNode[] _questNodes;

        public QuestNode[] QuestNodes => _questNodes;

        public override void Initialize(IObjectContainer p_playerContainer, QuestsVariablesController p_variablesController)
        {
            base.Initialize(p_playerContainer, p_variablesController);

            // Children sit outside _nodes, so they must be initialized, enabled and disabled here
            // explicitly. Empty slots are skipped here and in every loop below.
            foreach (QuestNode node in _questNodes)
            {
                if (node == null)
                {
                    continue;
                }

                node.Initialize(p_playerContainer, p_variablesController);
            }
        }

        public override void Enable(IObjectContainer p_playerContainer)
        {
            // base.Enable runs OnEnabled first, so the group is subscribed to each child before
            // that child is enabled and cannot miss a child that finishes during its own Enable.
            base.Enable(p_playerContainer);
            
            foreach (QuestNode node in _questNodes)
            {
                if (node == null)
                {
                    continue;
                }

                node.Enable(p_playerContainer);
            }
        }

        public override void Disable(IObjectContainer p_playerContainer)
        {
            // Likewise the group unsubscribes before disabling children, so nothing a child raises
            // while being disabled reaches it.
            base.Disable(p_playerContainer);
            
            foreach (QuestNode node in _questNodes)
            {
                if (node == null)
                {
                    continue;
                }

                node.Disable(p_playerContainer);
            }
        }

        /// <summary>
        /// Null children are skipped here, and NodeProcessHandler passes over them too.
        /// </summary>
        protected override void OnEnabled(IObjectContainer p_playerContainer)
        {
            foreach (QuestNode node in _questNodes)
            {
                if (node == null)
                {
                    continue;
                }

                node.OnProcess += NodeProcessHandler;
                node.OnUpdate += NodeUpdateHandler;
            }
        }

        protected override void OnDisabled(IObjectContainer p_playerContainer)
        {
            foreach (QuestNode node in _questNodes)
            {
                if (node == null)
                {
                    continue;
                }

                node.OnProcess -= NodeProcessHandler;
                node.OnUpdate -= NodeUpdateHandler;
            }
        }

        private void NodeUpdateHandler(Data.Node p_node)
        {
            // Forwards child progress so the quest raises OnUpdate.
            PublishOnUpdate();
        }

        private void NodeProcessHandler(Data.Node p_node)
        {
            // Recomputed over all children on every completion; e.g. with three children of which
            // two are done, the flag stays false until the third reports.
            bool isAllNodesSolved = true;
            
            foreach (QuestNode node in _questNodes)
            {
                if (node != null && !node.IsDone)
                {
                    isAllNodesSolved = false;
                    break;
                }
            }

            _isDone = isAllNodesSolved;

            if (_isDone)
            {
                PublishOnProcess();
            }
        }

        public override string GetObjectiveText()
        {
            return string.Empty;
        }

        protected override string SaveRegisterGuid()
        {
            return null;
        }
    }
}
