// Stand-in for Odin Serializer's SerializationUtility (Sirenix, not served on NuGet). It hands on to
// Newtonsoft.Json (served): type names are kept, so object-typed values (with their type, primitives
// too) and System.Type round-trip; fields are written, public ones and private ones marked
// [OdinSerialize] or [SerializeField], and objects are made without running their constructors, as
// Odin does; dictionaries whose keys aren't text are written as lists of pairs. Every DataFormat gives
// the same JSON bytes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Sirenix.Serialization
{
    public enum DataFormat
    {
        Binary = 0,
        JSON = 1,
        Nodes = 2
    }

    public static class SerializationUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static byte[] SerializeValue<T>(T value, DataFormat format) =>
            Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, typeof(T), Settings));

        public static T DeserializeValue<T>(byte[] bytes, DataFormat format) =>
            JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes), Settings);

        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                var dictionary = objectType.GetInterfaces().Append(objectType).FirstOrDefault(i =>
                    i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
                var key = dictionary?.GetGenericArguments()[0];
                if (key != null && key != typeof(string) && !key.IsPrimitive && !key.IsEnum)
                    return CreateArrayContract(objectType);
                var contract = base.CreateContract(objectType);
                if (contract is JsonObjectContract objectContract && !objectType.IsAbstract && !objectType.IsInterface)
                    objectContract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    members.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(OdinSerializeAttribute)) || f.IsDefined(typeof(SerializeField)))));
                }

                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                property.PropertyName = member.DeclaringType.Name + "." + member.Name;
                if (property.PropertyType == typeof(object)) property.Converter = new TypedValueConverter();
                return property;
            }
        }

        /// <summary>Writes an object-typed value with its runtime type, so an int comes back as an int.</summary>
        private sealed class TypedValueConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(object);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("type");
                writer.WriteValue(value.GetType().AssemblyQualifiedName);
                writer.WritePropertyName("value");
                serializer.Serialize(writer, value, value.GetType());
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var wrapper = JObject.Load(reader);
                return wrapper["value"].ToObject(Type.GetType((string) wrapper["type"]), serializer);
            }
        }
    }
}
