// Small working replacement for Zenject's fluent binders (Extenject, not served on NuGet): the chain
// Bind().To().FromComponentInNewPrefab().AsSingle().WithArguments().NonLazy() fills one binding.
using System;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// IfNotBoundBinder has no IfNotBound step here, unlike Zenject's, so every Bind call adds its
    /// binding even when the contract is already bound.
    /// </summary>
    public class IfNotBoundBinder
    {
        internal readonly BindInfo Info;

        internal IfNotBoundBinder(BindInfo p_info) => Info = p_info;
    }

    public class NonLazyBinder : IfNotBoundBinder
    {
        internal NonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }

        /// <summary>The instance is made when the context resolves its roots, not when first asked for.</summary>
        public IfNotBoundBinder NonLazy()
        {
            Info.NonLazy = true;
            return this;
        }
    }

    /// <summary>
    /// The intermediate binders from here to
    /// NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder add no steps of their own in this
    /// stub. Zenject's give CopyIntoAllSubContainers, When, WithConcreteId, UnderTransform and
    /// WithGameObjectName, so a chain that uses those steps does not compile against this stub.
    /// </summary>
    public class CopyNonLazyBinder : NonLazyBinder
    {
        internal CopyNonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }
    }

    public class ConditionCopyNonLazyBinder : CopyNonLazyBinder
    {
        internal ConditionCopyNonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }
    }

    public class ArgConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ArgConditionCopyNonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }

        /// <summary>Each argument fills the first constructor or [Inject] parameter of its type.</summary>
        public ConditionCopyNonLazyBinder WithArguments(params object[] args)
        {
            foreach (var argument in args)
            {
                if (argument == null) throw new ZenjectException("Cannot pass a null argument: its type can't be known");
            }

            Info.Arguments = args;
            return this;
        }
    }

    public class ConcreteIdArgConditionCopyNonLazyBinder : ArgConditionCopyNonLazyBinder
    {
        internal ConcreteIdArgConditionCopyNonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }
    }

    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ConcreteIdArgConditionCopyNonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }

        /// <summary>One instance serves every contract of the binding.</summary>
        public ConcreteIdArgConditionCopyNonLazyBinder AsSingle()
        {
            Info.Single = true;
            return this;
        }
    }

    public class TransformScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal TransformScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }
    }

    public class NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder : TransformScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo p_info) : base(p_info)
        {
        }
    }

    public abstract class FromBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinder(BindInfo p_info) : base(p_info)
        {
        }

        /// <summary>The instance is the concrete type's component on a new, injected copy of the prefab.</summary>
        public NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefab(Object prefab)
        {
            Info.Prefab = prefab;
            return new NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(Info);
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(BindInfo p_info) : base(p_info)
        {
        }
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(BindInfo p_info) : base(p_info)
        {
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(BindInfo p_info) : base(p_info)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Info.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Info);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(BindInfo p_info) : base(p_info)
        {
        }
    }

    public class ConcreteBinderNonGeneric : FromBinderNonGeneric
    {
        internal ConcreteBinderNonGeneric(BindInfo p_info) : base(p_info)
        {
        }

        public FromBinderNonGeneric To<TConcrete>()
        {
            foreach (var contract in Info.Contracts)
            {
                if (!contract.IsAssignableFrom(typeof(TConcrete)))
                    throw new ZenjectException($"'{typeof(TConcrete)}' does not derive from '{contract}'");
            }

            Info.Concrete = typeof(TConcrete);
            return this;
        }
    }

    public class ConcreteIdBinderNonGeneric : ConcreteBinderNonGeneric
    {
        internal ConcreteIdBinderNonGeneric(BindInfo p_info) : base(p_info)
        {
        }
    }
}
