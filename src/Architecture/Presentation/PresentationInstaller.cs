/*
 * Presentation-side installer that links to a logic installer of type TLogicInstaller. Install
 * searches this GameObject and its parents first, then its children, including inactive objects,
 * and throws when neither search finds one. If _logicInstaller was already set, the search is
 * skipped.
 */
using System;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Architecture.Presentation
{
    public class PresentationInstaller<TLogicInstaller> : ObjectContainerInstaller where TLogicInstaller : ObjectContainerInstaller
    {
        protected TLogicInstaller _logicInstaller;

        public override void Install()
        {
            if(_logicInstaller != null) return; //installed dynamically

            _logicInstaller = gameObject.GetComponentInParent<TLogicInstaller>(true);
            if(_logicInstaller == null) _logicInstaller = gameObject.GetComponentInChildren<TLogicInstaller>(true);
            if (_logicInstaller == null)
            {
                throw new NullReferenceException($"There is no logic installer attached to the parent of type: {typeof(TLogicInstaller)}");
            }
        }
    }
}
