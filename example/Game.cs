using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Detection.Logic;
using ElleLia.Core.Localization.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.Statistics.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Zenject;

namespace ElleLia.Example
{
    /// <summary>
    /// The host's part of the program, which Unity and Zenject's contexts do in the game: it makes
    /// the installer assets and the localization settings, starts the project context, registers
    /// the build scenes (Main and Town) and loads the first one. Each scene's builder makes the
    /// scene objects and the scene context.
    /// </summary>
    public sealed partial class Game : IDisposable
    {
        /// <summary>
        /// A fixed GUID gives the Main scene's player the same identity in every save.
        /// </summary>
        public const string PlayerGuid = "6f9619ff-8b86-d011-b42d-00c04fc964ff";

        public List<ScriptableObjectInstaller> ProjectInstallers { get; } = new List<ScriptableObjectInstaller>();
        public List<ScriptableObjectInstaller> SceneInstallers { get; } = new List<ScriptableObjectInstaller>();

        /// <summary>Raised while the first scene is built, before its context runs, so more objects can join it.</summary>
        public event Action<Game> BuildingScene;

        public ProjectContext ProjectContext { get; private set; }
        public SceneContext SceneContext { get; private set; }
        public GameObject Player { get; private set; }
        public GameObject SpawnPrefab { get; private set; }
        public StatisticsDatabaseSO StatisticsDatabase { get; private set; }
        /// <summary>The animation and audio assets; a setup may change them before the start.</summary>
        public AnimationAudio AnimationAudio { get; private set; }
        public SaveLayout SaveLayout { get; } = new SaveLayout();
        public Locale English { get; } = Locale.CreateLocale("en");
        public Locale French { get; } = Locale.CreateLocale("fr");

        /// <summary>
        /// Both are resolved on each access. Scene follows the latest scene context; before Run
        /// they are null and throw.
        /// </summary>
        public IProjectContainer Project => ProjectContext.Container.Resolve<IProjectContainer>();
        public ISceneContainer Scene => SceneContext.Container.Resolve<ISceneContainer>();

        /// <summary>
        /// Starts the program. The setup runs once the assets exist and before anything starts.
        /// </summary>
        public static Game Start(Action<Game> p_setup = null)
        {
            // Assets first, then the setup, then Run. The setup can therefore swap the save file,
            // change AnimationAudio or add installers before the contexts start.
            var game = new Game();
            game.CreateAssets();
            p_setup?.Invoke(game);
            game.Run();
            return game;
        }

        /// <summary>
        /// By default one frame is 1/60 s, so Step(120) advances 2 s.
        /// </summary>
        public void Step(int p_frames = 1, float p_seconds = 1f / 60f) => EngineHost.Step(p_frames, p_seconds);

        /// <summary>
        /// Unloads the scenes and the project, as quitting the player does.
        /// </summary>
        public void Dispose() => EngineHost.Quit();

        private void CreateAssets()
        {
            // This is the first database on the container; the Create methods below append theirs
            // after it.
            StatisticsDatabase = Assets.Create<StatisticsDatabaseSO>("Statistics_Database");
            StatisticsDatabase.DatabaseID = new UshortID(0x0001);

            var container = Assets.Create<ContainerProjectInstallerSO>("ContainerProjectInstaller");
            container.Databases = new SerializedScriptableObject[] {StatisticsDatabase};
            ProjectInstallers.Add(container);
            ProjectInstallers.Add(Assets.Create<EntitiesProjectInstallerSO>("EntitiesProjectInstaller",
                ("_entitiesConfig", Assets.Create<EntitiesConfigSO>("EntitiesConfig"))));
            ProjectInstallers.Add(Assets.Create<TimeProjectInstallerSO>("TimeProjectInstaller",
                ("_timeProjectConfig", Assets.Create<TimeProjectConfigSO>("TimeProjectConfig", ("_timeBetweenTicks", 0.1f)))));
            var coroutinesPrefab = EngineHost.CreatePrefab("CoroutinesManager");
            coroutinesPrefab.AddComponent<CoroutinesProjectManager>();
            ProjectInstallers.Add(Assets.Create<ManagementProjectInstallerSO>("ManagementProjectInstaller",
                ("_coroutinesManager", coroutinesPrefab)));
            ProjectInstallers.Add(Assets.Create<LocalizationProjectInstaller>("LocalizationProjectInstaller"));

            SceneInstallers.Add(Assets.Create<ContainerSceneInstallerSO>("ContainerSceneInstaller"));
            SceneInstallers.Add(Assets.Create<TimeSceneInstallerSO>("TimeSceneInstaller"));
            SceneInstallers.Add(Assets.Create<ManagementSceneInstallerSO>("ManagementSceneInstaller"));
            SceneInstallers.Add(Assets.Create<DetectionSceneInstaller>("DetectionSceneInstaller"));
            // The string database is replaced before CreateQuestsAssets sets its Quests tables.
            // Moving this line after that call would drop those tables.
            LocalizationSettings.StringDatabase = new LocalizedStringDatabase {DefaultTable = "UI"};
            LocalizationSettings.StringDatabase.SetTable(English, "UI", new Dictionary<string, string> {["hello"] = "Hello"});
            LocalizationSettings.StringDatabase.SetTable(French, "UI", new Dictionary<string, string> {["hello"] = "Bonjour"});
            LocalizationSettings.SelectedLocale = English;
            // Statistics go before quests, so the databases are added as statistics, effects,
            // quests.
            CreateStatisticsAssets(container);
            CreateQuestsAssets(container);
            CreateUiAssets();


            SpawnPrefab = EngineHost.CreatePrefab("Spawnable");
            SpawnPrefab.AddComponent<ObjectInstaller>();
            SpawnPrefab.AddComponent<LimitterObjectInstaller>();

            AnimationAudio = new AnimationAudio();
            AnimationAudio.AddInstallers(this, container);
        }

        private void Run()
        {
            // The save installer is added here, not in CreateAssets, so it reads
            // SaveLayout.FileDefinition after the setup has had a chance to call UseFile.
            ProjectInstallers.Add(Assets.Create<SaveProjectInstallerSO>("SaveProjectInstaller", ("_saveFileDefinition", SaveLayout.FileDefinition),
                ("_saveElementsDatabase", SaveLayout.Database), ("_objectsReference", SaveLayout.ObjectsReference)));

            // Index 0 is Main and index 1 is Town; Program loads 1 later.
            EngineHost.SetBuildScenes(("Assets/Scenes/Main.unity", BuildMainScene), ("Assets/Scenes/Town.unity", BuildTownScene));

            // The object stays inactive until the installers are set, because Unity runs Awake on
            // AddComponent for an active object and the context would start with none.
            var projectObject = new GameObject("ProjectContext");
            projectObject.SetActive(false);
            ProjectContext = projectObject.AddComponent<ProjectContext>();
            ProjectContext.ScriptableObjectInstallers = ProjectInstallers;
            projectObject.SetActive(true);

            // Loading index 0 runs BuildMainScene.
            EngineHost.LoadScene(0);
        }

        /// <summary>
        /// BuildingScene is raised after the scene's own objects exist and before the scene
        /// context, so objects added by handlers are installed with the rest. Only Main raises it.
        /// </summary>
        private void BuildMainScene()
        {
            Player = new GameObject("Player") {tag = "Player"};
            Assets.Fill(Player.AddComponent<ObjectInstaller>(), ("_guid", PlayerGuid), ("_gender", Gender.Female));
            Player.AddComponent<LimitterObjectInstaller>();
            Assets.Fill(Player.AddComponent<StatisticsObjectInstaller>(), ("_config", PlayerStatistics));
            AnimationAudio.AddTo(Player);

            var backpack = new GameObject("Backpack");
            backpack.transform.SetParent(Player.transform);
            // The backpack gets no GUID; _randomizeIfEmpty is set instead.
            Assets.Fill(backpack.AddComponent<ObjectInstaller>(), ("_randomizeIfEmpty", true));

            var crate = new GameObject("Crate");
            crate.transform.position = new Vector3(2f, 0f, 5f);
            crate.AddComponent<ObjectInstaller>();

            new GameObject("Debug").AddComponent<SceneManagerGUI>();

            BuildingScene?.Invoke(this);
            AddSceneContext();
        }

        private void BuildTownScene()
        {
            // Town replaces Player with a bare object that has no fixed GUID and no statistics.
            Player = new GameObject("Player") {tag = "Player"};
            Player.AddComponent<ObjectInstaller>();
            new GameObject("Merchant").AddComponent<ObjectInstaller>();
            new GameObject("Debug").AddComponent<SceneManagerGUI>();
            AddSceneContext();
        }

        /// <summary>
        /// The camera and event system come before the context so it finds them. The same
        /// inactive-then-active order as the project context applies, and every scene shares the
        /// one SceneInstallers list.
        /// </summary>
        private void AddSceneContext()
        {
            AnimationAudio.AddCamera();
            AddEventSystem();
            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            SceneContext = contextObject.AddComponent<SceneContext>();
            SceneContext.ScriptableObjectInstallers = SceneInstallers;
            contextObject.SetActive(true);
        }
    }
}
