// Small working replacement for Zenject's DiContainer (Extenject, not served on NuGet): bindings by
// contract type, one shared provider per Bind call, AsSingle, WithArguments matched by type, prefab
// components, NonLazy roots, constructor and [Inject] member injection, and lookup in the parent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    public class DiContainer
    {
        private readonly DiContainer _parent;
        private readonly List<BindInfo> _bindings = new List<BindInfo>();

        public DiContainer()
        {
        }

        public DiContainer(DiContainer parent) => _parent = parent;

        internal DiContainer Parent => _parent;

        /// <summary>The context's object, under which new prefab instances are placed.</summary>
        internal Transform DefaultParent { get; set; }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() =>
            new ConcreteIdBinderGeneric<TContract>(AddBinding(typeof(TContract)));

        public ConcreteIdBinderNonGeneric Bind(params Type[] contractTypes) =>
            new ConcreteIdBinderNonGeneric(AddBinding(contractTypes));

        private BindInfo AddBinding(params Type[] p_contracts)
        {
            var info = new BindInfo(p_contracts);
            _bindings.Add(info);
            return info;
        }

        public TContract Resolve<TContract>() => (TContract) Resolve(typeof(TContract));

        public object Resolve(Type contractType)
        {
            if (TryResolve(contractType, out var instance)) return instance;
            throw new ZenjectException($"Unable to resolve '{contractType}'");
        }

        private bool TryResolve(Type p_contract, out object p_instance)
        {
            if (p_contract == typeof(DiContainer))
            {
                p_instance = this;
                return true;
            }

            // When several bindings share the contract, this stub takes the first one added, while
            // Zenject's single Resolve throws on multiple matches.
            var binding = _bindings.FirstOrDefault(b => b.Contracts.Contains(p_contract));
            if (binding != null)
            {
                p_instance = GetInstance(binding);
                return true;
            }

            p_instance = null;
            return _parent != null && _parent.TryResolve(p_contract, out p_instance);
        }

        /// <summary>Every instance bound locally under the contract, in binding order.</summary>
        internal List<T> ResolveAllLocal<T>() =>
            _bindings.Where(b => b.Contracts.Contains(typeof(T))).Select(GetInstance).Cast<T>().Distinct().ToList();

        internal void ResolveNonLazy()
        {
            foreach (var binding in _bindings.Where(b => b.NonLazy).ToArray()) GetInstance(binding);
        }

        private object GetInstance(BindInfo p_binding)
        {
            if (p_binding.Single && p_binding.Instance != null) return p_binding.Instance;

            object instance;
            if (p_binding.Prefab != null)
            {
                // Awake and OnEnable of the copy run here before its members are injected, while
                // Zenject instantiates the prefab inactive and injects it before activating it.
                var go = (GameObject) Object.Instantiate(p_binding.Prefab);
                go.transform.SetParent(DefaultParent, false);
                // A prefab without the concrete component gives null here and nothing throws,
                // whereas Zenject's FromComponentInNewPrefab throws. With AsSingle, a null
                // instance is not cached, so each request makes another copy.
                instance = go.GetComponent(p_binding.Concrete);
                foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>(true))
                    Inject(behaviour, ReferenceEquals(behaviour, instance) ? p_binding.Arguments : Array.Empty<object>());
            }
            else
            {
                instance = Instantiate(p_binding.Concrete, p_binding.Arguments);
            }

            if (p_binding.Single) p_binding.Instance = instance;
            return instance;
        }

        private object Instantiate(Type p_concrete, object[] p_arguments)
        {
            var constructor = p_concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                              ?? throw new ZenjectException($"'{p_concrete}' has no public constructor");
            var unused = p_arguments.ToList();
            var values = constructor.GetParameters().Select(p => Supply(p.ParameterType, unused)).ToArray();
            var instance = constructor.Invoke(values);
            Inject(instance, unused.ToArray());
            return instance;
        }

        /// <summary>Injects the [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object injectable) => Inject(injectable, Array.Empty<object>());

        private void Inject(object p_injectable, object[] p_arguments)
        {
            var unused = p_arguments.ToList();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var field in p_injectable.GetType().GetFields(flags).Where(IsInject))
                field.SetValue(p_injectable, Supply(field.FieldType, unused));
            foreach (var property in p_injectable.GetType().GetProperties(flags).Where(IsInject))
                property.SetValue(p_injectable, Supply(property.PropertyType, unused));
            foreach (var method in p_injectable.GetType().GetMethods(flags).Where(IsInject))
                method.Invoke(p_injectable, method.GetParameters().Select(p => Supply(p.ParameterType, unused)).ToArray());
        }

        private static bool IsInject(MemberInfo p_member) => p_member.IsDefined(typeof(InjectAttribute), true);

        /// <summary>The first unused argument of a fitting type, else a resolved instance.</summary>
        private object Supply(Type p_type, List<object> p_unused)
        {
            var argument = p_unused.FirstOrDefault(p_type.IsInstanceOfType);
            if (argument != null)
            {
                p_unused.Remove(argument);
                return argument;
            }

            return Resolve(p_type);
        }
    }

    internal sealed class BindInfo
    {
        internal readonly Type[] Contracts;
        internal Type Concrete;
        internal bool Single;
        internal bool NonLazy;
        internal object[] Arguments = Array.Empty<object>();
        internal Object Prefab;
        internal object Instance;

        internal BindInfo(Type[] p_contracts)
        {
            Contracts = p_contracts;
            Concrete = p_contracts[0];
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public abstract class InjectAttributeBase : Attribute
    {
    }

    /// <summary>
    /// This attribute has no Optional or Id, unlike Zenject's, so every marked member must resolve
    /// or be filled by an argument, and members can't be told apart by identifier.
    /// </summary>
    public class InjectAttribute : InjectAttributeBase
    {
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface ILateTickable
    {
        void LateTick();
    }

    public interface IFixedTickable
    {
        void FixedTick();
    }
}
