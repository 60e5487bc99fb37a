using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Example;
using UnityEngine;
using Xunit;

namespace ElleLia.Core.Tests.Save
{
    public class SaveTests
    {
        private SaveContainerElementRefSO _values;
        private RegisterDefinitionSO _valuesRegister;
        private RegisterDefinitionSO _childRegister;

        /// <summary>Starts the game with its save folder in a new temporary folder.</summary>
        internal static Game Start(Action<Game> p_setup = null)
        {
            // A new folder on every start, so no test reads a save file left by another.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ElleLia.Tests", Guid.NewGuid().ToString("N"));
            return Game.Start(p_setup);
        }

        /// <summary>Steps frames until the save controller has nothing left to do.</summary>
        internal static void Finish(Game p_game, SaveController p_controller)
        {
            // Capped at 2000 frames; the sleep gives background work time between frames.
            for (var i = 0; i < 2000 && p_controller.IsWorkingInBackground(); i++)
            {
                p_game.Step();
                Thread.Sleep(1);
            }

            // Fails here instead of hanging when the cap is reached with work still pending.
            Assert.False(p_controller.IsWorkingInBackground());
        }

        /// <summary>The game with a "Values" register (int, bool, string) in its file, and a "Child" register for runtime use.</summary>
        private Game StartWithValues(SaveFileDefinitionSO p_file = null)
        {
            return Start(g =>
            {
                if (p_file != null) g.SaveLayout.UseFile(p_file);
                // Element indices are 0 Count (int), 1 Flag (bool) and 2 Name (string); tests read
                // them by these indices.
                _valuesRegister = g.SaveLayout.Register("Values", Guid.NewGuid().ToString(), ("Count", typeof(int)), ("Flag", typeof(bool)), ("Name", typeof(string)));
                // Child is not added to the base container; it is used only through
                // CreateRuntimeRegister.
                _childRegister = g.SaveLayout.Register("Child", Guid.NewGuid().ToString(), ("Value", typeof(int)));
                _values = g.SaveLayout.AddToBase(_valuesRegister);
            });
        }

        private static string FilePath(string p_name = "game.bsf") => Path.Combine(Application.persistentDataPath, "Saves", p_name);

        [Fact]
        public void SaveWritesTheGzippedDataThenTheFormatIndex()
        {
            using var game = Start();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var calls = new List<string>();

            save.SaveFile(new SaveController.CallbackArgs
            {
                BeforeLoadCallback = () => calls.Add("before"), DelayedCallback = () => calls.Add("delayed"),
                SuccessCallback = () => calls.Add("success"), FinishCallback = () => calls.Add("finish")
            });
            Finish(game, save);
            var bytes = File.ReadAllBytes(FilePath());

            // Callback order for a successful save.
            Assert.Equal(new[] {"before", "delayed", "success", "finish"}, calls);
            // 0x1F 0x8B opens gzip data; the last four bytes hold the format index as an int32 in
            // the machine's byte order, here 0.
            Assert.Equal(new byte[] {0x1F, 0x8B}, bytes.Take(2));
            Assert.Equal(0, BitConverter.ToInt32(bytes, bytes.Length - 4));
            Assert.True(save.FileExist());
            save.RemoveFile();
            Assert.False(save.FileExist());
        }

        [Fact]
        public void ObjectStateIsSavedAndLoadedBack()
        {
            using var game = Start();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var backpack = GameObject.Find("Backpack");
            backpack.transform.position = new Vector3(1, 3, 3);
            save.SaveFile(null);
            Finish(game, save);

            // Rotation, player position and the active flag all change after the save; the load
            // must restore each one.
            backpack.transform.rotation = Quaternion.Euler(0, 90, 0);
            game.Player.transform.position = new Vector3(9, 9, 9);
            backpack.SetActive(false);
            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(new Vector3(1, 3, 3), backpack.transform.position);
            Assert.Equal(Quaternion.identity, backpack.transform.rotation);
            Assert.Equal(Vector3.zero, game.Player.transform.position);
            Assert.True(backpack.activeSelf);
            Assert.True(game.Project.Player.IsEnabled);
        }

        [Fact]
        public void ObjectsWithoutAGuidAreNotSaved()
        {
            using var game = Start();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var crate = GameObject.Find("Crate");
            save.SaveFile(null);
            Finish(game, save);

            // Crate has no guid, so it stays at zero. The spawned object was not in the save, so
            // it keeps its new position.
            crate.transform.position = Vector3.zero;
            var spawned = game.Scene.InstantiatePrefab(game.SpawnPrefab, new Vector3(7, 0, 7), Quaternion.identity, null);
            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(new Vector3(7, 0, 7), spawned.transform.position);
            Assert.Equal(Vector3.zero, crate.transform.position);
        }

        [Fact]
        public void ASaveMadeInOneLaunchLoadsInTheNext()
        {
            SaveContainerElementRefSO hero = null;
            // A fixed id, not a new Guid, so the second launch's register matches the one the
            // first launch wrote.
            void Setup(Game g) => hero = g.SaveLayout.AddToBase(g.SaveLayout.Register("Hero", "3f2a9c1e-5b7d-4e8f-9a1b-2c3d4e5f6a7b", ("Level", typeof(int)), ("Name", typeof(string))));
            using (var first = Start(Setup))
            {
                var firstSave = first.Project.GetElement<ISaveProjectManager>().Controller;
                firstSave.SubscribeCallbacks(hero, r => { r.SetValue(0u, 42); r.SetValue(1u, "Aria"); }, r => { });
                first.Player.transform.position = new Vector3(4, 0, 4);
                first.Barn.PublishOnProcess();
                firstSave.SaveFile(null);
                Finish(first, firstSave);
            }

            // Game.Start, not Start: the data path stays the same as in the first launch, so the
            // file is found.
            using var game = Game.Start(Setup);
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var loaded = new List<object>();
            save.SubscribeCallbacks(hero, r => { }, r => loaded.AddRange(new object[] {r.GetValue<int>(0u), r.GetValue<string>(1u)}));
            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(new Vector3(4, 0, 4), game.Player.transform.position);
            Assert.Equal(new object[] {42, "Aria"}, loaded);
            Assert.True(game.Barn.IsDone);
        }

        [Fact]
        public void RegistersKeepTypedValuesRuntimeRegistersAndCallbacks()
        {
            using var game = StartWithValues();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var loaded = new List<object>();
            var gateOpen = false;
            save.SubscribeCallbacks(_values, r =>
            {
                r.SetValue(0u, 42);
                // Calls without an index fill the following elements in order, Flag and then Name.
                r.SetValue(true);
                r.SetValue("hero");
                // Clears runtime registers left from earlier saves before new ones are created.
                r.RemoveAllRuntimeElements();
                var child = r.CreateRuntimeRegister(_childRegister);
                // A register created and then removed is not saved; only the child's 7 comes back.
                r.RemoveRuntimeElement(r.CreateRuntimeRegister(_childRegister));
                r.SubscribeRuntimeRegisterSaveCallback(child, c => c.SetValue(0u, 7));
                r.SubscribePostSavedCallback(() => loaded.Add("saved"));
                // The save waits while this returns false; five frames pass with nothing saved.
                r.OnCanProceed += () => gateOpen;
            }, r =>
            {
                loaded.Add(r.GetValue<int>(0u));
                loaded.Add(r.GetValue<bool>());
                loaded.Add(r.GetValue<string>());
                r.SubscribeRuntimeRegisterLoadCallback(c => loaded.Add(c.GetValue<int>(0u)));
                r.SubscribePostLoadedCallback(() => loaded.Add("loaded"));
            });

            save.SaveFile(null);
            game.Step(5);
            var savedWhileGateClosed = loaded.Count;
            gateOpen = true;
            Finish(game, save);
            save.LoadFile(null);
            Finish(game, save);
            // With the child's id removed from the database, the next load skips the runtime
            // register, so 7 is not read again.
            game.SaveLayout.Database.GuidToRegister.Remove(game.SaveLayout.Database.RegisterToGuid[_childRegister]);
            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(0, savedWhileGateClosed);
            // Post-saved comes first, then the values, the runtime register and post-loaded; the
            // second load lacks the 7.
            Assert.Equal(new object[] {"saved", 42, true, "hero", 7, "loaded", 42, true, "hero", "loaded"}, loaded);
        }

        [Fact]
        public void WrongTypesAndMissingIdsThrowOrGiveDefaults()
        {
            using var game = StartWithValues();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var checks = new List<object>();
            var set = _valuesRegister.LatestElementsSet;
            // Adds element 3, which the file never wrote; reading it with false gives the default.
            Assets.Fill(set, ("_elements", set.Elements.Append(new SaveElementData(3)).ToArray()));
            save.SubscribeCallbacks(_values, r => { }, r =>
            {
                checks.Add(r.IsCorrectType<int>(0u));
                // Asking for the wrong type throws; with false as the second argument, GetValue
                // returns the default instead.
                checks.Add(Record.Exception(() => r.IsCorrectType<string>(0u)) != null);
                checks.Add(Record.Exception(() => r.GetValue<string>(0u)) != null);
                checks.Add(r.GetValue<string>(0u, false));
                // An unknown id throws unless false is passed, and ContainsKey reports it missing.
                checks.Add(Record.Exception(() => r.GetValue<int>(9u)) != null);
                checks.Add(r.GetValue<int>(9u, false));
                checks.Add(r.ContainsKey<int>(9u));
                checks.Add(r.GetValue<int>(3u, false));
            });

            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(new object[] {true, true, true, null, true, 0, false, 0}, checks);
        }

        [Fact]
        public void AMissingOrCorruptFileLoadsTheDefaults()
        {
            using var game = StartWithValues();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var loaded = new List<object>();
            save.SubscribeCallbacks(_values, r => r.SetValue(0u, 42), r => loaded.Add(r.GetValue<int>(0u)));

            // No file yet: the load still calls the callback, with the default 0.
            save.LoadFile(null);
            Finish(game, save);
            save.SaveFile(null);
            Finish(game, save);
            // Not gzip data, so the load gives the default 0 again and the status is FAILED. The
            // later save reports failure and leaves these bytes unchanged.
            var corrupt = new byte[] {1, 2, 3, 4, 0, 0, 0, 0};
            File.WriteAllBytes(FilePath(), corrupt);
            save.LoadFile(null);
            Finish(game, save);
            save.IsFileUpToDate(s => loaded.Add(s));
            Finish(game, save);
            save.UpgradeFile(null);
            Finish(game, save);
            save.SaveFile(new SaveController.CallbackArgs {FailedCallback = () => loaded.Add("failed")});
            Finish(game, save);

            Assert.Equal(new object[] {0, 0, SaveFileStatus.FAILED, "failed"}, loaded);
            Assert.Equal(corrupt, File.ReadAllBytes(FilePath()));
        }

        [Fact]
        public void SaveSlotsAreCreatedListedSavedLoadedAndRemoved()
        {
            // Instance files are named name, "slot", then ".sav", as in hero_0.slot.sav.
            var slots = Assets.Create<InstancedSaveFileDefinitionSO>("Slots", ("_instancesPreExtensions", "slot"), ("_fileExtension", ".sav"));
            using var game = StartWithValues(slots);
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var loaded = 0;
            save.SubscribeCallbacks(_values, r => r.SetValue(0u, 5), r => loaded = r.GetValue<int>(0u));

            save.CreateFileInstance("hero");
            // "hero" already exists, so the unique name is hero_0.
            var unique = save.GetUniqueFileName("hero");
            Thread.Sleep(20);
            save.SaveFileInstance(unique, null);
            Finish(game, save);
            save.RescanForFileInstances();
            var names = save.FileInstanceNames.ToList();
            save.LoadFileInstance(unique, null);
            Finish(game, save);
            // Removing "hero" leaves hero_0; the default file was never written.
            save.RemoveFileInstance("hero");

            Assert.Equal("hero_0", unique);
            Assert.Equal(new[] {"hero_0", "hero"}, names);
            Assert.True(File.Exists(FilePath("hero_0.slot.sav")));
            Assert.Equal(5, loaded);
            Assert.False(save.FileInstanceExist("hero"));
            Assert.Equal(new[] {"hero_0"}, save.FileInstanceNames);
            Assert.False(save.FileExist());
        }

        [Fact]
        public void UpgradesConvertOlderDataAndForcedUpgradesResetIncompatibleData()
        {
            using var game = StartWithValues();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var statuses = new List<SaveFileStatus>();
            var loaded = new List<object>();
            var upgraded = 0;
            save.SubscribeCallbacks(_values, r =>
            {
                r.SetValue(0u, 5);
                r.RemoveAllRuntimeElements();
                r.SubscribeRuntimeRegisterSaveCallback(r.CreateRuntimeRegister(_childRegister), c => c.SetValue(0u, 7));
            }, r =>
            {
                loaded.Add(r.GetValue<bool>(0u));
                r.SubscribeRuntimeRegisterLoadCallback(c => loaded.Add(c.GetValue<int>(0u)));
            });
            save.SaveFile(null);
            Finish(game, save);
            void Check()
            {
                save.IsFileUpToDate(statuses.Add);
                Finish(game, save);
            }

            var oldSet = _valuesRegister.LatestElementsSet;
            var newSet = SaveLayout.VersionSet(_valuesRegister, 1, false, ("Flag", typeof(bool)));
            Assets.Fill(newSet, ("_convertersSet", new RegisterElementsVersionSetConverter(oldSet, newSet)));
            // The old Count of 5 goes through ToBool into the new Flag, so it loads as true.
            newSet.ConvertersSet.Converters[0].ConverterAction = RegisterElementVersionConverterData.ConverterActionEnum.CONVERT_VALUE;
            newSet.ConvertersSet.Converters[0].NewElement = newSet.Elements[0];
            newSet.ConvertersSet.Converters[0].TypeConverter = ScriptableObject.CreateInstance<ToBoolTypeConverterSO>();
            _valuesRegister.ElementsSets.Add(newSet);
            Check();
            save.UpgradeFile(() => upgraded++);
            Finish(game, save);
            Check();
            save.LoadFile(null);
            Finish(game, save);

            // A new Child version makes the file NOT_UPGRADABLE. UpgradeFile still calls its
            // callback, so the count reaches 3, and ForceUpgradeFile resets the child data, which
            // then loads as 0.
            _childRegister.ElementsSets.Add(SaveLayout.VersionSet(_childRegister, 1, true, ("Value", typeof(int))));
            Check();
            save.UpgradeFile(() => upgraded++);
            Finish(game, save);
            save.ForceUpgradeFile(() => upgraded++);
            Finish(game, save);
            Check();
            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(new[] {SaveFileStatus.TO_UPGRADE, SaveFileStatus.UP_TO_DATE, SaveFileStatus.NOT_UPGRADABLE, SaveFileStatus.UP_TO_DATE}, statuses);
            Assert.Equal(3, upgraded);
            Assert.Equal(new object[] {true, 7, true, 0}, loaded);
        }

        [Fact]
        public void AVersionSetMadeFromThePreviousOneCarriesItsValuesThroughAnUpgrade()
        {
            using var game = StartWithValues();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var loaded = new List<object>();
            save.SubscribeCallbacks(_values, r => { r.SetValue(0u, 5); r.SetValue(2u, "hero"); }, r => loaded.AddRange(new object[] {r.GetValue<int>(0u), r.GetValue<string>(2u)}));
            save.SaveFile(null);
            Finish(game, save);

            // Built from the latest set, so its elements keep the same IDs and each converter
            // finds its new element by the previous ID.
            var newSet = new RegisterElementsVersionSetDefinition(1, _valuesRegister, _valuesRegister.LatestElementsSet);
            foreach (var converter in newSet.ConvertersSet.Converters)
            {
                // OVERRIDE onto the matching element carries 5 and "hero" through unchanged.
                converter.ConverterAction = RegisterElementVersionConverterData.ConverterActionEnum.OVERRIDE;
                converter.NewElement = newSet.Elements[converter.PrevElement.ID];
            }
            _valuesRegister.ElementsSets.Add(newSet);
            save.UpgradeFile(null);
            Finish(game, save);
            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(new object[] {5, "hero"}, loaded);
        }

        [Fact]
        public void AContainerUsedTwiceKeepsTheDataOfEachInstance()
        {
            var slot = new SaveContainerElementRef();
            using var game = Start(g =>
            {
                var slotElement = SaveLayout.Element(g.SaveLayout.Register("Slot", Guid.NewGuid().ToString(), ("Item", typeof(int))));
                var pouch = Assets.Create<SaveContainerDefinitionSO>("Pouch", ("_elementsInOrder", new List<SaveContainerElement> {slotElement}));
                var inventory = Assets.Create<SaveContainerDefinitionSO>("Inventory", ("_elementsInOrder", new List<SaveContainerElement> {SaveLayout.Element(pouch)}));
                g.SaveLayout.AddToDatabase(null, pouch, Guid.NewGuid());
                g.SaveLayout.AddToDatabase(null, inventory, Guid.NewGuid());
                // Inventory is added twice, each copy with its own Pouch and Slot.
                g.SaveLayout.BaseContainer.GetAllElements().Add(SaveLayout.Element(inventory));
                g.SaveLayout.BaseContainer.GetAllElements().Add(SaveLayout.Element(inventory));
                // Subscribed by the slot element's guid, so the callbacks run once for each
                // occurrence, here twice.
                Assets.Fill(slot, ("_elementGuid", slotElement.Guid));
            });
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var item = 10;
            var loaded = new List<int>();
            save.SubscribeCallbacks(slot, r => r.SetValue(0u, ++item), r => loaded.Add(r.GetValue<int>(0u)));

            save.SaveFile(null);
            Finish(game, save);
            // Reset so the second save writes 11 and 12 again over the first; the load gives each
            // occurrence its own value.
            item = 10;
            save.SaveFile(null);
            Finish(game, save);
            save.LoadFile(null);
            Finish(game, save);

            Assert.Equal(new[] {11, 12}, loaded);
        }

        [Fact]
        public void FailuresEndTheOperationAndCallBackOnce()
        {
            using var game = StartWithValues();
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var calls = new List<string>();
            var statusCallbacks = 0;
            // The post-saved throw makes the save fail, and the file is not written.
            SaveController.SaveCallback throwAfterSave = r => r.SubscribePostSavedCallback(() => throw new InvalidOperationException());
            SaveController.LoadCallback noLoad = r => { };
            save.SubscribeCallbacks(_values, throwAfterSave, noLoad);
            var args = new SaveController.CallbackArgs
            {
                SuccessCallback = () => calls.Add("success"), FailedCallback = () => calls.Add("failed")
            };

            save.SaveFile(args);
            Finish(game, save);
            var written = File.Exists(FilePath());
            save.UnsubscribeCallbacks(_values, throwAfterSave, noLoad);
            // A directory at the file's path makes the write fail.
            Directory.CreateDirectory(FilePath());
            save.SaveFile(args);
            Finish(game, save);
            // A throwing status callback is called once and not retried over the following frames.
            save.IsFileUpToDate(_ =>
            {
                statusCallbacks++;
                throw new InvalidOperationException();
            });
            Finish(game, save);
            game.Step(3);

            Assert.False(written);
            // Each failed save calls FailedCallback once and never SuccessCallback.
            Assert.Equal(new[] {"failed", "failed"}, calls);
            Assert.Equal(1, statusCallbacks);
        }
    }
}
