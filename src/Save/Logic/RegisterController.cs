/*
 * Wraps one register's RegisterData and exposes typed reads and writes by element id. It also
 * creates and removes runtime registers and containers inside that data, and registers save, load,
 * post-save and post-load callbacks. Writes replace the stored data with the value that the data's
 * SetValue returns. A shared index cursor lets id-less reads and writes walk consecutive ids after
 * an explicit one. The callback lists and Guid-keyed maps are only stored here and are exposed
 * read-only through internal properties for other code to invoke.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Save.Data;
using ElleLia.Helpers;

namespace ElleLia.Core.Save.Logic
{
    internal class RegisterController : IRegisterController, ILoadRegisterController, ISaveRegisterController
    {
        private readonly SaveElementsDatabaseSO _elementsDatabase;
        private readonly string _saveFileFilename;
        private readonly RegisterDefinitionSO _definition;
        private readonly RegisterElementsVersionSetDefinition _setDefinition;
        private RegisterData _data;
        /// <summary>
        /// Cursor shared by reads and writes: explicit-id calls move it to that id, and id-less
        /// calls advance it by one before using it. It starts at 0, so on a fresh controller the
        /// first id-less call uses id 1.
        /// </summary>
        private uint _prevElementIndex;

        /// <summary>
        /// Unkeyed callbacks are appended, so the same delegate subscribed twice is stored twice.
        /// </summary>
        private readonly List<SaveController.SaveCallback> _runtimeRegisterSaveCallbackList;
        private readonly List<SaveController.LoadCallback> _runtimeRegisterLoadCallbackList;
        private readonly List<SaveController.SaveContainerCallback> _runtimeContainerSaveCallbackList;
        private readonly List<SaveController.LoadContainerCallback> _runtimeContainerLoadCallbackList;

        /// <summary>
        /// Keyed by Guid with one callback per key, so subscribing again with the same Guid
        /// replaces the earlier callback.
        /// </summary>
        private readonly Dictionary<Guid, SaveController.SaveCallback> _runtimeRegisterSaveCallbacks;
        private readonly Dictionary<Guid, SaveController.LoadCallback> _runtimeRegisterLoadCallbacks;
        private readonly Dictionary<Guid, SaveController.SaveContainerCallback> _runtimeContainerSaveCallbacks;
        private readonly Dictionary<Guid, SaveController.LoadContainerCallback> _runtimeContainerLoadCallbacks;

        private readonly List<Action> _postSavedCallbackList;
        private readonly List<Action> _postLoadCallbackList;

        public string SaveFileFilename => this._saveFileFilename;

        public RegisterDefinitionSO Definition => this._definition;
        
        public RegisterElementsVersionSetDefinition SetDefinition => this._setDefinition;

        /// <summary>
        /// Read from the current data, so it follows _data after every SetValue that reassigns it.
        /// </summary>
        internal Guid Guid => this._data.FileElementGuid;

        internal RegisterData Data => this._data;

        public event BoolDelegate? OnCanProceed;

        internal IReadOnlyList<SaveController.SaveCallback> RuntimeRegisterSaveCallbackList => this._runtimeRegisterSaveCallbackList;
        internal IReadOnlyList<SaveController.LoadCallback> RuntimeRegisterLoadCallbackList => this._runtimeRegisterLoadCallbackList;
        internal IReadOnlyList<SaveController.SaveContainerCallback> RuntimeContainerSaveCallbackList => this._runtimeContainerSaveCallbackList;
        internal IReadOnlyList<SaveController.LoadContainerCallback> RuntimeContainerLoadCallbackList => this._runtimeContainerLoadCallbackList;
        
        internal IReadOnlyDictionary<Guid, SaveController.SaveCallback> RuntimeRegisterSaveCallbacks => this._runtimeRegisterSaveCallbacks;
        internal IReadOnlyDictionary<Guid, SaveController.LoadCallback> RuntimeRegisterLoadCallbacks => this._runtimeRegisterLoadCallbacks;
        internal IReadOnlyDictionary<Guid, SaveController.SaveContainerCallback> RuntimeContainerSaveCallbacks => this._runtimeContainerSaveCallbacks;
        internal IReadOnlyDictionary<Guid, SaveController.LoadContainerCallback> RuntimeContainerLoadCallbacks => this._runtimeContainerLoadCallbacks;
        
        internal IReadOnlyList<Action> PostSavedCallbackList => this._postSavedCallbackList;
        internal IReadOnlyList<Action> PostLoadCallbackList => this._postLoadCallbackList;


        internal RegisterController(SaveElementsDatabaseSO p_elementsDatabase,
                                    RegisterDefinitionSO p_definition,
                                    string p_saveFileFilename,
                                    RegisterData p_data)
        {
            this._elementsDatabase = p_elementsDatabase;
            this._saveFileFilename = p_saveFileFilename;
            this._definition = p_definition;
            // The element set is taken once, at construction, so a different set returned later by
            // LatestElementsSet does not reach this controller.
            this._setDefinition = p_definition.LatestElementsSet;
            this._data = p_data;
            this._prevElementIndex = 0;

            this._runtimeRegisterSaveCallbackList = new List<SaveController.SaveCallback>();
            this._runtimeRegisterLoadCallbackList = new List<SaveController.LoadCallback>();
            this._runtimeContainerSaveCallbackList = new List<SaveController.SaveContainerCallback>();
            this._runtimeContainerLoadCallbackList = new List<SaveController.LoadContainerCallback>();

            this._runtimeRegisterSaveCallbacks = new Dictionary<Guid, SaveController.SaveCallback>();
            this._runtimeRegisterLoadCallbacks = new Dictionary<Guid, SaveController.LoadCallback>();
            this._runtimeContainerSaveCallbacks = new Dictionary<Guid, SaveController.SaveContainerCallback>();
            this._runtimeContainerLoadCallbacks = new Dictionary<Guid, SaveController.LoadContainerCallback>();
            
            this._postSavedCallbackList = new List<Action>();
            this._postLoadCallbackList = new List<Action>();
        }

        /// <summary>
        /// With no subscribers the event is null and the result is true. Otherwise the answer comes
        /// from InvokeAllMembers over the subscribed delegates.
        /// </summary>
        public bool CanProceed() => this.OnCanProceed?.InvokeAllMembers() ?? true;
        
        public bool IsCorrectType<T>(uint p_id) => this._data.IsCorrectType<T>(p_id);
        
        public bool ContainsKey<T>(uint p_id) => this._data.ContainsKey<T>(p_id);

        public void SetValue<T>(uint p_id,
                                T          value,
                                bool       p_throwException = true)
        {
            // Recording the id lets a following id-less GetValue or SetValue continue at p_id + 1.
            this._prevElementIndex = p_id;
            // The data's SetValue returns updated data, and the write is kept only because that
            // result is assigned back to _data. p_throwException is passed through unchanged.
            this._data             = this._data.SetValue(p_id, value, p_throwException);
        }

        public T GetValue<T>(uint p_id,
                             bool p_throwException = true)
        {
            this._prevElementIndex = p_id;
            return this._data.GetValue<T>(p_id, p_throwException);
        }

        public void SetValue<T>(T    value,
                                bool p_throwException = true)
        {
            // The increment happens before the write, so after SetValue(5, a) this call writes id
            // 6, and after a further GetValue(6) the next id-less call uses 7.
            this._prevElementIndex++;
            this._data = this._data.SetValue(this._prevElementIndex, value, p_throwException);
        }

        public T GetValue<T>(bool p_throwException = true)
        {
            // Uses the same cursor as the id-less SetValue, so reads and writes can be mixed in
            // one sequence. Ids depend only on call order, so reading back in the order values
            // were written yields the same ids.
            this._prevElementIndex++;
            return this._data.GetValue<T>(this._prevElementIndex, p_throwException);
        }

        /// <summary>
        /// new Guid throws FormatException when the string is not in a GUID format. The parsed Guid
        /// then selects the definition from the database's GuidToRegister, and the method returns
        /// the Guid that CreateNewRuntimeRegister gives back.
        /// </summary>
        public Guid CreateRuntimeRegister(string p_definitionID) => this._data.CreateNewRuntimeRegister(this._elementsDatabase, this._elementsDatabase.GuidToRegister[new Guid(p_definitionID)]);
        
        public Guid CreateRuntimeRegister(RegisterDefinitionSO p_definition) => this._data.CreateNewRuntimeRegister(this._elementsDatabase, p_definition);
        
        /// <summary>
        /// Parses the string the same way as CreateRuntimeRegister, but takes the definition from
        /// GuidToContainer.
        /// </summary>
        public Guid CreateRuntimeContainer(string p_definitionID) => this._data.CreateNewContainerRegister(this._elementsDatabase, this._elementsDatabase.GuidToContainer[new Guid(p_definitionID)]);

        public Guid CreateRuntimeContainer(SaveContainerDefinitionSO p_definition) => this._data.CreateNewContainerRegister(this._elementsDatabase, p_definition);

        public void RemoveRuntimeElement(Guid p_guid) => this._data.RemoveRuntimeElement(p_guid);

        public void RemoveAllRuntimeElements() => this._data.RemoveAllRuntimeElements();

        public void SubscribeRuntimeRegisterSaveCallback(SaveController.SaveCallback p_callback) => this._runtimeRegisterSaveCallbackList.Add(p_callback);

        public void SubscribeRuntimeRegisterLoadCallback(SaveController.LoadCallback p_callback) => this._runtimeRegisterLoadCallbackList.Add(p_callback);

        public void SubscribeRuntimeRegisterSaveCallback(Guid p_guid, SaveController.SaveCallback p_callback) => this._runtimeRegisterSaveCallbacks[p_guid] = p_callback;

        public void SubscribeRuntimeRegisterLoadCallback(Guid p_guid, SaveController.LoadCallback p_callback) => this._runtimeRegisterLoadCallbacks[p_guid] = p_callback;

        public void SubscribeContainerSaveCallback(SaveController.SaveContainerCallback p_callback) => this._runtimeContainerSaveCallbackList.Add(p_callback);

        public void SubscribeContainerLoadCallback(SaveController.LoadContainerCallback p_callback) => this._runtimeContainerLoadCallbackList.Add(p_callback);

        public void SubscribeContainerSaveCallback(Guid p_guid, SaveController.SaveContainerCallback p_callback) => this._runtimeContainerSaveCallbacks[p_guid] = p_callback;

        public void SubscribeContainerLoadCallback(Guid p_guid, SaveController.LoadContainerCallback p_callback) => this._runtimeContainerLoadCallbacks[p_guid] = p_callback;

        /// <summary>
        /// Post-save and post-load actions are plain appends. This class never invokes them itself;
        /// it only exposes them through PostSavedCallbackList and PostLoadCallbackList.
        /// </summary>
        public void SubscribePostSavedCallback(Action p_callback) => this._postSavedCallbackList.Add(p_callback);

        public void SubscribePostLoadedCallback(Action p_callback) => this._postLoadCallbackList.Add(p_callback);
    }
}
