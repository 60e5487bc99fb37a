/*
 * Runs save and load passes over a tree of registers and containers described by a save file
 * definition, spreading the work over frames. Callers subscribe save and load callbacks per
 * element, then start an operation with SaveFile, LoadFile or their instance variants. Those calls
 * only push an enumerator, so Tick must be called every frame to step it and to drive the async
 * task dispatcher. An operation gets the file data from SaveFileController, walks containers depth
 * first with an explicit frame stack, and runs the matching callbacks on each register while
 * building fresh metadata. Saves then hand the result back to be written; loads stop after the
 * walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElleLia.Core.Save.Data;
using ElleLia.Utility;
using UnityEngine;
using FileInfo = System.IO.FileInfo;

namespace ElleLia.Core.Save.Logic
{
    using Time = UnityEngine.Time;

    /// <summary>
    /// Owns one save file definition. For an instanced definition that means a directory of named
    /// files; otherwise a single file. Methods built for the other kind return early, and only the
    /// Check helper logs when that happens.
    /// </summary>
    public class SaveController
    {
        /// <summary>
        /// Optional hooks for a single operation, each of which may be left null. Before runs
        /// before the file is read, on saves as well as loads. Progress runs only when the walk
        /// yields for its frame budget. Delayed runs after the walk, even a failed one. The
        /// operation then ends with Success followed by Finish, or with Finish followed by Failed.
        /// </summary>
        public class CallbackArgs
        {
            /// <summary>
            /// Receives overwritten registers divided by registers in the file data, for example 30
            /// of 120 gives 0.25.
            /// </summary>
            public Action<float> ProgressCallback;
            public Action SuccessCallback;
            public Action FailedCallback;
            public Action BeforeLoadCallback;
            public Action DelayedCallback;
            public Action FinishCallback;
        }

        /// <summary>
        /// Save callback for a register declared in a container definition, matched by that
        /// element's guid.
        /// </summary>
        public delegate void SaveCallback(ISaveRegisterController p_register);

        /// <summary>
        /// Container variant: also gets the element's index in its container and the
        /// ParentRegisterDefinition of the register's set definition.
        /// </summary>
        public delegate void SaveContainerCallback(ISaveRegisterController p_register, int p_index, RegisterDefinitionSO p_registerDefinition);

        public delegate void LoadCallback(ILoadRegisterController p_register);

        public delegate void LoadContainerCallback(ILoadRegisterController p_register, int p_index, RegisterDefinitionSO p_registerDefinition);
        
        /// <summary>
        /// Private shapes that let IterateOverRegistersInQueue run save and load through the same
        /// walk, with the save or load invokers passed in.
        /// </summary>
        private delegate void RegisterActionCallback(RegisterController p_register, Guid p_elementGuid);
        
        /// <summary>
        /// For registers created at runtime; the parent register holds their callbacks, looked up
        /// by the runtime element's guid.
        /// </summary>
        private delegate void RuntimeRegisterActionCallback(RegisterController p_register, RegisterController p_parentRegister ,Guid p_runtimeElementGuid);
        
        private delegate void ContainerElementActionCallback(RegisterController p_register, Guid p_elementGuid, int p_indexInContainer);
        
        /// <summary>
        /// The container guid is the metadata guid of the runtime container frame, and it is used
        /// as the key into the parent register's per-container callbacks.
        /// </summary>
        private delegate void RuntimeContainerElementActionCallback(RegisterController p_register, RegisterController p_parentContainer,Guid p_runtimeElementGuid, Guid p_containerGuid, int p_indexInContainer);
        
        /// <summary>
        /// Returns the controller's own list rather than a copy, so RescanForFileInstances and
        /// RemoveFileInstance changes show through to callers.
        /// </summary>
        public List<string> FileInstanceNames => _fileInstanceNames;

        /// <summary>
        /// Runs the async file work started through SaveFileController; it only advances when Tick
        /// calls it.
        /// </summary>
        private readonly SaveAsyncTaskDispatcher _asyncTaskDispatcher;
        private readonly SaveFileDefinitionSO _fileDefinition;
        private readonly SaveElementsDatabaseSO _saveElementsDatabase;
        private readonly List<string> _fileInstanceNames;

        /// <summary>
        /// Stack of running enumerators. The top one is stepped by Tick, and an enumerator yielded
        /// by it is pushed above it until it finishes.
        /// </summary>
        private readonly Stack<IEnumerator> _saveCoroutines;
        
        /// <summary>
        /// Keyed by the definition element guid that metadata stores as ElementGuid; each list
        /// keeps callbacks in subscription order.
        /// </summary>
        private readonly Dictionary<Guid, List<SaveCallback>> _saveRegisterCallbacks;

        private readonly Dictionary<Guid, List<LoadCallback>> _loadRegisterCallbacks;

        /// <summary>
        /// Read by the container invokers but not filled by any method here, so lookups in it find
        /// nothing unless entries are added elsewhere.
        /// </summary>
        private readonly Dictionary<Guid, List<SaveContainerCallback>> _saveContainerCallbacks;
        
        private readonly Dictionary<Guid, List<LoadContainerCallback>> _loadContainerCallbacks;

        public SaveController(SaveFileDefinitionSO p_saveFile, SaveElementsDatabaseSO p_saveElementsDatabase)
        {
            // OperatingDirectory is static, so every controller shares it, and each constructor
            // call resets it to the persistent data path.
            SaveFileController.OperatingDirectory = Application.persistentDataPath;
            _asyncTaskDispatcher = new SaveAsyncTaskDispatcher();
            _saveRegisterCallbacks = new Dictionary<Guid, List<SaveCallback>>(128);
            _loadRegisterCallbacks = new Dictionary<Guid, List<LoadCallback>>(128);
            _saveContainerCallbacks = new Dictionary<Guid, List<SaveContainerCallback>>(128);
            _loadContainerCallbacks = new Dictionary<Guid, List<LoadContainerCallback>>(128);
            _fileDefinition = p_saveFile;
            _saveElementsDatabase = p_saveElementsDatabase;
            _fileInstanceNames = new List<string>(10);
            _saveCoroutines = new Stack<IEnumerator>(10);
            // Fills FileInstanceNames at once for instanced definitions; single-file definitions
            // leave the list empty.
            if (_fileDefinition is InstancedSaveFileDefinitionSO)
            {
                RescanForFileInstances();
            }
        }
        
        /// <summary>
        /// Must be called once per frame. It advances the dispatcher, then steps only the top
        /// enumerator by one step.
        /// </summary>
        public void Tick()
        {
            _asyncTaskDispatcher.Tick();

            if (_saveCoroutines.Count > 0)
            {
                IEnumerator coroutine = _saveCoroutines.Peek();
                // When a nested enumerator ends it is popped and the tick ends, so its parent
                // resumes on the next Tick, one frame later.
                if (!coroutine.MoveNext())
                {
                    _saveCoroutines.Pop();
                    return;
                }

                // A yielded enumerator is run as a sub-step, as Unity coroutines do.
                // IterateOverRegistersInQueue relies on this to run the register walk inside
                // CatchExceptions. Because pushing is LIFO, an operation started while another is
                // waiting runs on top of it first.
                if (coroutine.Current is IEnumerator nextCoroutine)
                {
                    _saveCoroutines.Push(nextCoroutine);
                }
            }
        }

        public bool IsWorkingInBackground()
        {
            // True while any enumerator is on the stack or the dispatcher still has tasks,
            // covering both the walk and the write that follows it.
            return _saveCoroutines?.Count > 0 || _asyncTaskDispatcher.HasTasks();
        }

        /// <summary>
        /// Deletes the single file only; nothing happens for instanced definitions or when the file
        /// is absent.
        /// </summary>
        public void RemoveFile()
        {
            if (_fileDefinition is InstancedSaveFileDefinitionSO)
            {
                return;
            }

            string path = SaveFileController.GetFilepath(_fileDefinition, null);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        
        public void RemoveFileInstance(string p_instanceName)
        {
            if (_fileDefinition is not InstancedSaveFileDefinitionSO)
            {
                return;
            }
            
            // The name leaves the list even when no file exists for it.
            _fileInstanceNames.Remove(p_instanceName);
            string path = SaveFileController.GetFilepath(_fileDefinition, p_instanceName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Always false for instanced definitions; use FileInstanceExist for those.
        /// </summary>
        public bool FileExist()
        {
            if (_fileDefinition is InstancedSaveFileDefinitionSO)
            {
                return false;
            }
            return File.Exists(SaveFileController.GetFilepath(_fileDefinition));
        }
        
        public bool FileInstanceExist(string p_instanceName)
        {
            if (_fileDefinition is not InstancedSaveFileDefinitionSO)
            {
                return false;
            }
            return File.Exists(SaveFileController.GetFilepath(_fileDefinition, p_instanceName));
        }

        /// <summary>
        /// Creates an empty file for the instance, making its directory first if needed. The name
        /// list is not updated here; RescanForFileInstances picks the file up.
        /// </summary>
        public void CreateFileInstance(string p_instanceName)
        {
            if (_fileDefinition is not InstancedSaveFileDefinitionSO)
            {
                return;
            }

            string path = SaveFileController.GetFilepath(_fileDefinition, p_instanceName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create returns an open stream; disposing it closes the handle so later reads
            // and writes can open the file.
            File.Create(path).Dispose();
        }

        /// <summary>
        /// Tries the plain name, then name_0, name_1 and so on. For example, if "slot" and "slot_0"
        /// exist, the result is "slot_1". The check does not branch on the definition kind.
        /// </summary>
        public string GetUniqueFileName(string p_instanceName)
        {
            string newInstanceName = p_instanceName;
            string path = SaveFileController.GetFilepath(_fileDefinition, newInstanceName);
            int index = 0;
            while (File.Exists(path))
            {
                newInstanceName = $"{p_instanceName}_{index}";
                path = SaveFileController.GetFilepath(_fileDefinition, newInstanceName);
                ++index;
            }
            return newInstanceName;
        }

        /// <summary>
        /// TryAdd creates a list the first time a guid is seen. The same callback subscribed twice
        /// is stored twice and runs twice per pass.
        /// </summary>
        public void SubscribeCallbacks(SaveContainerElementRef p_elementReference, SaveCallback p_saveCallback, LoadCallback p_loadCallback)
        {
            _saveRegisterCallbacks.TryAdd(p_elementReference.ElementGuid, new List<SaveCallback>());
            _loadRegisterCallbacks.TryAdd(p_elementReference.ElementGuid, new List<LoadCallback>());
            
            _saveRegisterCallbacks[p_elementReference.ElementGuid].Add(p_saveCallback);
            _loadRegisterCallbacks[p_elementReference.ElementGuid].Add(p_loadCallback);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry, and emptied lists stay in the
        /// dictionaries.
        /// </summary>
        public void UnsubscribeCallbacks(SaveContainerElementRef p_elementReference, SaveCallback p_saveCallback, LoadCallback p_loadCallback)
        {
            if (_saveRegisterCallbacks.TryGetValue(p_elementReference.ElementGuid, out var saveList))
            {
                saveList.Remove(p_saveCallback);
            }

            if (_loadRegisterCallbacks.TryGetValue(p_elementReference.ElementGuid, out var loadList))
            {
                loadList.Remove(p_loadCallback);
            }
        }

        public void IsFileUpToDate(Action<SaveFileStatus> p_callback)
        {
            SaveFileController.CheckIsUpToDate(_asyncTaskDispatcher, _fileDefinition, _saveElementsDatabase, p_callback);
        }

        /// <summary>
        /// For a single-file definition this returns without ever calling p_callback.
        /// </summary>
        public void IsFileInstanceUpToDate(string p_instanceName, Action<SaveFileStatus> p_callback)
        {
            if (_fileDefinition is not InstancedSaveFileDefinitionSO instancedFileDef)
            {
                return;
            }
            
            SaveFileController.CheckIsUpToDate(_asyncTaskDispatcher, instancedFileDef, _saveElementsDatabase, p_callback, p_instanceName);
        }

        /// <summary>
        /// The false argument is the force flag; ForceUpgradeFile passes true for the same call.
        /// </summary>
        public void UpgradeFile(Action p_callback)
        {
            SaveFileController.UpgradeFile(_asyncTaskDispatcher, _fileDefinition, _saveElementsDatabase, false, p_callback);
        }

        public void ForceUpgradeFile(Action p_callback)
        {
            SaveFileController.UpgradeFile(_asyncTaskDispatcher, _fileDefinition, _saveElementsDatabase, true, p_callback);
        }

        public void UpgradeFileInstance(string p_instanceName, Action p_callback)
        {
            if (!CheckIsInstancedFile())
            {
                return;
            }
            SaveFileController.UpgradeFile(_asyncTaskDispatcher, _fileDefinition, _saveElementsDatabase, false, p_callback, p_instanceName);
        }
        
        
        public void ForceUpgradeFileInstance(string p_instanceName, Action p_callback)
        {
            if (!CheckIsInstancedFile())
            {
                return;
            }
            SaveFileController.UpgradeFile(_asyncTaskDispatcher, _fileDefinition, _saveElementsDatabase, true, p_callback, p_instanceName);
        }


        /// <summary>
        /// Only queues the save; nothing runs until Tick. Results arrive through p_callbackArgs.
        /// </summary>
        public void SaveFile(CallbackArgs p_callbackArgs)
        {
            _saveCoroutines.Push(IterateOverRegistersInQueue(InvokeSaveCallbacksOnRegister, InvokeSaveCallbacksOnRuntimeRegister, InvokeSaveContainerCallbacks, InvokeSaveRuntimeContainerCallbacks,
                InvokePostSavedRegisterCallbacks, p_callbackArgs));
        }
        
        public void LoadFile(CallbackArgs p_callbackArgs)
        {
            // p_writeToFile false: the walk fills the registers from the file data, and nothing is
            // written back.
            _saveCoroutines.Push(IterateOverRegistersInQueue(InvokeLoadCallbacksOnRegister, InvokeLoadCallbacksOnRuntimeRegister, InvokeLoadContainerCallbacks, InvokeLoadRuntimeContainerCallbacks,
                InvokePostLoadedRegisterCallbacks, p_callbackArgs, p_writeToFile: false));
        }

        /// <summary>
        /// The instance name reaches SaveFileController as the override file name for both reading
        /// and writing.
        /// </summary>
        public void SaveFileInstance(string p_instanceName, CallbackArgs p_callbackArgs)
        {
            _saveCoroutines.Push(IterateOverRegistersInQueue(InvokeSaveCallbacksOnRegister, InvokeSaveCallbacksOnRuntimeRegister, InvokeSaveContainerCallbacks, InvokeSaveRuntimeContainerCallbacks,
                InvokePostSavedRegisterCallbacks, p_callbackArgs, p_instanceName));
        }
        
        public void LoadFileInstance(string p_instanceName, CallbackArgs p_callbackArgs)
        {
            _saveCoroutines.Push(IterateOverRegistersInQueue(InvokeLoadCallbacksOnRegister, InvokeLoadCallbacksOnRuntimeRegister, InvokeLoadContainerCallbacks, InvokeLoadRuntimeContainerCallbacks,
                InvokePostLoadedRegisterCallbacks, p_callbackArgs, p_instanceName, false));
        }

        /// <summary>
        /// Invoked once per definition register reached by the walk; guids with no subscribers are
        /// skipped.
        /// </summary>
        private void InvokeSaveCallbacksOnRegister(RegisterController p_register, Guid p_elementGuid)
        {
            if (!_saveRegisterCallbacks.TryGetValue(p_elementGuid, out var callbackList))
            {
                return;
            }
            
            
            for (int i = 0; i < callbackList.Count; ++i)
            {
                callbackList[i].Invoke(p_register);
            }
        }
        
        private void InvokeLoadCallbacksOnRegister(RegisterController p_register, Guid p_elementGuid)
        {
            if (!_loadRegisterCallbacks.TryGetValue(p_elementGuid, out var callbackList))
            {
                return;
            }
            
            for (int i = 0; i < callbackList.Count; ++i)
            {
                callbackList[i].Invoke(p_register);
            }
        }

        /// <summary>
        /// Runs the parent's catch-all runtime callbacks first, then the one stored for this
        /// runtime element's guid, if any.
        /// </summary>
        private void InvokeSaveCallbacksOnRuntimeRegister(RegisterController p_register, RegisterController p_parentRegister, Guid p_runtimeElementGuid)
        {
            for (int i = 0; i < p_parentRegister.RuntimeRegisterSaveCallbackList.Count; ++i)
            {
                p_parentRegister.RuntimeRegisterSaveCallbackList[i].Invoke(p_register);
            }

            if (p_parentRegister.RuntimeRegisterSaveCallbacks.TryGetValue(p_runtimeElementGuid, out var callback))
            {
                callback.Invoke(p_register);
            }
        }
        
        private void InvokeLoadCallbacksOnRuntimeRegister(RegisterController p_register, RegisterController p_parentRegister, Guid p_runtimeElementGuid)
        {
            for (int i = 0; i < p_parentRegister.RuntimeRegisterLoadCallbackList.Count; ++i)
            {
                p_parentRegister.RuntimeRegisterLoadCallbackList[i].Invoke(p_register);
            }
            if (p_parentRegister.RuntimeRegisterLoadCallbacks.TryGetValue(p_runtimeElementGuid, out var callback))
            {
                callback.Invoke(p_register);
            }
        }

        /// <summary>
        /// Gives each callback the register, its index in the container and its set definition's
        /// parent register definition.
        /// </summary>
        private void InvokeSaveContainerCallbacks(RegisterController p_register, Guid p_elementGuid, int p_index)
        {
            if (!_saveContainerCallbacks.TryGetValue(p_elementGuid, out var callbackList))
            {
                return;
            }
            
            RegisterDefinitionSO registerDefinition = p_register.SetDefinition.ParentRegisterDefinition;
            for (int i = 0; i < callbackList.Count; ++i)
            {
                callbackList[i].Invoke(p_register, p_index, registerDefinition);
            }
        }
        
        private void InvokeLoadContainerCallbacks(RegisterController p_register, Guid p_elementGuid, int p_index)
        {
            if (!_loadContainerCallbacks.TryGetValue(p_elementGuid, out var callbackList))
            {
                return;
            }
            
            RegisterDefinitionSO registerDefinition = p_register.SetDefinition.ParentRegisterDefinition;
            for (int i = 0; i < callbackList.Count; ++i)
            {
                callbackList[i].Invoke(p_register, p_index, registerDefinition);
            }
        }

        /// <summary>
        /// Same order as the runtime register invoker: catch-all list first, then the callback
        /// keyed by the container's guid.
        /// </summary>
        private void InvokeSaveRuntimeContainerCallbacks(RegisterController p_register, RegisterController p_parentRegister, Guid p_elementGuid, Guid p_containerGuid, int p_index)
        {
            RegisterDefinitionSO registerDefinition = p_register.SetDefinition.ParentRegisterDefinition;
            for (int i = 0; i < p_parentRegister.RuntimeContainerSaveCallbackList.Count; ++i)
            {
                p_parentRegister.RuntimeContainerSaveCallbackList[i].Invoke(p_register, p_index, registerDefinition);
            }

            if (p_parentRegister.RuntimeContainerSaveCallbacks.TryGetValue(p_containerGuid, out var callback))
            {
                callback.Invoke(p_register, p_index, registerDefinition);
            }
        }
        
        private void InvokeLoadRuntimeContainerCallbacks(RegisterController p_register, RegisterController p_parentRegister, Guid p_elementGuid, Guid p_containerGuid, int p_index)
        {
            RegisterDefinitionSO registerDefinition = p_register.SetDefinition.ParentRegisterDefinition;
            for (int i = 0; i < p_parentRegister.RuntimeContainerLoadCallbackList.Count; ++i)
            {
                p_parentRegister.RuntimeContainerLoadCallbackList[i].Invoke(p_register, p_index, registerDefinition);
            }
            
            if (p_parentRegister.RuntimeContainerLoadCallbacks.TryGetValue(p_containerGuid, out var callback))
            {
                callback.Invoke(p_register, p_index, registerDefinition);
            }
        }
        
        /// <summary>
        /// Runs after a register's whole runtime subtree has been walked, because the walk calls it
        /// when that register's frame is popped.
        /// </summary>
        private void InvokePostSavedRegisterCallbacks(RegisterController p_register)
        {
            for (int i = 0; i < p_register.PostSavedCallbackList.Count; ++i)
            {
                p_register.PostSavedCallbackList[i].Invoke();
            }
        }
        
        private void InvokePostLoadedRegisterCallbacks(RegisterController p_register)
        {
            for (int i = 0; i < p_register.PostLoadCallbackList.Count; ++i)
            {
                p_register.PostLoadCallbackList[i].Invoke();
            }
        }

        /// <summary>
        /// The body of every save or load operation, stepped by Tick. The steps are: Before hook,
        /// wait for file data, walk, Delayed hook, then either write through FinishOperating or
        /// report straight away.
        /// </summary>
        private IEnumerator IterateOverRegistersInQueue(RegisterActionCallback p_registerAction, RuntimeRegisterActionCallback p_runtimeRegisterAction, ContainerElementActionCallback p_containerCallback, 
            RuntimeContainerElementActionCallback p_runtimeContainerCallback, Action<RegisterController> p_postRegisterActionCallback, CallbackArgs p_callbackArgs, string p_overrideFilename = null, 
            bool p_writeToFile = true)
        {
            SaveFileController.OperatingFileData fileData = null;
            bool thrownException = false;
            // A failure here is only recorded; the file is still opened and walked, and the flag
            // turns the result into failure afterwards.
            InvokingAction(p_callbackArgs?.BeforeLoadCallback, "Before Operate", () => thrownException = true);
            // Asynchronous: the callback sets fileData from a dispatcher task, which only runs
            // while Tick keeps ticking the dispatcher.
            SaveFileController.StartOperating(_asyncTaskDispatcher, _fileDefinition, (p_data) => fileData = p_data, p_overrideFilename);
            while (fileData == null)
            {
                yield return null;
            }
            // Yielding an enumerator makes Tick push it and run the walk until it finishes before
            // this method continues. Exceptions inside the walk and failures it reports set the
            // same flag.
            yield return CatchExceptions(InvokeActionOnContainer(fileData, p_registerAction, p_runtimeRegisterAction, p_containerCallback, p_runtimeContainerCallback, p_postRegisterActionCallback, p_callbackArgs?.ProgressCallback, () => thrownException = true), () => thrownException = true);

            InvokingAction(p_callbackArgs?.DelayedCallback, "Delayed Action Callback", () => thrownException = true);
            // Any failure ends the operation without writing, calling Finish then Failed.
            if (thrownException)
            {
                p_callbackArgs?.FinishCallback?.SafeInvoke();
                p_callbackArgs?.FailedCallback?.SafeInvoke();
                yield break;
            }

            if (p_writeToFile)
            {
                // The write is asynchronous; the operation's enumerator ends now, while the
                // dispatcher completes the write and then calls one of the two lambdas.
                SaveFileController.FinishOperating(_asyncTaskDispatcher, _fileDefinition, _saveElementsDatabase, fileData, () =>
                {
                    p_callbackArgs?.SuccessCallback?.SafeInvoke();
                    p_callbackArgs?.FinishCallback?.SafeInvoke();
                }, p_overrideFilename, () =>
                {
                    p_callbackArgs?.FinishCallback?.SafeInvoke();
                    p_callbackArgs?.FailedCallback?.SafeInvoke();
                });
            }
            else
            {
                // Loads report success right after the walk, because no write is needed.
                p_callbackArgs?.SuccessCallback?.SafeInvoke();
                p_callbackArgs?.FinishCallback?.SafeInvoke();
            }
        }
        
        /// <summary>
        /// Steps the walk and reports an exception thrown anywhere in it, outside its own try
        /// block too, so the operation ends as failed instead of writing a partial tree.
        /// </summary>
        private static IEnumerator CatchExceptions(IEnumerator p_routine, Action p_exception)
        {
            while (true)
            {
                try
                {
                    // C# does not allow yield return inside a try block that has a catch clause,
                    // so only MoveNext is guarded and the value is yielded below.
                    if (!p_routine.MoveNext())
                    {
                        yield break;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Unhanded exception thrown while walking the registers!!");
                    Debug.LogException(e);
                    p_exception.Invoke();
                    yield break;
                }

                yield return p_routine.Current;
            }
        }

        private void InvokingAction(Action p_actionCallback, string p_actionName, Action p_failedCallback)
        {
            // SafeInvoke returning false marks a failed hook; the name only labels the log
            // message.
            if (!p_actionCallback.SafeInvoke(true))
            {
                Debug.LogError($"Unhanded exception thrown on invoking {p_actionName}!!");
                p_failedCallback.Invoke();
            }
        }

        /// <summary>
        /// Walks the container tree depth first. Each RegisterStack frame holds the children of one
        /// container or register plus a cursor. Along the way it builds new metadata that replaces
        /// the file's base metadata and records each visited register in OverwrittenRegisters for
        /// FinishOperating.
        /// </summary>
        private IEnumerator InvokeActionOnContainer(SaveFileController.OperatingFileData p_fileData, RegisterActionCallback p_registerAction,
            RuntimeRegisterActionCallback p_runtimeRegisterAction, 
            ContainerElementActionCallback p_containerCallback, RuntimeContainerElementActionCallback p_runtimeContainerCallback, Action<RegisterController> p_postRegisterActionCallback,
            Action<float> p_progressCallback, Action p_exception)
        {
            // The metadata read from the file is kept aside to match elements to their stored
            // data, while the file gets a fresh tree built during this walk.
            SaveElementMetadata loadedMetadata = p_fileData.FileData.BaseElementMetadata;
            Stack<RegisterStack> containers = new Stack<RegisterStack>(128);
            
            // The base container has no parent register and is never runtime created, so
            // RuntimeCreated false flows to every definition element beneath it.
            SaveElementMetadata baseMetadata = new SaveElementMetadata(_fileDefinition.BaseContainer.Version, _saveElementsDatabase.ContainerToGuid[_fileDefinition.BaseContainer], false, Guid.Empty, Guid.Empty);
            p_fileData.FileData.BaseElementMetadata = baseMetadata;
            containers.Push(CreateStack(new RegisterStack.StackElement
                                        {
                                            Metadata = baseMetadata, 
                                            LoadedMetadata = loadedMetadata,
                                            ContainerDefinition = _fileDefinition.BaseContainer
                                        }, p_fileData));
            
            // Per-frame budget in seconds, checked only after each register, so one slow callback
            // can still overrun it.
            const float maxSingleFrameExecutionTime = 0.85f;
            double startTime = Time.realtimeSinceStartupAsDouble;
            while (containers.Count > 0)
            {
                RegisterStack currentContainer = containers.Peek();
                // A finished frame is dropped. A register frame (one without a container
                // definition) then fires its post-callback on the register that owns it.
                if (currentContainer.Index >= currentContainer.Elements.Count)
                {
                    containers.Pop();
                    if (!currentContainer.IsContainer)
                    {
                        p_postRegisterActionCallback.Invoke(currentContainer.LastParentRegister);
                    }

                    continue;
                }

                RegisterStack.StackElement currentElement = currentContainer.Elements[currentContainer.Index];
                // Null entries are stepped over.
                if (currentElement == null)
                {
                    currentContainer.Index++;
                    continue;
                }

                // The cursor advances before the child frame is processed, so the walk resumes at
                // the next sibling once that frame pops.
                if (currentElement.IsContainer)
                {
                    containers.Push(CreateStack(currentElement, p_fileData));
                    currentContainer.Index++;
                    continue;
                }

                try
                {
                    // RuntimeCreated is inherited from the parent metadata, so registers inside a
                    // runtime-created container also take this branch.
                    if (currentElement.Metadata.RuntimeCreated)
                    {
                        // The parent frame appends one metadata entry per frame element in the
                        // same order, so Index selects this element's own entry.
                        p_runtimeRegisterAction.Invoke(currentElement.RegisterController, currentContainer.LastParentRegister,currentContainer.ParentMetadata.SubElements[currentContainer.Index].ElementGuid);
                        // A container frame adds the container callback after the register
                        // callback; registers listed directly under a register get only the first.
                        if (currentContainer.IsContainer)
                        {
                            p_runtimeContainerCallback.Invoke(currentElement.RegisterController, currentContainer.LastParentRegister, currentElement.Metadata.ElementGuid, currentContainer.ParentMetadata.ElementGuid, currentContainer.Index);
                        }
                    }
                    else
                    {
                        p_registerAction.Invoke(currentElement.RegisterController, currentElement.Metadata.ElementGuid);
                        if (currentContainer.IsContainer)
                        {
                            p_containerCallback.Invoke(currentElement.RegisterController, currentElement.Metadata.ElementGuid, currentContainer.Index);
                        }   
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError($"Unhanded exception thrown on invoking register callback!!");
                    Debug.LogException(e);
                    // For a register element this reads its definition's IgnoreExceptions. If that
                    // is false, the walk stops and reports failure, and the frames left on the
                    // stack are abandoned.
                    if (!(currentElement.RegisterController?.Definition.IgnoreExceptions ?? currentElement.ContainerDefinition.IgnoreExceptions))
                    {
                        p_exception.Invoke();
                        break;
                    }
                    // Ignoring an exception drops the whole frame: this element's later siblings,
                    // its own children and the frame's post-callback are all skipped.
                    containers.Pop();
                    continue;
                }
                
                // Lets a register hold the walk open across frames until CanProceed returns true.
                // The time budget is not reset while waiting.
                while (!currentElement.RegisterController.CanProceed())
                {
                    Debug.Log("waiting");
                    yield return null;
                }

                // Marks the register as visited for FinishOperating and counts toward progress.
                p_fileData.OverwrittenRegisters.Add(currentElement.RegisterController);
                if (Time.realtimeSinceStartupAsDouble - startTime > maxSingleFrameExecutionTime)
                {
                    p_progressCallback?.Invoke((float) p_fileData.OverwrittenRegisters.Count / p_fileData.RegistersData.Count);
                    yield return null;
                    startTime = Time.realtimeSinceStartupAsDouble;
                }

                // The register's runtime elements are pushed as the next frame, so they are
                // handled before its next sibling.
                containers.Push(CreateStack(currentElement, p_fileData));

                currentContainer.Index++;
            }
        }
        
        /// <summary>
        /// A container parent yields a frame of definition elements; a register parent yields a
        /// frame of its runtime elements. Only container frames get a ContainerDefinition, which is
        /// what RegisterStack.IsContainer tests.
        /// </summary>
        private RegisterStack CreateStack(RegisterStack.StackElement p_parentElement, SaveFileController.OperatingFileData p_fileData)
        {
            return new RegisterStack
            {
                ParentMetadata = p_parentElement.Metadata,
                Elements = p_parentElement.IsContainer ? CreateContainerStack() : CreateParentStack(),
                LastParentRegister = p_parentElement.IsContainer ? p_parentElement.ContainerParentRegister : p_parentElement.RegisterController,
                ContainerDefinition = p_parentElement.IsContainer ?  p_parentElement.ContainerDefinition : null,
                Index = 0
            };

            // Builds one stack element per definition element and appends matching metadata to the
            // parent in the same order, which the walk's index lookup depends on.
            List<RegisterStack.StackElement> CreateContainerStack()
            {
                var newElements = new List<RegisterStack.StackElement>(32);

                List<SaveContainerElement> elements = p_parentElement.ContainerDefinition.GetAllElements();
                // The parent's own node of the loaded tree, so a container used twice finds the data
                // of this instance only.
                SaveElementMetadata loadedElement = p_parentElement.LoadedMetadata;
                for (int i = 0; i < elements.Count; ++i)
                {
                    var element = elements[i];
                    RegisterStack.StackElement stackElement = new RegisterStack.StackElement();
                    newElements.Add(stackElement);
                    // Elements not found in the loaded tree get a new file guid, so
                    // CreateRegisterController finds no stored data and starts them fresh.
                    Guid fileElementGuid = Guid.NewGuid();
                    SaveElementMetadata loadedSaveMetadata = loadedElement?.SubElements.FirstOrDefault(p_metadata =>
                        p_metadata.ElementGuid == element.Guid);
                    if (loadedSaveMetadata != null)
                    {
                        fileElementGuid = loadedSaveMetadata.FileElementGuid;
                    }
                    stackElement.LoadedMetadata = loadedSaveMetadata;
                    if (element.Type == SaveContainerElement.ElementType.REGISTER)
                    {
                        stackElement.RegisterController = CreateRegisterController(element.RegisterDefinition, fileElementGuid, p_fileData);
                        // Register metadata stores the definition's last elements set index as its
                        // version, and its guid comes from the database's register table.
                        stackElement.Metadata = new SaveElementMetadata(element.RegisterDefinition.LastElementsSetIndex, _saveElementsDatabase.RegisterToGuid[element.RegisterDefinition], p_parentElement.Metadata.RuntimeCreated, element.Guid, fileElementGuid);
                        p_parentElement.Metadata.SubElements.Add(stackElement.Metadata);
                    }
                    else
                    {
                        stackElement.ContainerDefinition =  element.SubContainerDefinition;
                        // Nested definition containers pass on their parent's owning register.
                        // Under the base container that register is null.
                        stackElement.ContainerParentRegister = p_parentElement.ContainerParentRegister;
                        stackElement.Metadata = new SaveElementMetadata(element.SubContainerDefinition.Version, _saveElementsDatabase.ContainerToGuid[element.SubContainerDefinition], p_parentElement.Metadata.RuntimeCreated,element.Guid, fileElementGuid);
                        p_parentElement.Metadata.SubElements.Add(stackElement.Metadata);
                    }
                }

                return newElements;
            }

            List<RegisterStack.StackElement> CreateParentStack()
            {
                var newElements = new List<RegisterStack.StackElement>(32);
                
                // Runtime elements use their own guid as both element and file guid. The
                // definition guid is looked up as a register first, then as a container; an
                // element whose definition is in neither gets no frame element and is skipped.
                foreach (RuntimeSubElement element in p_parentElement.RegisterController.Data.RuntimeElementsData)
                {
                    RegisterStack.StackElement stackElement = new RegisterStack.StackElement();
                    // Stored data for runtime elements is matched by the runtime element's own
                    // guid, not by a definition element guid.
                    stackElement.LoadedMetadata = p_parentElement.LoadedMetadata?.SubElements.FirstOrDefault(x => x.ElementGuid == element.Guid);
                    if (_saveElementsDatabase.GuidToRegister.TryGetValue(element.DefinitionGuid, out RegisterDefinitionSO definition))
                    {
                        newElements.Add(stackElement);
                        stackElement.RegisterController = CreateRegisterController(definition, element.Guid, p_fileData);
                        stackElement.Metadata = new SaveElementMetadata(definition.LastElementsSetIndex, element.DefinitionGuid, true, element.Guid, element.Guid);
                        p_parentElement.Metadata.SubElements.Add(stackElement.Metadata);
                    }
                    else if (_saveElementsDatabase.GuidToContainer.TryGetValue(element.DefinitionGuid, out SaveContainerDefinitionSO containerDefinition))
                    {
                        newElements.Add(stackElement);
                        stackElement.ContainerDefinition =  containerDefinition;
                        stackElement.Metadata = new SaveElementMetadata(containerDefinition.Version, element.DefinitionGuid, true, element.Guid, element.Guid);
                        // A runtime container is owned by this register, so its frame treats this
                        // register as the parent whose runtime container callbacks are used.
                        stackElement.ContainerParentRegister = p_parentElement.RegisterController;
                        p_parentElement.Metadata.SubElements.Add(stackElement.Metadata);
                    }
                }

                return newElements;
            }
        }

        /// <summary>
        /// One frame of the walk: the children of a single container or register, the metadata they
        /// are added to, and a cursor.
        /// </summary>
        private class RegisterStack
        {
            public class StackElement
            {
                public SaveElementMetadata Metadata { get; set; }
                public SaveElementMetadata LoadedMetadata { get; set; }
                public RegisterController RegisterController { get; set; }
                public RegisterController ContainerParentRegister { get; set; }
                public SaveContainerDefinitionSO ContainerDefinition { get; set; }
                /// <summary>
                /// A stack element without a register controller is treated as a container.
                /// </summary>
                public bool IsContainer => RegisterController == null;
            }
            public List<StackElement> Elements { get; set; }
            public SaveElementMetadata ParentMetadata { get; set; }
            /// <summary>
            /// The register whose runtime callbacks apply to this frame: the register itself for a
            /// register frame, or a container's owning register.
            /// </summary>
            public RegisterController LastParentRegister { get; set; }
            public SaveContainerDefinitionSO ContainerDefinition { get; set; }
            /// <summary>
            /// Index of the next element to process; once it reaches Elements.Count the frame is
            /// popped.
            /// </summary>
            public int Index { get; set; }

            public bool IsContainer => ContainerDefinition != null;
        }

        /// <summary>
        /// Reuses data read from the file when the file guid matches. Otherwise it creates empty
        /// data from the definition's latest elements set, stored under that guid.
        /// </summary>
        private RegisterController CreateRegisterController(RegisterDefinitionSO p_definition, Guid p_fileElementGuid, SaveFileController.OperatingFileData p_fileData)
        {
            if (!p_fileData.RegistersData.TryGetValue(p_fileElementGuid, out var data))
            {
                data = new RegisterData(p_definition.LatestElementsSet, p_fileElementGuid);
            }
            return new RegisterController(_saveElementsDatabase, p_definition, p_fileData.Filename, data);
        }

        public void RescanForFileInstances()
        {
            if (!CheckIsInstancedFile())
            {
                return;
            }

            // The directory is relative to the shared operating directory and is created if
            // missing, so GetFiles does not fail on first use.
            var operatingDir = new DirectoryInfo(Path.Join(SaveFileController.OperatingDirectory, _fileDefinition.Directory));
            Directory.CreateDirectory(operatingDir.FullName);
            // Newest files come first, ordered by creation time, and the list is rebuilt from
            // scratch on each scan.
            FileInfo[] files = operatingDir.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
            _fileInstanceNames.Clear();
            foreach (FileInfo file in files)
            {
                if (file.Name.EndsWith(_fileDefinition.FileExtension))
                {
                    // Only files ending in the extension count. The stored name is the file name
                    // without that ending.
                    _fileInstanceNames.Add(file.Name.Substring(0, file.Name.Length - _fileDefinition.FileExtension.Length));
                }
            }
        }

        /// <summary>
        /// Unlike the early returns elsewhere, this check logs an error when the definition is not
        /// instanced.
        /// </summary>
        private bool CheckIsInstancedFile()
        {
            if (_fileDefinition is InstancedSaveFileDefinitionSO)
            {
                return true;
            }
            Debug.LogError("File Definition in controller is not instanced");
            return false;
        }
    }
}
