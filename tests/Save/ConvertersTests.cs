/*
 * Tests the save type converters. One test checks every concrete converter over every source type
 * it declares. Another checks specific rounding, parsing and bit-masking results. A third
 * round-trips enum-keyed and enum-valued dictionaries as int dictionaries through a real save and
 * load with SaveUtility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Save.Utility;
using UnityEngine;
using Xunit;

namespace ElleLia.Core.Tests.Save
{
    public class ConvertersTests
    {
        /// <summary>
        /// One sample per source type a converter may declare; a declared type missing here makes
        /// the lookup in the first test throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, object> s_samples = new Dictionary<Type, object>
        {
            [typeof(int)] = -3, [typeof(uint)] = 3u, [typeof(long)] = -3L, [typeof(ulong)] = 3ul, [typeof(float)] = 2.5f,
            [typeof(double)] = 2.5, [typeof(bool)] = true, [typeof(string)] = "7", [typeof(Guid)] = Guid.Empty,
            [typeof(Vector2)] = Vector2.one, [typeof(Vector2Int)] = new Vector2Int(1, 2), [typeof(Vector3)] = Vector3.one,
            [typeof(Vector3Int)] = new Vector3Int(1, 2, 3), [typeof(Vector4)] = new Vector4(1, 2, 3, 4), [typeof(Quaternion)] = Quaternion.identity
        };

        [Fact]
        public void EachConverterGivesItsTargetTypeAndADefaultForOtherSources()
        {
            // Reflection finds every non-abstract converter in the assembly. The pinned count of
            // 17 means a new converter also needs this number and s_samples updated.
            var converters = typeof(SaveElementTypeConverterSO).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(SaveElementTypeConverterSO).IsAssignableFrom(t))
                .Select(t => (SaveElementTypeConverterSO) ScriptableObject.CreateInstance(t)).ToList();

            Assert.Equal(17, converters.Count);
            foreach (var converter in converters)
            {
                // The expected fallback is "" for string targets and the zero value of the target
                // type otherwise.
                var fallback = converter.ConvertToType == typeof(string) ? "" : Activator.CreateInstance(converter.ConvertToType);
                Assert.All(converter.ConvertFromType, from => Assert.IsType(converter.ConvertToType, converter.Convert(s_samples[from])));
                // No converter takes DateTime, so each must return its fallback rather than throw.
                Assert.Equal(fallback, converter.Convert(DateTime.Now));
            }
        }

        [Fact]
        public void ConvertersRoundParseAndMaskValues()
        {
            // 2.5 gives 2, so halves round to even here, while the ceiling converter takes 2.1 up
            // to 3.
            Assert.Equal(2, ScriptableObject.CreateInstance<RoundToIntTypeConverterSO>().Convert(2.5f));
            Assert.Equal(3u, ScriptableObject.CreateInstance<CeilToUIntTypeConverterSO>().Convert(2.1));
            // Parsing ignores case: "TRUE" gives true. A negative number, -3, gives false.
            Assert.Equal(true, ScriptableObject.CreateInstance<ToBoolTypeConverterSO>().Convert("TRUE"));
            Assert.Equal(false, ScriptableObject.CreateInstance<ToBoolTypeConverterSO>().Convert(-3));
            // -1 has every bit set; clearing the top bit leaves int.MaxValue, or long.MaxValue for
            // the long converter.
            Assert.Equal((uint) int.MaxValue, ScriptableObject.CreateInstance<IgnoreLastBitToIntTypeConverterSO>().Convert(-1L));
            Assert.Equal((ulong) long.MaxValue, ScriptableObject.CreateInstance<IgnoreLastBitToLongTypeConverterSO>().Convert(-1L));
            // An int source is masked within its own 32 bits, giving int.MaxValue rather than
            // long.MaxValue.
            Assert.Equal((ulong) int.MaxValue, ScriptableObject.CreateInstance<IgnoreLastBitToLongTypeConverterSO>().Convert(-1));
        }

        [Fact]
        public void EnumDictionariesGoToIntsAndBack()
        {
            SaveContainerElementRefSO layouts = null;
            // Registers an element named "Layouts" under a fresh Guid, with three Dictionary<int,
            // int> fields at indices 0, 1 and 2.
            using var game = SaveTests.Start(g => layouts = g.SaveLayout.AddToBase(g.SaveLayout.Register("Layouts", Guid.NewGuid().ToString(),
                ("Keys", typeof(Dictionary<int, int>)), ("Values", typeof(Dictionary<int, int>)), ("Both", typeof(Dictionary<int, int>)))));
            var save = game.Project.GetElement<ISaveProjectManager>().Controller;
            var keys = new Dictionary<InputLayout, int> {[InputLayout.UI] = 1, [InputLayout.SwitchDevice] = 2};
            var values = new Dictionary<int, GameType> {[1] = GameType.DLC2, [2] = GameType.Vanilla};
            var both = new Dictionary<InputLayout, GameType> {[InputLayout.UI] = GameType.DLC2, [InputLayout.SwitchDevice] = GameType.Vanilla};
            var loaded = new List<object>();
            // The save callback writes the int forms, and the load callback converts them back and
            // collects them in the same order.
            save.SubscribeCallbacks(layouts, r =>
            {
                r.SetValue(0u, SaveUtility.DictionaryEnumKeysToInt(keys));
                r.SetValue(1u, SaveUtility.DictionaryEnumValuesToInt(values));
                r.SetValue(2u, SaveUtility.DictionaryEnumToInt(both));
            }, r => loaded.AddRange(new object[]
            {
                SaveUtility.DictionaryIntToEnumKeys<InputLayout, int>(r.GetValue<Dictionary<int, int>>(0u)),
                SaveUtility.DictionaryIntToEnumValues<int, GameType>(r.GetValue<Dictionary<int, int>>(1u)),
                SaveUtility.DictionaryIntToEnum<InputLayout, GameType>(r.GetValue<Dictionary<int, int>>(2u))
            }));

            save.SaveFile(null);
            SaveTests.Finish(game, save);
            save.LoadFile(null);
            SaveTests.Finish(game, save);

            // DictionaryEnumToInt turns both keys and values into their ints: UI becomes 2,
            // SwitchDevice 4, DLC2 2 and Vanilla 0.
            Assert.Equal(new Dictionary<int, int> {[2] = 2, [4] = 0}, SaveUtility.DictionaryEnumToInt(both));
            Assert.Equal(new object[] {keys, values, both}, loaded);
            // ConvertDictionary applies the key and value selectors to each pair: {2: 2} becomes
            // {"2": 4}.
            Assert.Equal(new Dictionary<string, int> {["2"] = 4}, SaveUtility.ConvertDictionary(new Dictionary<int, int> {[2] = 2}, k => k.ToString(), v => v * 2));
        }
    }
}
