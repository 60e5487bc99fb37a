using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Quests.Data;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.Save.Data;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace ElleLia.Example
{
    /// <summary>
    /// The quests assets: two schemes of group steps (one unlocked, one locked), their database,
    /// their save containers and the scene installer.
    /// </summary>
    public sealed partial class Game
    {
        public QuestsDatabaseSO QuestsDatabase { get; private set; }
        public QuestSchemeSO FindTheKey { get; private set; }
        public QuestSchemeSO LostLetter { get; private set; }

        /// <summary>
        /// The steps of Find the Key: Gather (Barn and Well) leads to Talk, then Return, which
        /// finishes; Watch runs in the background from the quest's start.
        /// </summary>
        public GroupNode Gather, Barn, Well, Talk, Watch, Return, Letter, Deliver;

        private void CreateQuestsAssets(ContainerProjectInstallerSO p_container)
        {
            var english = new Dictionary<string, string>();
            var french = new Dictionary<string, string>();
            // Steps are made from the last one back, because a step's next and children arrays
            // must hold steps that already exist: Return and Watch come before Talk, and Barn and
            // Well before Gather.
            Return = Step("Return", "Return to the village", "Retourne au village", NodeType.Finish);
            Watch = Step("Watch", "Watch the road", "Surveille la route", activation: QuestActivation.QuestStart);
            Talk = Step("Talk", "Talk to the smith", "Parle au forgeron", next: new[] {Return, Watch});
            Barn = Step("Barn", "Search the barn", "Fouille la grange");
            Well = Step("Well", "Search the well", "Fouille le puits");
            Gather = Step("Gather", "Gather the clues", "Rassemble les indices", next: new[] {Talk}, children: new[] {Barn, Well});
            Deliver = Step("Deliver", "Deliver the letter", "Livre la lettre", NodeType.Finish);
            Letter = Step("Letter", "Find the letter", "Trouve la lettre", next: new[] {Deliver});
            // The Step calls above fill both dictionaries, so these tables are set only after
            // every step's text is in them.
            LocalizationSettings.StringDatabase.SetTable(English, "Quests", english);
            LocalizationSettings.StringDatabase.SetTable(French, "Quests", french);

            // The high 16 bits of each scheme ID, 0x0003, match the quests database ID set below,
            // as the statistics and effects IDs match theirs. Only Lost_Letter is locked at
            // startup.
            FindTheKey = Scheme("Find_The_Key", 0x00030001, "7b1d3a4e-2c5f-4e61-9a0b-1c2d3e4f5a61", false, Gather);
            LostLetter = Scheme("Lost_Letter", 0x00030002, "0e9c8b7a-6d5c-4b3a-8f1e-2d3c4b5a6978", true, Letter);
            QuestsDatabase = Assets.Create<QuestsDatabaseSO>("Quests_Database");
            QuestsDatabase.DatabaseID = new UshortID(0x0003);
            QuestsDatabase.Elements = new[] {FindTheKey, LostLetter};
            // Append keeps the databases already on the container, so the order stays statistics,
            // effects, quests.
            p_container.Databases = p_container.Databases.Append(QuestsDatabase).ToArray();

            // One shared node container holding a single Quest_Node register with a Done flag.
            // Every step of every scheme gets an entry of it.
            var nodeContainer = Assets.Create<SaveContainerDefinitionSO>("Quest_Node_Container", ("_elementsInOrder", new List<SaveContainerElement>
            {
                SaveLayout.Element(SaveLayout.Register("Quest_Node", "6d6a40fe-6b38-4c0d-a369-4a7fc157744d", ("Done", typeof(bool))), SaveLayout.AssetGuid("Quest_Node_Container/Quest_Node"))
            }));
            // The register is null because this database entry is a container.
            SaveLayout.AddToDatabase(null, nodeContainer, SaveLayout.AssetGuid(nodeContainer.name));
            // The returned register is not kept: it only needs its entry in the database under
            // this GUID.
            SaveLayout.Register("Quest", "c1b71654-8943-4feb-8715-79d7803494f9", ("Started", typeof(bool)), ("Finished", typeof(bool)));
            // QuestToSaveContainer is filled through its backing field by name, so renaming the
            // property breaks this fill.
            Assets.Fill(QuestsDatabase, ("<QuestToSaveContainer>k__BackingField", new Dictionary<QuestSchemeSO, QuestSchemeSaveContainerSO>
            {
                [FindTheKey] = SaveContainer(FindTheKey, nodeContainer, Gather, Barn, Well, Talk, Watch, Return),
                [LostLetter] = SaveContainer(LostLetter, nodeContainer, Letter, Deliver)
            }));
            // The installer's save reference is a Quests register, holding the active quest GUIDs
            // and a register GUID per quest ID, placed in the base container.
            SceneInstallers.Add(Assets.Create<QuestSceneInstaller>("QuestSceneInstaller", ("_saveReference",
                SaveLayout.AddToBase(SaveLayout.Register("Quests", SaveLayout.AssetGuid("Quests").ToString(), ("Active", typeof(Guid[])), ("Registers", typeof(Dictionary<UintID, Guid>)))))));

            // Each step adds its English and French text under its own name. A null next or
            // children becomes an empty array, so a node never holds null there. The asset name
            // carries the name-derived GUID, so it is the same on every launch.
            GroupNode Step(string p_name, string p_english, string p_french, NodeType p_type = NodeType.Normal,
                QuestActivation activation = QuestActivation.PreviousStep, Node[] next = null, QuestNode[] children = null)
            {
                english[p_name] = p_english;
                french[p_name] = p_french;
                return Assets.Create<GroupNode>($"{p_name}_{SaveLayout.AssetGuid(p_name)}", ("_nodeType", p_type), ("_activationType", activation),
                    ("_nodes", next ?? new Node[0]), ("_questNodes", children ?? new QuestNode[0]), ("_localization", new LocalizedString("Quests", p_name)));
            }
        }

        /// <summary>
        /// A malformed p_guid makes new Guid throw FormatException. The description is an empty
        /// localized string, and the roots become the scheme's start nodes.
        /// </summary>
        private static QuestSchemeSO Scheme(string p_name, uint p_id, string p_guid, bool p_locked, params QuestNode[] p_roots)
        {
            var scheme = Element<QuestSchemeSO>(p_name, new UintID(p_id), ("_guid", new Guid(p_guid)), ("_lockedAtStartup", p_locked),
                ("_startNodes", p_roots), ("_name", new LocalizedString("Quests", p_name)), ("_description", new LocalizedString()));
            return scheme;
        }

        /// <summary>
        /// A scheme's save container: one node container per step, under the step's GUID.
        /// </summary>
        private QuestSchemeSaveContainerSO SaveContainer(QuestSchemeSO p_scheme, SaveContainerDefinitionSO p_nodeContainer, params Node[] p_steps)
        {
            // Each entry takes the step's own GUID, so a step's saved Done flag sits under that
            // step. Entries keep the order of p_steps.
            var container = Assets.Create<SaveContainerDefinitionSO>(p_scheme.name + "_Container",
                ("_elementsInOrder", p_steps.Select(s => SaveLayout.Element(p_nodeContainer, new Guid(s.GetGuid()))).ToList()));
            // The container is listed under a GUID made from its name, for example
            // "Find_The_Key_Container".
            SaveLayout.AddToDatabase(null, container, SaveLayout.AssetGuid(container.name));
            return Assets.Create<QuestSchemeSaveContainerSO>(p_scheme.name + "_Save", ("_quest", p_scheme), ("_baseSaveContainer", container));
        }
    }
}
