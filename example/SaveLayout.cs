/*
 * Builds the save layout objects in memory and links them to each other. The constructor makes the
 * base container, points a file definition at it, creates the elements database, and then adds
 * registers. Register builds a definition whose elements get sequential IDs and type definitions
 * from TypeDefinition, and lists that definition in the database. AddToBase also places a register
 * in the base container and returns a reference to the new entry. Entries get either a fixed GUID
 * or one derived from a name, so building the layout twice gives the same GUIDs. Element draws a
 * random GUID only when it is called without one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Statistics.Data;
using Sirenix.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ElleLia.Example
{
    /// <summary>
    /// The game's save layout assets, made as the editor would save them: the value type
    /// definitions, the register definitions, the base container, the file definition and the
    /// elements database that gives each definition its GUID.
    /// </summary>
    public sealed class SaveLayout
    {
        /// <summary>
        /// This GUID is passed unchanged to Register in the constructor. The Objects register
        /// instead gets its GUID from AssetGuid and its name.
        /// </summary>
        public const string ObjectContainerRegisterGuid = "5e0b6cd0-8de8-4a70-b8a0-0a249e2d29e1";

        /// <summary>
        /// TypeDefinition falls back to this map after its array, dictionary and enum checks. A
        /// type missing from it makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, Type> s_typeDefinitions = new Dictionary<Type, Type>
        {
            [typeof(bool)] = typeof(BoolElementTypeDefinitionSO),
            [typeof(int)] = typeof(IntElementTypeDefinitionSO),
            [typeof(uint)] = typeof(UIntElementTypeDefinitionSO),
            [typeof(long)] = typeof(LongElementTypeDefinitionSO),
            [typeof(float)] = typeof(FloatElementTypeDefinitionSO),
            [typeof(double)] = typeof(DoubleElementTypeDefinitionSO),
            [typeof(string)] = typeof(StringElementTypeDefinitionSO),
            [typeof(Guid)] = typeof(GuidElementTypeDefinitionSO),
            [typeof(Vector3)] = typeof(Vector3ElementTypeDefinitionSO),
            [typeof(Quaternion)] = typeof(QuaternionElementTypeDefinitionSO),
            [typeof(UintID)] = typeof(UintIDElementTypeDefinitionSO),
            [typeof(UlongID)] = typeof(UlongIDElementTypeDefinitionSO),
            [typeof(Type)] = typeof(TypeElementTypeDefinitionSO),
            [typeof(StatisticModifier)] = typeof(StatisticModifierElementTypeDefinitionSO)
        };

        /// <summary>
        /// This list is given to the base container as "_elementsInOrder". AddToBase appends to it
        /// in call order.
        /// </summary>
        private readonly List<SaveContainerElement> _baseElements = new List<SaveContainerElement>();
        /// <summary>
        /// This is the database's private "_elements" list, read by reflection. It is held as IList
        /// so AddToDatabase can add entries without naming their type.
        /// </summary>
        private readonly IList _databaseElements;

        public SaveFileDefinitionSO FileDefinition { get; private set; }
        public SaveContainerDefinitionSO BaseContainer { get; }
        public SaveElementsDatabaseSO Database { get; }
        public SaveContainerElementRefSO ObjectsReference { get; }

        public SaveLayout()
        {
            // The base container is created first because UseFile, on the next line, writes it
            // into the file definition as "_baseContainer".
            BaseContainer = Assets.Create<SaveContainerDefinitionSO>("Game_Container", ("_elementsInOrder", _baseElements));
            UseFile(Assets.Create<SaveFileDefinitionSO>("Game_File"));
            Database = Assets.Create<SaveElementsDatabaseSO>("Save_Elements_Database");
            // The field is looked up on SaveElementsDatabaseSO itself, so the lookup depends on
            // that private field name.
            _databaseElements = (IList) typeof(SaveElementsDatabaseSO).GetField("_elements", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Database);
            // The container is listed with a null register under AssetGuid("Game_Container"). MD5
            // yields 16 bytes, which is the length the Guid constructor takes.
            AddToDatabase(null, BaseContainer, AssetGuid(BaseContainer.name));

            // These seven elements get IDs 0 to 6 in the order written, from Position 0 to
            // Initialized 6. This register goes only into the database, not into the base
            // container.
            Register("ObjectContainer", ObjectContainerRegisterGuid, ("Position", typeof(Vector3)), ("Rotation", typeof(Quaternion)),
                ("Active", typeof(bool)), ("Guid", typeof(Guid)), ("Gender", typeof(int)), ("Enabled", typeof(bool)), ("Initialized", typeof(bool)));
            // Objects has one element, a Dictionary<string, Guid>, and is the only register added
            // to the base container here. ObjectsReference points at its container entry.
            ObjectsReference = AddToBase(Register("Objects", AssetGuid("Objects").ToString(), ("Registers", typeof(Dictionary<string, Guid>))));
        }

        /// <summary>
        /// Saves the layout in the given file definition, as a game with save slots does.
        /// </summary>
        public void UseFile(SaveFileDefinitionSO p_fileDefinition)
        {
            // The file is written as "game" in "Saves", with a single format that is compressed
            // and binary.
            FileDefinition = Assets.Fill(p_fileDefinition, ("_filename", "game"), ("_directory", "Saves"), ("_baseContainer", BaseContainer),
                ("_formats", new List<SaveFileDefinitionSO.FileDataFormat> {Format(true, DataFormat.Binary)}));
        }

        /// <summary>
        /// The (object) cast lets Fill take the value as an object, and the result is cast back to
        /// FileDataFormat.
        /// </summary>
        internal static SaveFileDefinitionSO.FileDataFormat Format(bool p_compression, DataFormat p_dataFormat) =>
            (SaveFileDefinitionSO.FileDataFormat) Assets.Fill((object) new SaveFileDefinitionSO.FileDataFormat(),
                ("_compression", p_compression), ("_dataFormat", p_dataFormat));

        /// <summary>
        /// A register definition with one version set (index 0) of the given elements, IDs 0, 1, 2 ...,
        /// listed in the database under the GUID.
        /// </summary>
        public RegisterDefinitionSO Register(string p_name, string p_guid, params (string Name, Type Type)[] p_elements)
        {
            var register = Assets.Create<RegisterDefinitionSO>(p_name);
            // The register is created before its version set because the set keeps a reference to
            // the register it belongs to.
            Assets.Fill(register, ("_elementsSets", new List<RegisterElementsVersionSetDefinition> {VersionSet(register, 0, false, p_elements)}));
            // The database entry gets the GUID parsed from the string, so an ill-formed string
            // throws FormatException here.
            AddToDatabase(register, null, new Guid(p_guid));
            return register;
        }

        internal static RegisterElementsVersionSetDefinition VersionSet(RegisterDefinitionSO p_register, uint p_index, bool p_incompatible,
            params (string Name, Type Type)[] p_elements)
        {
            // One SaveElementData is made per tuple, and its ID is the tuple's index. For example,
            // ("A", int) and ("B", bool) get IDs 0 and 1.
            var elements = new SaveElementData[p_elements.Length];
            for (var i = 0; i < elements.Length; i++)
            {
                elements[i] = new SaveElementData((uint) i, TypeDefinition(p_elements[i].Type), p_elements[i].Name);
            }

            return Assets.Fill(new RegisterElementsVersionSetDefinition(p_index, p_register, p_incompatible), ("_elements", elements));
        }

        /// <summary>
        /// Adds the register to the base container and gives a reference to its entry.
        /// </summary>
        public SaveContainerElementRefSO AddToBase(RegisterDefinitionSO p_register)
        {
            // The entry's GUID comes from "Game_Container/Objects" for the Objects register, so it
            // is the same on every launch.
            var element = Element(p_register, AssetGuid($"{BaseContainer.name}/{p_register.name}"));
            _baseElements.Add(element);

            var reference = Assets.Create<SaveContainerElementRefSO>(p_register.name + "_Reference");
            // The reference holds the file, the container and the entry GUID, which is enough to
            // find the entry that was just appended.
            Assets.Fill((SaveContainerElementRef) reference, ("_fileDefinition", FileDefinition), ("_containerDefinition", BaseContainer),
                ("_elementGuid", element.Guid));
            return reference;
        }

        /// <summary>
        /// A container entry of a register, or of a sub container, under a new GUID or the given one.
        /// </summary>
        internal static SaveContainerElement Element(Object p_definition, Guid? p_guid = null)
        {
            // The constructor is non-public and takes the GUID. Without a p_guid, Guid.NewGuid
            // gives the entry a different GUID on each run.
            var element = (SaveContainerElement) Activator.CreateInstance(typeof(SaveContainerElement),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] {p_guid ?? Guid.NewGuid()}, null);
            // Anything that is not a RegisterDefinitionSO is filled in as a sub-container
            // definition.
            return p_definition is RegisterDefinitionSO
                ? Assets.Fill(element, ("_type", SaveContainerElement.ElementType.REGISTER), ("_registerDefinition", p_definition))
                : Assets.Fill(element, ("_type", SaveContainerElement.ElementType.SUBCONTAINER), ("_subContainerDefinition", p_definition));
        }

        /// <summary>
        /// The GUID that an asset keeps in its file, made from its name, so every launch gives it the same one.
        /// </summary>
        internal static Guid AssetGuid(string p_name) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(p_name)));

        internal void AddToDatabase(RegisterDefinitionSO p_register, SaveContainerDefinitionSO p_container, Guid p_guid)
        {
            // The entry type is the list's generic argument, created through its non-public
            // constructor. Calls in this class pass either a register or a container, with the
            // other one null.
            var entry = Activator.CreateInstance(_databaseElements.GetType().GetGenericArguments()[0], true);
            _databaseElements.Add(Assets.Fill(entry, ("Register", p_register), ("Container", p_container), ("GUID", p_guid.ToString())));
            // This runs after every add, as Unity would after deserializing, so whatever the
            // database builds in that callback includes the new entry.
            Database.OnAfterDeserialize();
        }

        /// <summary>
        /// The value type definition of a CLR type; arrays and dictionaries get their inner definitions.
        /// </summary>
        internal static SaveElementTypeDefinitionSO TypeDefinition(Type p_type)
        {
            // Arrays recurse on their element type. For example, int[][] becomes an array
            // definition whose values are an array definition of int.
            if (p_type.IsArray)
            {
                var values = p_type.GetElementType();
                return Assets.Fill(ScriptableObject.CreateInstance<ArrayElementTypeDefinitionSO>(),
                    ("_valuesTypeDefinition", TypeDefinition(values)), ("_defaultValue", new ArrayTypeInspectorValue(values)));
            }

            // Dictionary<string, Guid>, used by the Objects register, gets a string key definition
            // and a Guid value definition.
            if (p_type.IsGenericType && p_type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var arguments = p_type.GetGenericArguments();
                return Assets.Fill(ScriptableObject.CreateInstance<DictionaryElementTypeDefinitionSO>(),
                    ("_keyTypeDefinition", TypeDefinition(arguments[0])), ("_valueTypeDefinition", TypeDefinition(arguments[1])),
                    ("_defaultValue", new DictionaryTypeInspectorValue(p_type, arguments[0], arguments[1])));
            }

            // Enums are recorded by their assembly-qualified name. They are checked before the
            // map, which lists no enum type.
            if (p_type.IsEnum)
            {
                return Assets.Fill(ScriptableObject.CreateInstance<EnumElementTypeDefinitionSO>(), ("_enumTypeName", p_type.AssemblyQualifiedName));
            }

            // Types handled by none of the branches above must be keys of s_typeDefinitions.
            return (SaveElementTypeDefinitionSO) ScriptableObject.CreateInstance(s_typeDefinitions[p_type]);
        }
    }
}
