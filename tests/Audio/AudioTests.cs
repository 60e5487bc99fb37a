/*
 * Tests the audio managers at project, scene and object level, plus the Wwise post instruction.
 * They check their results through the lists on AkSoundEngine: Banks, Posts, Switches, States,
 * RtpcValues and MissingEvents. Those lists are static and keep entries from earlier tests. So a
 * test reads either what was added after a count taken before Game.Start, or the last entry after
 * its own call. Each game is torn down by Dispose or a using declaration, and that teardown is
 * where bank unloads are recorded.
 */
using System.Linq;
using AK.Wwise;
using ElleLia.Core.Audio.Data;
using ElleLia.Core.Audio.Logic;
using ElleLia.Example;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using UnityEngine;
using Xunit;
using Event = AK.Wwise.Event;

namespace ElleLia.Core.Tests.Audio
{
    public class AudioTests
    {
        /// <summary>
        /// Builds a Wwise Event from a bare name through AnimationAudio.Wwise, so assertions can
        /// match recorded posts by that same name.
        /// </summary>
        private static Event Sound(string p_name) => AnimationAudio.Wwise<Event>(p_name);

        [Fact]
        public void ProjectAudioLoadsTheBanksInOrderUnloadsThemAtQuitAndSetsVolumes()
        {
            // Banks still holds entries from earlier games; counting first lets Skip(from) isolate
            // the loads and unloads of this game only.
            var from = AkSoundEngine.Banks.Count;
            var game = Game.Start();
            var loaded = AkSoundEngine.Banks.Skip(from).ToArray();

            // The expected RTPC of 75 matches 3 out of 4 scaled to 100, and it is set with a null
            // game object, which makes it global.
            game.Project.GetElement<IProjectAudioManager>().SetVolume(VolumeName.MusicVolume, 3f, 4f);
            var volume = AkSoundEngine.RtpcValues.Last();
            // Disposing before the asserts records the unloads, with false, after the loads and in
            // the same Init-then-Main order.
            game.Dispose();

            Assert.Equal(new[] {("Init", true), ("Main", true)}, loaded);
            Assert.Equal(("MusicVolume", (GameObject) null, 75f), volume);
            Assert.Equal(new[] {("Init", true), ("Main", true), ("Init", false), ("Main", false)}, AkSoundEngine.Banks.Skip(from));
        }

        [Fact]
        public void SceneAudioStartsOnTheCameraAndPlaysThroughPooledEmitters()
        {
            var states = AkSoundEngine.States.Count;
            using var game = Game.Start();
            var camera = Camera.main.gameObject;
            var audio = game.Scene.GetElement<ISceneAudioManager>();
            var npc = new GameObject("Npc") {transform = {position = new Vector3(3f, 0f, 1f)}};
            var step = Sound("Step");

            // The post lands on a pooled emitter rather than on npc itself: first.GameObject
            // carries the AkGameObj, which is enabled and moved to npc's position while playing.
            audio.Post(step, npc);
            var first = AkSoundEngine.Posts.Last();
            var emitter = first.GameObject.GetComponent<AkGameObj>();
            var playing = (emitter.enabled, emitter.transform.position);
            // Ending the playing id returns the emitter to the pool and disables it. The next
            // PostAndSwitch then reuses that same object and sets its switch there.
            AkSoundEngine.EndPlayingEvent(first.PlayingId);
            var ended = emitter.enabled;
            audio.PostAndSwitch(step, AnimationAudio.Wwise<Switch>("Surface_Stone"), npc);
            var second = AkSoundEngine.Posts.Last();
            // Stop is given npc, yet the event plays on the emitter; the manager still finds it,
            // stops it and disables the emitter.
            audio.Stop(step, npc);

            // Starting the scene alone sets up the camera: an enabled listener, the Day state, the
            // Surface_Grass switch, Wind at 0.5 and exactly one Ambient_Forest post.
            Assert.True(camera.GetComponent<AkAudioListener>().enabled);
            Assert.Equal(new[] {"Day"}, AkSoundEngine.States.Skip(states));
            Assert.Contains(("Surface_Grass", camera), AkSoundEngine.Switches);
            Assert.Contains(("Wind", camera, 0.5f), AkSoundEngine.RtpcValues);
            Assert.Single(AkSoundEngine.Posts, p_post => p_post.GameObject == camera && p_post.Name == "Ambient_Forest");
            Assert.Equal((true, npc.transform.position), playing);
            Assert.False(ended);
            Assert.Same(first.GameObject, second.GameObject);
            Assert.Contains(("Surface_Stone", emitter.gameObject), AkSoundEngine.Switches);
            Assert.False(second.IsPlaying);
            Assert.False(emitter.enabled);
        }

        [Fact]
        public void AnObjectPlaysAndSwitchesAudioOnItself()
        {
            using var game = Game.Start();
            var audio = game.Project.Player.GetElement<IAudioObjectManager>();

            // Assets.Create builds the definition with its "Event" field set. The object manager
            // posts it on its own owner, the player, not on a pooled emitter.
            audio.PlayAudio(Assets.Create<AudioEventObjectDefinitionSO>("Hello", ("Event", Sound("Hello"))));
            audio.SwitchAudio(Assets.Create<AudioSwitchObjectDefinitionSO>("Voice", ("Switch", AnimationAudio.Wwise<Switch>("Voice_Calm"))));

            Assert.Single(AkSoundEngine.Posts, p_post => p_post.GameObject == game.Player && p_post.Name == "Hello");
            Assert.Contains(("Voice_Calm", game.Player), AkSoundEngine.Switches);
        }

        [Fact]
        public void ThePostWwiseEventInstructionPostsOnTheTargetItResolves()
        {
            using var game = Game.Start();
            var character = game.Player.AddComponent<Character>();
            // Assets.Fill sets the private _event and _target fields; the target getter resolves
            // the Character's game object, which is the player.
            var instruction = Assets.Fill(new PostWwiseEventInstruction(), ("_event", Sound("Cheer")),
                ("_target", new PropertyGetGameObject(new GetGameObjectCharactersInstance(character))));

            // Args is given null, so the object to post on can only come from _target.
            instruction.Execute(new Args(null));

            Assert.Single(AkSoundEngine.Posts, p_post => p_post.GameObject == game.Player && p_post.Name == "Cheer");
        }

        [Fact]
        public void StopFindsTheEventOnItsObjectAfterPostOrPostAndSwitch()
        {
            using var game = Game.Start();
            var audio = game.Scene.GetElement<ISceneAudioManager>();
            var npc = new GameObject("Npc");
            var voice = Sound("Voice");

            // Music and Voice share npc, so Stop must match on the event as well as the object;
            // only Voice stops, whether it was posted plainly or with a switch.
            audio.Post(Sound("Music"), npc);
            var music = AkSoundEngine.Posts.Last();
            audio.PostAndSwitch(voice, AnimationAudio.Wwise<Switch>("Mood_Happy"), npc);
            var spoken = AkSoundEngine.Posts.Last();
            audio.Stop(voice, npc);

            Assert.True(music.IsPlaying);
            Assert.False(spoken.IsPlaying);
        }

        [Fact]
        public void AnEmitterReturnsToThePoolOnceWhenStoppedThenEndedOrWhenItsPostFails()
        {
            using var game = Game.Start();
            var audio = game.Scene.GetElement<ISceneAudioManager>();
            var npc = new GameObject("Npc");
            var step = Sound("Step");
            var missing = Sound("Missing");
            // Posts of a name in MissingEvents fail; the name is removed at the end because the
            // list outlives this test.
            AkSoundEngine.MissingEvents.Add("Missing");

            // Stopping and then ending the same post must hand its emitter back once. Left and
            // Right, both still playing, must then get different objects, which would not hold if
            // the pool had that emitter twice.
            audio.Post(step, npc);
            audio.Stop(step, npc);
            AkSoundEngine.EndPlayingEvent(AkSoundEngine.Posts.Last().PlayingId);
            audio.Post(Sound("Left"), npc);
            audio.Post(Sound("Right"), npc);
            var (left, right) = (AkSoundEngine.Posts[AkSoundEngine.Posts.Count - 2], AkSoundEngine.Posts.Last());
            // Each of the 32 failing posts must give its emitter back, and a normal Step post
            // afterwards still goes through.
            for (var i = 0; i < 32; i++) audio.Post(missing, npc);
            audio.Post(step, npc);
            AkSoundEngine.MissingEvents.Remove("Missing");

            Assert.NotSame(left.GameObject, right.GameObject);
            Assert.Equal("Step", AkSoundEngine.Posts.Last().Name);
        }
    }
}
