/*
 * A scene manager that routes effect requests to one controller per effect definition. It ticks
 * those controllers, republishes their events and saves and loads them. The constructor fetches
 * the effects database, time manager and save controller from the project. InitializeElement hooks
 * the tick and save callbacks and DisposeElement undoes them. Controllers must be registered
 * through AddEffectsController before effects of their definition can be added. Load discards the
 * current controllers and rebuilds them from saved types.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Time.Logic;
using UnityEngine;

namespace ElleLia.Core.Effects.Logic
{
    public class EffectsSceneManager : LogicManager<ISceneContainer>, IEffectsSceneManager
    {
        public event Action<EffectArgs> OnEffectAdded;
        public event Action<EffectArgs> OnEffectRemoved;
        public event Action<EffectArgs> OnEffectOverriden;

        public EffectsSceneConfigSO Config { get; }

        private readonly EffectsDatabaseSO _database;
        private readonly ITimeProjectManager _timeManager;
        private readonly SaveController _saveController;
        
        /// <summary>
        /// The list keeps tick and save order and the dictionary gives lookup by definition.
        /// AddEffectsController and RemoveEffectsController change both together.
        /// </summary>
        private readonly IList<IEffectsController> _effectsControllers = new List<IEffectsController>();
        /// <summary>
        /// Definitions must be unique across controllers, since Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        private readonly IDictionary<IEffectDefinition, IEffectsController> _lookupControllers = new Dictionary<IEffectDefinition, IEffectsController>();


        public EffectsSceneManager(ISceneContainer p_container, EffectsSceneConfigSO p_config) : base(p_container)
        {
            Config = p_config;
            
            // Uses the first effects database found in the project.
            _database = Container.Project.Databases.GetDatabasesOfType<EffectsDatabaseSO>()[0];
            _timeManager = Container.Project.GetElement<ITimeProjectManager>();
            _saveController = Container.Project.GetElement<ISaveProjectManager>().Controller;
        }

        public void InitializeElement()
        {
            // The custom tick is hooked only when the config asks for it.
            if (Config.UseCustomTick) _timeManager.OnCustomTick += ProcessCustomTick;
            _saveController.SubscribeCallbacks(Config.SaveRef, Save, Load);
        }
        
        /// <summary>
        /// Mirrors InitializeElement, so a disposed scene's manager gets no more ticks or saves.
        /// </summary>
        public void DisposeElement()
        {
            foreach (var effectController in _effectsControllers)
            {
                effectController.Dispose();
            }
            _effectsControllers.Clear();
            _lookupControllers.Clear();
            _timeManager.OnCustomTick -= ProcessCustomTick;
            _saveController.UnsubscribeCallbacks(Config.SaveRef, Save, Load);
        }
        
        public void TickElement()
        {
            // Both tick paths check the config, so only one of them drives Update. This path
            // passes the frame's delta time.
            if (Config.UseCustomTick) return;
            
            foreach (var controller in _effectsControllers)
            {
                controller.Update(UnityEngine.Time.deltaTime);
            }
        }
        
        public void ProcessCustomTick()
        {
            if (!Config.UseCustomTick) return;

            foreach (var controller in _effectsControllers)
            {
                // A custom tick always advances controllers by the time manager's fixed tick
                // interval.
                controller.Update(_timeManager.Config.TimeBetweenTicks);
            }
        }

        /// <summary>
        /// Logs an error and does nothing when no controller is registered for the definition.
        /// Otherwise the controller builds the data and adds it, replacing any effect of that
        /// definition already on the container.
        /// </summary>
        public void AddEffect(IObjectContainer p_container, ICondition[] p_conditions, IEffectDefinition p_effectDefinition, IEffectParameters p_effectParameters)
        {
            var effectsController = GetEffectsController(p_effectDefinition);
            if (effectsController is null)
            {
                Debug.LogError($"Effect type ({p_effectDefinition}) has no registered controller.");
                return;
            }
            
            IEffectData data = effectsController.CreateEffectData(p_container, p_conditions, p_effectParameters);
            effectsController.AddEffectData(data);
        }

        /// <summary>
        /// Finds the effect first, so removing from a container without that effect does nothing.
        /// </summary>
        public void RemoveEffect(IObjectContainer p_container, IEffectDefinition p_effectDefinition)
        {
            var data = GetEffect(p_container, p_effectDefinition);
            if (data is null) return;
            
            var effectsController = GetEffectsController(p_effectDefinition);
            effectsController?.RemoveEffectData(data);
        }

        public bool HasEffect(IObjectContainer p_container, IEffectDefinition p_effectDefinition)
            => GetEffect(p_container, p_effectDefinition) is not null;

        public IEffectData GetEffect(IObjectContainer p_container, IEffectDefinition p_effectDefinition)
        {
            var effectController = GetEffectsController(p_effectDefinition);
            return effectController?.GetEffectData(p_container);
        }

        /// <summary>
        /// Returns at most one effect per controller, in registration order, and an empty array
        /// when none match.
        /// </summary>
        public IEffectData[] GetEffects(IObjectContainer p_container)
        {
            List<IEffectData> effects = new List<IEffectData>();

            foreach (var controller in _effectsControllers)
            {
                var data = controller.GetEffectData(p_container);
                if (data is not null) effects.Add(data);
            }
            
            return effects.ToArray();
        }

        /// <summary>
        /// The same instance registered twice is skipped with a log message. Its events are
        /// forwarded through this manager's events.
        /// </summary>
        public void AddEffectsController(IEffectsController p_effectsController)
        {
            if (_effectsControllers.Contains(p_effectsController))
            {
                Debug.Log($"Effect controller ({p_effectsController}) is already registered.");
                return;
            }

            _effectsControllers.Add(p_effectsController);
            _lookupControllers.Add(p_effectsController.Definition, p_effectsController);

            p_effectsController.OnEffectAdded += PublishOnEffectAdded;
            p_effectsController.OnEffectRemoved += PublishOnEffectRemoved;
            p_effectsController.OnEffectOverriden += PublishOnEffectOverriden;
        }

        public void RemoveEffectsController(IEffectsController p_effectsController)
        {
            if (!_effectsControllers.Contains(p_effectsController))
                return;

            _effectsControllers.Remove(p_effectsController);
            _lookupControllers.Remove(p_effectsController.Definition);

            p_effectsController.OnEffectAdded -= PublishOnEffectAdded;
            p_effectsController.OnEffectRemoved -= PublishOnEffectRemoved;
            p_effectsController.OnEffectOverriden -= PublishOnEffectOverriden;
        }

        public IEffectsController GetEffectsController(IEffectDefinition p_effectDefinition)
        {
            // Dictionary lookups throw on a null key, so a null definition returns null here.
            if (p_effectDefinition == null) return null;
            if (!_lookupControllers.ContainsKey(p_effectDefinition))
                return null;


            return _lookupControllers[p_effectDefinition];
        }

        private void PublishOnEffectAdded(EffectArgs p_args) => OnEffectAdded?.Invoke(p_args);
        private void PublishOnEffectRemoved(EffectArgs p_args) => OnEffectRemoved?.Invoke(p_args);
        private void PublishOnEffectOverriden(EffectArgs p_args) => OnEffectOverriden?.Invoke(p_args);
        
                
        /// <summary>
        /// Runtime registers from an earlier save are cleared first. Each controller gets a runtime
        /// register built from the shared base controller register, and its own Save runs later
        /// through the callback. Slot 0 maps each register id to the controller type, which Load
        /// uses to recreate it.
        /// </summary>
        public void Save(ISaveRegisterController p_register)
        {
            Dictionary<System.Guid, System.Type> controllerRegisters = new Dictionary<System.Guid, System.Type>();
            p_register.RemoveAllRuntimeElements();

            for (int i = 0; i < _effectsControllers.Count; i++)
            {
                IEffectsController controller = _effectsControllers[i];
                
                var controllerRegister = _database.SaveRegisters.BaseEffectControllerRegister;
                System.Guid controllerRegisterID = p_register.CreateRuntimeRegister(controllerRegister);
                // The callback captures this iteration's controller, so each register saves its
                // own controller.
                p_register.SubscribeRuntimeRegisterSaveCallback(controllerRegisterID, (register) => controller.Save(register, _database));

                controllerRegisters[controllerRegisterID] = _effectsControllers[i].GetType();
            }
            
            p_register.SetValue(0, controllerRegisters);
        }
        
        public void Load(ILoadRegisterController p_register)
        {
            // Existing controllers are disposed first, which removes their effects normally before
            // the restored ones are added.
            foreach (var controller in _effectsControllers)
            {
                controller.Dispose();
            }
            _effectsControllers.Clear();
            _lookupControllers.Clear();

            var controllerRegisters = p_register.GetValue<Dictionary<System.Guid, System.Type>>(0);
            foreach (var registerEntry in controllerRegisters)
            {
                System.Type controllerType = registerEntry.Value;

                p_register.SubscribeRuntimeRegisterLoadCallback(registerEntry.Key, (register) =>
                {
                    // Each saved controller type needs a public constructor that accepts the scene
                    // container as its one argument.
                    IEffectsController controller = (IEffectsController)Activator.CreateInstance(controllerType, Container);
                    controller.Load(register, _database, Container.Project);
                    // A controller whose definition did not load is skipped.
                    if (controller.Definition is null) return;
                    AddEffectsController(controller);
                });
            }
        }
    }
}
