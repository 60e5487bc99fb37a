/*
 * A generic base controller that owns every active effect of one definition. AddEffectData keeps
 * at most one effect per container, replacing an existing one through a normal removal. It then
 * activates the new effect's conditions. Update removes effects whose conditions are met, and the
 * OnAdd, OnOverride and OnRemove hooks let subclasses apply and undo each effect's changes. Save
 * writes the definition id and one runtime register per effect. Load recreates each effect from
 * its stored type and adds it only once the whole load has finished.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia.Core.Effects.Logic
{
    public abstract class EffectsController<TEffectData, TDefinition> : IEffectsController where TEffectData : class, IEffectData where TDefinition : class, IEffectDefinition
    {
        public event System.Action<EffectArgs> OnEffectAdded;
        public event System.Action<EffectArgs> OnEffectRemoved;
        public event System.Action<EffectArgs> OnEffectOverriden;
        
        /// <summary>
        /// Set by the constructor or by Load from the database. It stays null after a Load whose id
        /// is not found.
        /// </summary>
        protected TDefinition _definition;
        public TDefinition Definition => _definition;
        IEffectDefinition IEffectsController.Definition => Definition;


        protected readonly IList<TEffectData> _datas = new List<TEffectData>();
        /// <summary>
        /// Filled only during Update and emptied before Update returns. Save skips any data still
        /// listed here.
        /// </summary>
        protected readonly IList<TEffectData> _datasToRemove = new List<TEffectData>();

        /// <summary>
        /// True while Load adds a restored effect, whose change is already in the saved values.
        /// </summary>
        protected bool _isLoading;


        protected EffectsController(TDefinition p_definition)
        {
            _definition = p_definition;
        }

        /// <summary>
        /// Leaves the definition null until Load assigns it.
        /// </summary>
        protected EffectsController() {}

        public abstract IEffectData CreateEffectData(IObjectContainer p_container, ICondition[] p_conditions, IEffectParameters p_effectParameters);

        /// <summary>
        /// Walks from the end because each RemoveEffectData call shrinks _datas; walking forward
        /// would skip entries.
        /// </summary>
        public virtual void Dispose()
        {
            // Each effect is removed as usual, so its changes are undone and its conditions stop.
            for (int i = _datas.Count - 1; i >= 0; i--)
            {
                RemoveEffectData(_datas[i]);
            }

            _datas.Clear();
            _datasToRemove.Clear();
        }

        public void AddEffectData(IEffectData p_data)
        {
            // Data of another effect type is ignored without any event.
            if (p_data is not TEffectData data) return;

            // Override handle
            if (GetEffectData(p_data.Container) is TEffectData currentEffectData)
            {
                // Replacing goes through a normal removal, so listeners see a removed event for
                // the old effect, then the overriden and added events for the new one.
                RemoveEffectData(currentEffectData);
                // Runs after the old effect's OnRemove and condition deactivation, and before the
                // new effect's OnAdd.
                OnOverride(currentEffectData, data);
                OnEffectOverriden?.Invoke(new EffectArgs {Controller = this, Data = data});
            }

            _datas.Add(data);
            OnAdd(data);
            OnEffectAdded?.Invoke(new EffectArgs
            {
                Controller = this,
                Data = data
            });

            // Conditions start only after OnAdd and the added event. With no conditions, the
            // effect is removed at once, so listeners see an added event followed by a removed
            // event.
            ActivateConditions(data);
        }
        
        /// <summary>
        /// Only ActivateConditions passes true, marking a removal caused by an effect with no
        /// conditions.
        /// </summary>
        public void RemoveEffectData(IEffectData p_data) => RemoveEffectData(p_data, false);

        private void RemoveEffectData(IEffectData p_data, bool p_autoRemoved)
        {
            if (p_data is not TEffectData data) return;

            // Order matters to subclasses: the list drops the data, then OnRemove runs, the
            // removed event fires, and the conditions are deactivated last.
            _datas.Remove(data);
            OnRemove(data, p_autoRemoved);
            OnEffectRemoved?.Invoke(new EffectArgs
            {
                Controller = this,
                Data = data
            });
            DeactivateConditions(data);
        }

        protected void ActivateConditions(TEffectData data)
        {
            if (data.Conditions is null || data.Conditions.Length <= 0)
            {
                RemoveEffectData(data, true);
                return;
            }

            for (int i = 0; i < data.Conditions.Length; i++)
            {
                data.Conditions[i].Activate(data.Container);
            }
        }

        protected void DeactivateConditions(TEffectData data)
        {
            // A null array is skipped and an empty array loops zero times.
            if (data.Conditions is null) return;

            for (int i = 0; i < data.Conditions.Length; i++)
            {
                data.Conditions[i].Deactivate(data.Container);
            }
        }

        /// <summary>
        /// An effect is due for removal when all of its conditions are met, or as soon as any met
        /// condition is a key condition. For example, with 3 conditions and 2 met non-key ones, the
        /// counter is 2 and the effect stays. A met key condition sets the counter to 3 and the
        /// effect goes. Removals are collected first so _datas is not changed while it is being
        /// iterated.
        /// </summary>
        public virtual void Update(float p_deltaTime)
        {
            bool changed = false;
            for (int i = 0; i < _datas.Count; i++)
            {
                IEffectData effectData = _datas[i];

                int metCounter = 0;
                for (int j = 0; j < effectData.Conditions.Length; j++)
                {
                    if (effectData.Conditions[j].IsMet)
                    {
                        if (effectData.Conditions[j].KeyCondition)
                        {
                            metCounter = effectData.Conditions.Length; // HACK for stop counting
                            break;
                        }
                        metCounter++;
                    }
                }
                if (metCounter == effectData.Conditions.Length)
                {
                    if (!changed) changed = true;
                    _datasToRemove.Add(_datas[i]);
                }
            }

            if (!changed) return;

            // Removed in reverse order of detection, each through the normal removal path with its
            // events.
            for (int i = _datasToRemove.Count - 1; i >= 0; i--)
            {
                RemoveEffectData(_datasToRemove[i]);
            }
            _datasToRemove.Clear();
        }
        
        /// <summary>
        /// Compares containers by reference and returns the first match, or null if there is none.
        /// </summary>
        public IEffectData GetEffectData(IObjectContainer p_container)
        {
            foreach (var data in _datas)
            {
                if (data.Container == p_container)
                {
                    return data;
                }
            }

            return null;
        }

        protected virtual void OnAdd(TEffectData p_data) {}
        protected virtual void OnOverride(TEffectData p_currentData, TEffectData p_newData) {}
        protected virtual void OnRemove(TEffectData p_data, bool p_autoRemoved) {}


        /// <summary>
        /// Runtime registers from an earlier save are cleared first. Each effect gets a register
        /// chosen by its runtime type, and its own Save runs later through the callback. Slot 0
        /// holds the definition id. Slot 1 maps each register id to the data type that Load will
        /// instantiate.
        /// </summary>
        public void Save(ISaveRegisterController p_register, EffectsDatabaseSO p_effectsDatabase)
        {
            Dictionary<System.Guid, System.Type> dataRegisters = new Dictionary<System.Guid, System.Type>();
            p_register.RemoveAllRuntimeElements();

            var dataSaveRegisters = p_effectsDatabase.SaveRegisters.DataRegisters;
            for (int i = 0; i < _datas.Count; i++)
            {
                if (_datasToRemove.Contains(_datas[i])) continue;
                
                TEffectData data = _datas[i];

                var dataRegister = dataSaveRegisters.GetRegisterByType(data.GetType());
                System.Guid dataRegisterID = p_register.CreateRuntimeRegister(dataRegister);
                // The callback captures this iteration's data, so each register saves its own
                // effect.
                p_register.SubscribeRuntimeRegisterSaveCallback(dataRegisterID, (register) => data.Save(register, p_effectsDatabase));

                dataRegisters[dataRegisterID] = _datas[i].GetType();
            }

            p_register.SetValue(0, Definition.ElementID);
            p_register.SetValue(1, dataRegisters);
        }
        
        
        public void Load(ILoadRegisterController p_register, EffectsDatabaseSO p_effectsDatabase, IProjectContainer p_container)
        {
            // The definition is restored from the database by id; a failed cast or unknown id
            // leaves it null, loading stops and the scene manager skips this controller.
            _definition = p_effectsDatabase.GetElementByID(p_register.GetValue<UintID>(0), false) as TDefinition;

            // Read before the null check, so slot 1 is consumed even when loading stops.
            var effectDataRegisters = p_register.GetValue<Dictionary<System.Guid, System.Type>>(1);

            if (_definition is null)
            {
                Debug.LogError("Loaded somehow wrong definition ;-;");
                return;
            }

            // When each runtime register loads, an effect of the stored type is created and
            // loaded. It is added only in the post-load callback, after the rest of the load has
            // run.
            foreach (var registerEntry in effectDataRegisters)
            {
                System.Type dataType = registerEntry.Value;
                p_register.SubscribeRuntimeRegisterLoadCallback(registerEntry.Key, (register) =>
                {
                    // Activator.CreateInstance(Type) needs a parameterless constructor on every
                    // saved effect data type.
                    IEffectData dataInstance = (IEffectData)System.Activator.CreateInstance(dataType);
                    dataInstance.Load(register, p_effectsDatabase, p_container);
                    p_register.SubscribePostLoadedCallback(() => 
                    {
                        _isLoading = true;
                        AddEffectData(dataInstance);
                        _isLoading = false;
                    });
                });
            }
        }
    }
}
