using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Utility;
using UnityEngine;
using Xunit;

namespace ElleLia.Core.Tests.Save
{
    public class ConvertersTests
    {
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
            var converters = typeof(SaveElementTypeConverterSO).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(SaveElementTypeConverterSO).IsAssignableFrom(t))
                .Select(t => (SaveElementTypeConverterSO) ScriptableObject.CreateInstance(t)).ToList();

            Assert.Equal(17, converters.Count);
            foreach (var converter in converters)
            {
                var fallback = converter.ConvertToType == typeof(string) ? "" : Activator.CreateInstance(converter.ConvertToType);
                Assert.All(converter.ConvertFromType, from => Assert.IsType(converter.ConvertToType, converter.Convert(s_samples[from])));
                Assert.Equal(fallback, converter.Convert(DateTime.Now));
            }
        }

        [Fact]
        public void ConvertersRoundParseAndMaskValues()
        {
            Assert.Equal(2, ScriptableObject.CreateInstance<RoundToIntTypeConverterSO>().Convert(2.5f));
            Assert.Equal(3u, ScriptableObject.CreateInstance<CeilToUIntTypeConverterSO>().Convert(2.1));
            Assert.Equal(true, ScriptableObject.CreateInstance<ToBoolTypeConverterSO>().Convert("TRUE"));
            Assert.Equal(false, ScriptableObject.CreateInstance<ToBoolTypeConverterSO>().Convert(-3));
            Assert.Equal((uint) int.MaxValue, ScriptableObject.CreateInstance<IgnoreLastBitToIntTypeConverterSO>().Convert(-1L));
            Assert.Equal((ulong) long.MaxValue, ScriptableObject.CreateInstance<IgnoreLastBitToLongTypeConverterSO>().Convert(-1L));
            Assert.Equal((ulong) int.MaxValue, ScriptableObject.CreateInstance<IgnoreLastBitToLongTypeConverterSO>().Convert(-1));
        }

        private enum Slot
        {
            Head,
            Body,
            Feet
        }

        [Fact]
        public void EnumDictionariesGoToIntsAndBack()
        {
            var items = new Dictionary<Slot, Slot> {[Slot.Head] = Slot.Feet, [Slot.Body] = Slot.Head};

            var keys = SaveUtility.DictionaryEnumKeysToInt(items);
            var values = SaveUtility.DictionaryEnumValuesToInt(items);
            var both = SaveUtility.DictionaryEnumToInt(items);

            Assert.Equal(new Dictionary<int, Slot> {[0] = Slot.Feet, [1] = Slot.Head}, keys);
            Assert.Equal(new Dictionary<Slot, int> {[Slot.Head] = 2, [Slot.Body] = 0}, values);
            Assert.Equal(items, SaveUtility.DictionaryIntToEnumKeys<Slot, Slot>(keys));
            Assert.Equal(items, SaveUtility.DictionaryEnumValuesToInt<Slot, Slot>(values));
            Assert.Equal(items, SaveUtility.DictionaryEnumToInt<Slot, Slot>(both));
            Assert.Equal(new Dictionary<string, int> {["2"] = 4}, SaveUtility.ConvertDictionary(new Dictionary<int, int> {[2] = 2}, k => k.ToString(), v => v * 2));
        }
    }
}
