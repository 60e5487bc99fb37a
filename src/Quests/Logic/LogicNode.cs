/*
 * Instant node: enabling runs its action and at once reports completion, with nothing to undo on
 * disable and no save register id.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia.Core.Quests.Logic
{
    [Serializable]
    public abstract class LogicNode : Data.Node, ILogicNode
    {
        public override void Enable(IObjectContainer p_playerContainer)
        {
            OnExecute(p_playerContainer);
            // Raised inside Enable, so the quest handles the completion before its activation call
            // returns.
            PublishOnProcess();
        }

        public override void Disable(IObjectContainer p_playerContainer)
        {
        }

        protected virtual void OnExecute(IObjectContainer p_playerContainer)
        {
        }

        protected override string SaveRegisterGuid()
        {
            return null;
        }
    }
}
