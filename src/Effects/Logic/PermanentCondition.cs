/*
 * A condition that is never met and is not a key condition, so an effect holding only it is never
 * removed by the controller's Update. It needs no activation, tick or saved state.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using System;

namespace ElleLia.Core.Effects.Logic
{
    public class PermanentCondition : ICondition
    {
        public event Action OnProcess;
        public event Action OnMet;
        
        public bool IsMet => false;

        public bool KeyCondition => false;

        public override string ToString() => "! Permanent Condition !";

        public void Activate(IObjectContainer p_container) {}

        public void Deactivate(IObjectContainer p_container) {}
        
        public void Save(ISaveRegisterController p_register) {}

        public void Load(ILoadRegisterController p_register) {}

        public ICondition Copy() => new PermanentCondition();
    }
}
