// Stand-in for UnityEngine.Playables.PlayableExtensions (Unity engine, not rebuilt): the calls on any
// playable handle, which read and change the state its node keeps (inputs, weights, speed, time, done
// flag, play state). Calls on an empty or destroyed playable throw; bad port indices throw.
namespace UnityEngine.Playables
{
    public static class PlayableExtensions
    {
        public static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            var node = PlayableCore.Of(playable);
            node.CheckInput(inputIndex);
            return new Playable(node.Inputs[inputIndex]);
        }

        /// <summary>The playable this one feeds (one output port); an empty playable if none.</summary>
        public static Playable GetOutput<U>(this U playable, int outputIndex) where U : struct, IPlayable
        {
            var node = PlayableCore.Of(playable);
            if (outputIndex != 0) throw new System.ArgumentOutOfRangeException(nameof(outputIndex), "A playable has one output port.");
            return new Playable(node.Output);
        }

        public static bool IsDone<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).Done;

        public static void SetDone<U>(this U playable, bool value) where U : struct, IPlayable => PlayableCore.Of(playable).Done = value;

        /// <summary>Connecting an empty playable leaves the input empty.</summary>
        public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex)
            where U : struct, IPlayable
            where V : struct, IPlayable
        {
            var node = PlayableCore.Of(playable);
            node.Graph.Connect(PlayableCore.Find(sourcePlayable), sourceOutputIndex, node, inputIndex);
        }

        public static void DisconnectInput<U>(this U playable, int inputPort) where U : struct, IPlayable =>
            PlayableCore.Of(playable).Disconnect(inputPort);

        public static void Destroy<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).Destroy();

        public static void Pause<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).State = PlayState.Paused;

        public static void Play<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).State = PlayState.Playing;

        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable =>
            PlayableCore.Of(playable).SetInputCount(value);

        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            var node = PlayableCore.Of(playable);
            node.CheckInput(inputIndex);
            node.Weights[inputIndex] = weight;
        }

        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable => PlayableCore.Of(playable).Speed = value;

        /// <summary>Read side for the host and tests (src does not call it): not empty and not destroyed.</summary>
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable
        {
            var node = PlayableCore.Find(playable);
            return node != null && !node.Destroyed;
        }

        /// <summary>Read side for the host and tests (src does not call it).</summary>
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).Inputs.Count;

        /// <summary>Read side for the host and tests (src does not call it).</summary>
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            var node = PlayableCore.Of(playable);
            node.CheckInput(inputIndex);
            return node.Weights[inputIndex];
        }

        /// <summary>Read side for the host and tests (src does not call it).</summary>
        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).Speed;

        /// <summary>Read side for the host and tests (src does not call it): seconds, moved by each frame's
        /// delta x speed while playing.</summary>
        public static double GetTime<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).Time;

        /// <summary>Read side for the host and tests (src does not call it).</summary>
        public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable => PlayableCore.Of(playable).State;
    }
}
