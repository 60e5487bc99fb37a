using System.Collections.Generic;
using System.Linq;
using AK.Wwise;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Locomotion.Logic;
using Sirenix.OdinInspector;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace ElleLia.Example
{
    /// <summary>
    /// The animation and audio assets of the start, made as the editor would save them, and what
    /// joins them to it: the project's animation and audio installers and animations database, the
    /// scene's audio installer and camera, and the player's animator, locomotion and audio installers.
    /// </summary>
    public sealed class AnimationAudio
    {
        /// <summary>The base controller's clips that the locomotion overrides.</summary>
        public const string StandIdle = "Human@Stand_Idle", StandFast = "Human@Stand_Fast_F";

        public RuntimeAnimatorController Controller { get; } = new RuntimeAnimatorController(Clip(StandIdle, 1f), Clip(StandFast, 1f));
        public AnimationActionSO Greet { get; } = Assets.Create<AnimationActionSO>("Greet");
        public AnimationActionSO Shrug { get; } = Assets.Create<AnimationActionSO>("Shrug");
        public AnimationDataSO Wave { get; }
        public AnimationDataSO Bow { get; } = Data("Bow", 0x00070002, 0.5f);
        public AnimationDataSO Nod { get; } = Data("Nod", 0x00070003, 0.5f);
        public AnimationDataSO ShrugData { get; } = Data("Shrug", 0x00070004, 0.5f);
        public AnimationDataSO Idle { get; } = Data("Idle_Calm", 0x00070005, 2f);
        public AnimationDataSO Sprint { get; } = Data("Sprint_Calm", 0x00070006, 0.8f);
        /// <summary>The player's default set: Greet (Wave, Bow, Nod), locomotion (Idle, Sprint), the fallback set.</summary>
        public AnimationSetSO DefaultSet { get; }
        /// <summary>The fallback set: Shrug.</summary>
        public AnimationSetSO FallbackSet { get; }
        public AnimationsDatabaseSO Database { get; } = Assets.Create<AnimationsDatabaseSO>("Animations_Database");
        public AnimationEventDefinitionSO ActionEvent { get; } = Assets.Create<AnimationEventDefinitionSO>("Action_Event");
        public AnimationEventDefinitionSO VfxEvent { get; } = Assets.Create<AnimationEventDefinitionSO>("Vfx_Event");
        public List<Bank> Banks { get; } = new List<Bank> {Wwise<Bank>("Init"), Wwise<Bank>("Main")};
        public SceneAudioData SceneAudio { get; } = new SceneAudioData
        {
            SelfInitialize = true,
            InitialStates = new List<State> {Wwise<State>("Day")},
            InitialSwitches = new List<Switch> {Wwise<Switch>("Surface_Grass")},
            InitialRTPCs = new List<InitialRTPC> {new InitialRTPC {Rtpc = Wwise<RTPC>("Wind"), InitialValue = 0.5f}},
            InitialEvents = new List<Event> {Wwise<Event>("Ambient_Forest")}
        };

        public AnimationAudio()
        {
            // The gestures' template controller, which the game keeps in a Resources folder.
            Resources.Register("GameCreator/AnimationClip", new RuntimeAnimatorController(Clip("Gesture", 1f)));

            var upperBody = Assets.Create<AnimationLayerDefinitionSO>("Upper_Body", ("_avatarMask", new AvatarMask {name = "Upper_Body"}), ("_index", 1u));
            Wave = Data("Wave", 0x00070001, 1f, Wwise<Event>("Wave_Whoosh"), upperBody);

            FallbackSet = Set("Base", null, null, (Shrug, new[] {ShrugData}));
            var locomotion = Assets.Create<LocomotionAnimationsDataSO>("Locomotion_Calm");
            locomotion.IdleAnimationData = Idle;
            locomotion.SprintAnimationData = Sprint;
            DefaultSet = Set("Calm", locomotion, FallbackSet, (Greet, new[] {Wave, Bow, Nod}));

            Database.DatabaseID = new UshortID(0x0007);
            Database.Elements = new[] {Wave, Bow, Nod, ShrugData, Idle, Sprint};
        }

        /// <summary>
        /// The project's animation and audio installers, the scene's audio installer, and the
        /// animations database among the container installer's databases.
        /// </summary>
        public void AddInstallers(Game p_game, ContainerProjectInstallerSO p_container)
        {
            p_container.Databases = p_container.Databases.Append(Database).ToArray<SerializedScriptableObject>();
            p_game.ProjectInstallers.Add(Assets.Create<AnimationProjectInstallerSO>("AnimationProjectInstaller",
                ("_defaultActionEvent", ActionEvent), ("_vfxActionEvent", VfxEvent)));
            p_game.ProjectInstallers.Add(Assets.Create<ProjectAudioInstallerSO>("ProjectAudioInstaller", ("_banks", Banks)));
            p_game.SceneInstallers.Add(Assets.Create<SceneAudioInstallerSO>("SceneAudioInstaller", ("_sceneAudioData", SceneAudio)));
        }

        /// <summary>The scene's main camera, which carries the audio listener.</summary>
        public void AddCamera()
        {
            var camera = new GameObject("Main Camera") {tag = "MainCamera"};
            camera.AddComponent<Camera>();
            camera.AddComponent<AkAudioListener>();
        }

        /// <summary>The player's animator (with the default set), locomotion and audio.</summary>
        public void AddTo(GameObject p_player)
        {
            Assets.Fill(p_player.AddComponent<AnimatorObjectInstaller>(), ("_animatorController", Controller), ("_defaultSet", DefaultSet));
            p_player.AddComponent<LocomotionObjectInstaller>();
            p_player.AddComponent<AudioObjectInstaller>();
        }

        public static AnimationClip Clip(string p_name, float p_length, bool p_looping = false) =>
            new AnimationClip {name = p_name, length = p_length, isLooping = p_looping};

        public static T Wwise<T>(string p_name) where T : BaseType, new()
        {
            var reference = new T();
            reference.SetName(p_name);
            return reference;
        }

        public static AnimationSetSO Set(string p_name, LocomotionAnimationsDataSO p_locomotion, AnimationSetSO p_fallback,
            params (AnimationActionSO Action, AnimationDataSO[] Animations)[] p_actions) =>
            Assets.Create<AnimationSetSO>(p_name, ("_locomotion", p_locomotion), ("_fallbackData", p_fallback),
                ("_actions", p_actions.Select(a => new AnimationActionReference {Action = a.Action, Animations = a.Animations}).ToArray()));

        public static AnimationDataSO Data(string p_clip, uint p_id, float p_length, Event p_sfx = null, AnimationLayerDefinitionSO p_layer = null)
        {
            var data = Assets.Create<AnimationDataSO>(p_clip);
            data.ElementID = new UintID(p_id);
            data.Animation = Clip(p_clip, p_length);
            data.MainSfx = p_sfx;
            data.PlayOptions = new PlayOptions {PlayLayer = p_layer};
            data.AnimationEvents = new List<EventSetOptions>();
            return data;
        }
    }
}
