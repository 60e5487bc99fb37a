/*
 * Tests for the player's animation object manager, driven through a stepped game session. Each
 * test starts a game, takes the manager from the project's player and drives it with Play, Stop,
 * EnterSet and ExitSet calls. It then reads the playable graph, mixer weights, event logs and
 * animator override clips to check the result. The graph fields are not public, so they are read
 * by reflection through Get. With Dt each step advances a fixed eighth of a second, so fade
 * weights land on exact values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Animator.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Example;
using GameCreator.Runtime.Characters;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using Xunit;

namespace ElleLia.Core.Tests.Animation
{
    public class AnimatorTests
    {
        /// <summary>
        /// Fixed step length in seconds; the expected weight sequences below are worked out for
        /// this value.
        /// </summary>
        private const float Dt = 0.125f;

        /// <summary>
        /// The animator manager is an element of the project's player container, so it exists only
        /// once a player is set.
        /// </summary>
        private static IAnimatorObjectManager Manager(Game p_game) => p_game.Project.Player.GetElement<IAnimatorObjectManager>();

        /// <summary>A private field or an internal property, as the graph and routines are not public.</summary>
        private static T Get<T>(object p_owner, string p_name)
        {
            // Reads instance members that are not public; public members are not matched by these
            // flags.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var type = p_owner.GetType();
            // The field is tried first and the property second. A field that exists but holds null
            // also falls through to the property lookup, and a missing property then throws. The
            // cast unboxes value types such as PlayableGraph or bool.
            return (T) (type.GetField(p_name, flags)?.GetValue(p_owner) ?? type.GetProperty(p_name, flags).GetValue(p_owner));
        }

        /// <summary>
        /// The gestures playable is the source of the animation output; its input 0 is the newest
        /// gesture and, before any gesture, the sets playable.
        /// </summary>
        private static Playable Gestures(IAnimatorObjectManager p_manager) => Get<ScriptPlayable<GesturesPlayableOutput>>(p_manager, "_gesturesOutput");

        /// <summary>The mixer weight of a gesture's clip.</summary>
        private static float Weight(Playable p_gesture) => p_gesture.GetInput(0).GetInputWeight(1);

        /// <summary>
        /// After the first step the player's animator, controller and events are bound and the
        /// graph plays; loading another scene destroys the graph.
        /// </summary>
        [Fact]
        public void ThePlayerGetsItsRigAtSceneStartAndItsGraphIsDestroyedOnUnload()
        {
            using var game = Game.Start();
            game.Step();
            var manager = Manager(game);
            var graph = Get<PlayableGraph>(manager, "_playableGraph");
            var output = Get<AnimationPlayableOutput>(manager, "_animationOutput");
            // The chain is output, then gestures playable, then sets playable at its input 0, then
            // the current set at the sets' input 0.
            var sets = output.GetSourcePlayable().GetInput(0);

            Assert.Same(game.Player.GetComponent<UnityEngine.Animator>(), manager.Animator);
            Assert.Same(manager.AnimatorController, manager.Animator.runtimeAnimatorController);
            Assert.Same(game.AnimationAudio.Controller, manager.AnimatorController.runtimeAnimatorController);
            // Root motion is expected off on the bound animator.
            Assert.False(manager.Animator.applyRootMotion);
            Assert.Same(game.Player.GetComponent<AnimatorEventsHandler>(), manager.Events);
            Assert.True(graph.IsPlaying());
            Assert.Same(manager.Animator, output.GetTarget());
            Assert.Equal(typeof(ScriptPlayable<GesturesPlayableOutput>), output.GetSourcePlayable().GetPlayableType());
            Assert.Equal(typeof(ScriptPlayable<SetsPlayableOutput>), sets.GetPlayableType());
            Assert.Equal(typeof(ScriptPlayable<SetPlayableBehaviour>), sets.GetInput(0).GetPlayableType());
            // Under the default set, Greet is expected to resolve to Wave.
            Assert.Same(game.AnimationAudio.Wave, manager.GetSetAnimation(game.AnimationAudio.Greet, false));

            game.Project.GetElement<IScenesProjectManager>().LoadScene(1);
            game.Step();
            // The graph reference was taken before the load, so IsValid shows that the old graph
            // itself was destroyed.
            Assert.False(graph.IsValid());
        }

        /// <summary>
        /// Covers a faded gesture with task callbacks, a queued gesture picked from the set,
        /// replacement by later plays, a forced play and the sound post.
        /// </summary>
        [Fact]
        public void GesturesPlayInTheirModesWithFadesTasksEventsAndSound()
        {
            using var game = Game.Start();
            var assets = game.AnimationAudio;
            var manager = Manager(game);
            var gestures = Gestures(manager);
            var log = new List<string>();
            manager.OnAnimationStarted += p_clip => log.Add("started " + p_clip);
            manager.OnAnimationEnded += p_clip => log.Add("ended " + p_clip);
            // One step before playing, so the gesture's first sample starts from a running graph.
            game.Step(1, Dt);

            // Manager events and task callbacks are both logged, so their relative order can be
            // checked.
            manager.Play(assets.Wave, new AnimationPlayConfiguration {Config = new ConfigGesture(0.25f, 0f, 1f, 0.25f, 0.25f)})
                .Started(() => log.Add("task started")).Ended(() => log.Add("task ended"));
            // Queued behind Wave. LastAnimation resolves Greet through the set, and the log shows
            // it becomes Nod.
            manager.Play(assets.Greet, new AnimationPlayConfiguration {PlayMode = PlayMode.Queue, PlaySetMode = PlaySetMode.LastAnimation});
            var weights = new List<float>();
            // Samples the current gesture's clip weight after each of nine steps of 0.125 s.
            for (var i = 0; i < 9; i++)
            {
                game.Step(1, Dt);
                weights.Add(Weight(gestures.GetInput(0)));
            }

            // Six more steps let the queued Nod run to its end; the log is copied before the later
            // plays add entries.
            game.Step(6, Dt);
            var queue = new List<string>(log);

            manager.Play(assets.Bow.Animation);
            game.Step(1, Dt);
            // Each new play puts its gesture at input 0, so the previous one must be captured
            // after each step.
            var bow = gestures.GetInput(0);
            manager.Play(assets.Nod.Animation);
            game.Step(1, Dt);
            var nod = gestures.GetInput(0);
            // The nod's mixer and the clip at that mixer's input 1, kept so their destruction can
            // be checked too.
            var nodParts = new[] {nod.GetInput(0), nod.GetInput(0).GetInput(1)};
            // A forced play is expected to destroy the gesture it replaces, Nod here, while the
            // older Bow stays valid.
            manager.Play(assets.ShrugData, new AnimationPlayConfiguration {PlayMode = PlayMode.Force});
            game.Step(2, Dt);

            // Weight rises and falls by 0.5 per 0.125 s step, which matches the 0.25 s fades; it
            // holds at 1 between them and is 0 once faded out.
            Assert.Equal(new[] {0f, 0.5f, 1f, 1f, 1f, 1f, 0.5f, 0f, 0f}, weights);
            // The manager's start event comes before the task's start, and the task's end comes
            // before the manager's end. The queued Nod starts only after Wave has ended.
            Assert.Equal(new[] {"started Wave", "task started", "task ended", "ended Wave", "started Nod", "ended Nod"}, queue);
            // Exactly one sound post named Wave_Whoosh on the player object is expected from the
            // whole run.
            Assert.Single(AkSoundEngine.Posts, p_post => p_post.GameObject == game.Player && p_post.Name == "Wave_Whoosh");
            Assert.True(bow.IsValid());
            Assert.False(nod.IsValid());
            Assert.DoesNotContain(nodParts, p_part => p_part.IsValid());
        }

        /// <summary>
        /// Checks set-change announcements and how GetSetAnimation resolves an action through the
        /// entered set, its fallback set and the default set.
        /// </summary>
        [Fact]
        public void SetsAnnounceTheirChangeAndAnimationsAreLookedUpThroughFallbackAndDefault()
        {
            using var game = Game.Start();
            var assets = game.AnimationAudio;
            var manager = Manager(game);
            var attack = Assets.Create<AnimationActionSO>("Attack");
            var slash = AnimationAudio.Data("Slash", 0, 1f);
            // Combat maps only the new Attack action, to Slash, and names the shared fallback set.
            var combat = AnimationAudio.Set("Combat", null, assets.FallbackSet, (attack, new[] {slash}));
            var changes = new List<AnimationSetSO>();
            manager.OnSetChanged += changes.Add;
            // The first step announces the default set, which becomes the first entry of changes.
            game.Step();

            manager.EnterSet(combat);
            game.Step();
            // Attack is found in Combat and Shrug is taken from elsewhere. Greet gives Wave with
            // the flag true and null with it false.
            var inCombat = new[] {manager.GetSetAnimation(attack, false), manager.GetSetAnimation(assets.Shrug, false),
                manager.GetSetAnimation(assets.Greet, true), manager.GetSetAnimation(assets.Greet, false)};
            // Three set calls in one frame lead to a single announcement after the step, back to
            // the default set.
            manager.ExitSet(assets.DefaultSet);
            manager.EnterSet(assets.FallbackSet);
            manager.ExitSet();
            game.Step();
            // NextAnimation steps through Greet's list on each call: Bow, Nod, then back round to
            // Wave. LastAnimation gives Nod.
            var picks = new[] {PlaySetMode.DefaultAnimation, PlaySetMode.NextAnimation, PlaySetMode.NextAnimation, PlaySetMode.NextAnimation,
                PlaySetMode.LastAnimation}.Select(p_mode => manager.GetSetAnimation(assets.Greet, false, p_mode)).ToArray();

            Assert.Equal(new[] {assets.DefaultSet, combat, assets.DefaultSet}, changes);
            Assert.Equal(new[] {slash, assets.ShrugData, assets.Wave, null}, inCombat);
            Assert.Equal(new[] {assets.Wave, assets.Bow, assets.Nod, assets.Wave, assets.Nod}, picks);
            // RandomAnimation is only expected to return Wave or Bow here.
            Assert.Contains(manager.GetSetAnimation(assets.Greet, false, PlaySetMode.RandomAnimation), new[] {assets.Wave, assets.Bow});
        }

        /// <summary>
        /// Checks the animator floats that locomotion sets and how each set's locomotion data
        /// overrides the controller's idle and fast clips.
        /// </summary>
        [Fact]
        public void LocomotionSetsTheAnimatorFloatsAndTheLocomotionClipsOfEachSet()
        {
            using var game = Game.Start();
            var assets = game.AnimationAudio;
            var manager = Manager(game);
            var controller = manager.AnimatorController;
            var alert = Assets.Create<LocomotionAnimationsDataSO>("Locomotion_Alert");
            alert.IdleAnimationData = AnimationAudio.Data("Idle_Alert", 0, 1f);
            alert.SprintAnimationData = AnimationAudio.Data("Sprint_Alert", 0, 1f);
            // A value placed by hand before the step, so the step's reset to 0 can be seen.
            manager.Animator.SetFloat(UnityEngine.Animator.StringToHash("Grounded"), 0.5f);
            game.Step();
            // Override clips under the default set, read from the controller by the stand idle and
            // stand fast slots.
            var calm = (controller[AnimationAudio.StandIdle], controller[AnimationAudio.StandFast]);

            // A set with no locomotion data is expected to leave the previous clips in place.
            manager.EnterSet(AnimationAudio.Set("Plain", null, null));
            game.Step();
            var plain = (controller[AnimationAudio.StandIdle], controller[AnimationAudio.StandFast]);
            // Alert's locomotion data sets only idle and sprint, and both slots take its clips.
            manager.EnterSet(AnimationAudio.Set("Alert", alert, null));
            game.Step();

            Assert.Equal(0f, manager.Animator.GetFloat("Grounded"));
            Assert.Equal(1f, manager.Animator.GetFloat("Stand"));
            Assert.Equal((assets.Idle.Animation, assets.Sprint.Animation), calm);
            Assert.Equal(calm, plain);
            Assert.Equal((alert.IdleAnimationData.Animation, alert.SprintAnimationData.Animation),
                (controller[AnimationAudio.StandIdle], controller[AnimationAudio.StandFast]));
        }

        /// <summary>
        /// Checks database lookup by name and by id, the frame count of a clip, event forwarding to
        /// listeners and the project's default action events.
        /// </summary>
        [Fact]
        public void TheCatalogueFindsAnimationsAndEventsReachTheirListeners()
        {
            using var game = Game.Start();
            var assets = game.AnimationAudio;
            var manager = Manager(game);
            var project = game.Project.GetElement<IAnimationProjectManager>();
            var jump = AnimationAudio.Data("Jump", 0, 1.05f);
            // A Data clip made with 1.05 and a 30 fps rate is expected to report 31 frames.
            jump.Animation.frameRate = 30f;
            var heard = new List<string>();
            manager.Events.OnAnimationEvent += heard.Add;

            // The call is made directly, so the listener is expected to be invoked with the same
            // name during the call.
            manager.Events.AnimationEvent("Foot_Step");

            Assert.Same(assets.Bow, assets.Database.GetElementByName("Bow"));
            // The high half of the id, 0x0007, selects the database and the low half, 2, the
            // element.
            Assert.Same(assets.Bow, game.Project.Databases.GetDatabaseElement<AnimationDataSO>(0x00070002));
            Assert.Equal(31, jump.AnimationFrames);
            Assert.Equal(new[] {"Foot_Step"}, heard);
            Assert.Same(assets.ActionEvent, project.DefaultActionEvent);
            Assert.Same(assets.VfxEvent, project.VfxActionEvent);
        }

        /// <summary>
        /// Entering a set is announced only on a later step. The new set's playable replaces the
        /// old one at the sets input and keeps the old set at its own mixer's input 0.
        /// </summary>
        [Fact]
        public void AnEnteredSetStaysInTheGraphAndIsAnnouncedOneStepLater()
        {
            using var game = Game.Start();
            var manager = Manager(game);
            var sets = Get<ScriptPlayable<SetsPlayableOutput>>(manager, "_setsOutput");
            var combat = AnimationAudio.Set("Combat", null, null);
            game.Step(2);
            // The set playable in place before entering, used to check that the new set wraps it.
            var calm = sets.GetInput(0);
            var changes = new List<AnimationSetSO>();
            manager.OnSetChanged += changes.Add;

            manager.EnterSet(combat);
            // Count taken right after EnterSet, before any step.
            var atOnce = changes.Count;
            game.Step(2);

            Assert.Equal(0, atOnce);
            Assert.Equal(new[] {combat}, changes);
            Assert.Equal(typeof(ScriptPlayable<SetPlayableBehaviour>), sets.GetInput(0).GetPlayableType());
            // Input 1 of the new set's mixer is expected to be fully weighted after two steps.
            Assert.Equal(1f, sets.GetInput(0).GetInput(0).GetInputWeight(1));
            Assert.Equal(calm, sets.GetInput(0).GetInput(0).GetInput(0));
        }

        /// <summary>
        /// A play without configuration shows at full weight, and a queued play on another layer
        /// starts only after it ends.
        /// </summary>
        [Fact]
        public void APlayWithoutConfigurationShowsAtFullWeightEndsAndTheQueuedPlayThenStarts()
        {
            using var game = Game.Start();
            var manager = Manager(game);
            var log = new List<string>();
            // Builds a layer definition asset by setting its private fields: an avatar mask and
            // index 2.
            var face = Assets.Create<AnimationLayerDefinitionSO>("Face", ("_avatarMask", new AvatarMask {name = "Face"}), ("_index", 2u));

            manager.Play(game.AnimationAudio.Bow.Animation).Ended(() => log.Add("bow ended"));
            manager.Play(game.AnimationAudio.Nod.Animation, new AnimationPlayConfiguration {PlayMode = PlayMode.Queue, Layer = face})
                .Started(() => log.Add("nod started"));
            // After two steps the unconfigured gesture is expected at weight 1, with no fade seen.
            game.Step(2, Dt);
            var weight = Weight(Gestures(manager).GetInput(0));
            game.Step(4, Dt);

            Assert.Equal(1f, weight);
            Assert.Equal(new[] {"bow ended", "nod started"}, log);
        }

        /// <summary>
        /// EnterSet followed by Stop in the same frame must still lead to one announcement of the
        /// entered set.
        /// </summary>
        [Fact]
        public void ASetEnteredThenStoppedInOneFrameIsStillAnnounced()
        {
            using var game = Game.Start();
            var manager = Manager(game);
            var guard = AnimationAudio.Set("Guard", null, null);
            var changes = new List<AnimationSetSO>();
            game.Step();
            // Subscribed after the first step, so the default set's announcement is not recorded.
            manager.OnSetChanged += changes.Add;

            manager.EnterSet(guard);
            manager.Stop();
            game.Step(2);

            Assert.Equal(new[] {guard}, changes);
        }

        /// <summary>
        /// A looping gesture fades in, keeps playing at full weight and is destroyed only after a
        /// new gesture has fully covered it.
        /// </summary>
        [Fact]
        public void ALoopingGesturePlaysAfterItsDelayAndStaysUntilTheNextCoversIt()
        {
            using var game = Game.Start();
            var manager = Manager(game);
            var gestures = Gestures(manager);
            game.Step(1, Dt);

            manager.Play(AnimationAudio.Clip("Dance", 1f, true), new AnimationPlayConfiguration {Config = new ConfigGesture(0.25f, 0f, 1f, 0.25f, 0.25f)});
            // Captured right after Play, because the gesture is put at input 0 without a step.
            var loop = gestures.GetInput(0);
            var weights = new List<float>();
            for (var i = 0; i < 3; i++)
            {
                game.Step(1, Dt);
                weights.Add(Weight(loop));
            }

            // After three steps the looping clip at input 1 of the gesture mixer is expected to be
            // Playing.
            var afterDelay = loop.GetInput(0).GetInput(1).GetPlayState();
            // Eight more steps take it well past the clip's one-second length; the loop keeps its
            // weight at 1.
            game.Step(8, Dt);
            weights.Add(Weight(loop));
            // Bow's last fade value is 0 while the loop used 0.25.
            manager.Play(game.AnimationAudio.Bow, new AnimationPlayConfiguration {Config = new ConfigGesture(0.25f, 0f, 1f, 0.25f, 0f)});
            game.Step(3, Dt);
            // Three steps later both gestures are at weight 1 and the loop is still valid; two
            // more steps destroy it.
            var covering = (loop.IsValid(), Weight(loop), Weight(gestures.GetInput(0)));
            game.Step(2, Dt);

            Assert.Equal(new[] {0f, 0.5f, 1f, 1f}, weights);
            Assert.Equal(PlayState.Playing, afterDelay);
            Assert.Equal((true, 1f, 1f), covering);
            Assert.False(loop.IsValid());
        }

        /// <summary>
        /// Stop ends the current gesture and starts the queued one, and destroying the player ends
        /// the gesture routine.
        /// </summary>
        [Fact]
        public void StopEndsTheGestureAndStartsTheQueueAndDisposingEndsTheRoutine()
        {
            using var game = Game.Start();
            var manager = Manager(game);
            var log = new List<string>();
            manager.Play(game.AnimationAudio.Wave).Ended(() => log.Add("wave ended"));
            manager.Play(game.AnimationAudio.Bow, new AnimationPlayConfiguration {PlayMode = PlayMode.Queue}).Started(() => log.Add("bow started"));
            game.Step(1, Dt);

            manager.Stop();
            game.Step(3, Dt);
            // The routine is read before the player is destroyed; its internal IsDone flag is then
            // checked after one step.
            var routine = Get<Coroutine>(manager, "_gestureCoroutine");
            Object.Destroy(game.Player);
            game.Step(1, Dt);

            Assert.Equal(new[] {"wave ended", "bow started"}, log);
            Assert.True(Get<bool>(routine, "IsDone"));
        }
    }
}
