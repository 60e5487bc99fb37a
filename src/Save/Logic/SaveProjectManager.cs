using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;

namespace ElleLia.Core.Save.Logic
{
    /// <summary>
    /// Owns the save controller and ticks it. The objects of the player's scene, and their
    /// saveable elements, are saved under the objects register: one runtime register each, keyed
    /// by the object's Guid and the register definition.
    /// </summary>
    public class SaveProjectManager : LogicManager<IProjectContainer>, ISaveProjectManager
    {
        #region Variables

        private readonly SaveController _controller;

        #endregion

        #region Properties

        public SaveController Controller => _controller;

        #endregion

        #region Constructor

        public SaveProjectManager(IProjectContainer p_container, SaveFileDefinitionSO p_fileDefinition,
            SaveElementsDatabaseSO p_elementsDatabase, SaveContainerElementRefSO p_objectsReference) : base(p_container)
        {
            _controller = new SaveController(p_fileDefinition, p_elementsDatabase);
            _controller.SubscribeCallbacks(p_objectsReference, SaveObjects, LoadObjects);
        }

        #endregion

        #region Implementation of ITickElement

        public void TickElement() => _controller.Tick();

        #endregion

        #region Methods

        /// <summary>
        /// Runtime registers are rebuilt on every save; slot 0 maps each key to its register.
        /// </summary>
        private void SaveObjects(ISaveRegisterController p_register)
        {
            p_register.RemoveAllRuntimeElements();
            var registerIDs = new Dictionary<string, Guid>();

            foreach (var (key, saveable) in GetSaveables())
            {
                Guid registerID = p_register.CreateRuntimeRegister(saveable.SaveRegisterID);
                registerIDs[key] = registerID;
                p_register.SubscribeRuntimeRegisterSaveCallback(registerID, saveable.Save);
            }

            p_register.SetValue(0u, registerIDs);
        }

        /// <summary>
        /// Objects with no saved register keep their state.
        /// </summary>
        private void LoadObjects(ILoadRegisterController p_register)
        {
            var registerIDs = p_register.GetValue<Dictionary<string, Guid>>(0u);

            foreach (var (key, saveable) in GetSaveables())
            {
                if (registerIDs.TryGetValue(key, out Guid registerID))
                {
                    p_register.SubscribeRuntimeRegisterLoadCallback(registerID, saveable.Load);
                }
            }
        }

        private IEnumerable<(string Key, ISaveable Saveable)> GetSaveables()
        {
            // Parents come before their children, whose world positions are saved; an object with the
            // empty Guid can't be told apart from another, so it is not saved or loaded by its key.
            IObjectContainer[] objects = Container.Player?.Scene.Objects.Where(o => o.Guid != Guid.Empty).OrderBy(Depth).ToArray() ?? Array.Empty<IObjectContainer>();

            foreach (IObjectContainer objectContainer in objects)
            {
                foreach (ISaveable saveable in objectContainer.Elements.OfType<ISaveable>().Prepend(objectContainer as ISaveable))
                {
                    yield return ($"{objectContainer.Guid}/{saveable.SaveRegisterID}", saveable);
                }
            }
        }

        private static int Depth(IObjectContainer p_object)
        {
            var depth = 0;
            for (var parent = p_object.GameObject.transform.parent; parent != null; parent = parent.parent)
            {
                depth++;
            }

            return depth;
        }

        #endregion
    }
}
