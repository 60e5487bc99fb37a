// Stand-in for UnityEngine.Playables.PlayableGraph and DirectorUpdateMode (Unity engine, not rebuilt):
// a graph holds its playables and outputs. Every created, playing graph is evaluated once per frame by
// the host's frame step (EngineHost.Updating): from each output down through the inputs, each playable's
// time moves by the frame's delta x its speed while it plays, and script behaviours get PrepareFrame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        GameTime = 1
    }

    public struct PlayableGraph
    {
        private readonly GraphCore _core;

        private PlayableGraph(GraphCore p_core) => _core = p_core;

        /// <summary>The graph's state; throws if the graph was never created or is destroyed.</summary>
        internal GraphCore Core => _core != null && !_core.Destroyed
            ? _core
            : throw new InvalidOperationException("The PlayableGraph is not valid (never created or destroyed).");

        public static PlayableGraph Create(string name) => new PlayableGraph(new GraphCore(name));

        public void Play() => Core.Playing = true;

        public void Destroy() => Core.Destroy();

        public void SetTimeUpdateMode(DirectorUpdateMode value) => Core.Mode = value;

        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable
            where V : struct, IPlayable
        {
            return Core.Connect(PlayableCore.Find(source), sourceOutputPort, PlayableCore.Of(destination), destinationInputPort);
        }

        /// <summary>Read side for the host and tests (src does not call it): created and not destroyed.</summary>
        public bool IsValid() => _core != null && !_core.Destroyed;

        /// <summary>Read side for the host and tests (src does not call it): Play was called.</summary>
        public bool IsPlaying() => Core.Playing;
    }

    /// <summary>The state behind a PlayableGraph handle, and the per-frame evaluation of live graphs.</summary>
    internal sealed class GraphCore
    {
        private static readonly List<GraphCore> s_live = new List<GraphCore>();

        internal readonly string Name;
        internal readonly List<PlayableCore> Playables = new List<PlayableCore>();
        internal readonly List<OutputCore> Outputs = new List<OutputCore>();
        internal DirectorUpdateMode Mode = DirectorUpdateMode.GameTime;
        internal bool Playing;
        internal bool Destroyed;

        static GraphCore() => EngineHost.Updating += EvaluateAll;

        internal GraphCore(string p_name)
        {
            Name = p_name;
            s_live.Add(this);
        }

        internal void Destroy()
        {
            foreach (var playable in Playables.ToArray()) playable.Destroy();
            foreach (var output in Outputs) output.Destroyed = true;
            Outputs.Clear();
            Playing = false;
            Destroyed = true;
            s_live.Remove(this);
        }

        internal bool Connect(PlayableCore p_source, int p_sourcePort, PlayableCore p_destination, int p_destinationPort)
        {
            if (p_destination.Graph != this) throw new ArgumentException("The destination playable belongs to another graph.");
            if (p_destinationPort < 0 || p_destinationPort >= p_destination.Inputs.Count)
                throw new ArgumentOutOfRangeException(nameof(p_destinationPort), $"Input port {p_destinationPort} of {p_destination.Inputs.Count}.");

            // An empty slot reads as a null playable; connecting it leaves the input empty.
            if (p_source == null || p_source.Destroyed) return false;
            if (p_source.Graph != this) throw new ArgumentException("The source playable belongs to another graph.");
            if (p_sourcePort != 0) throw new ArgumentOutOfRangeException(nameof(p_sourcePort), "A playable has one output port.");

            if (p_destination.Inputs[p_destinationPort] != null)
            {
                Debug.LogError($"Cannot connect: input port {p_destinationPort} is already connected.");
                return false;
            }

            if (p_source.Output != null)
            {
                Debug.LogError("Cannot connect: the source's output port is already connected.");
                return false;
            }

            p_destination.Inputs[p_destinationPort] = p_source;
            p_source.Output = p_destination;
            return true;
        }

        private static void EvaluateAll()
        {
            foreach (var graph in s_live.ToArray())
            {
                // GameTime, the only mode src uses: the frame's scaled delta.
                if (graph.Playing && !graph.Destroyed) graph.Evaluate(Time.deltaTime);
            }
        }

        private void Evaluate(float p_deltaTime)
        {
            var visited = new HashSet<PlayableCore>();
            foreach (var output in Outputs.ToArray()) Visit(output.Source, p_deltaTime, visited);
        }

        /// <summary>The playable first, then its inputs; a slot rewired during the visit is visited again.</summary>
        private void Visit(PlayableCore p_node, float p_deltaTime, HashSet<PlayableCore> p_visited)
        {
            if (p_node == null || p_node.Destroyed || Destroyed || !p_visited.Add(p_node)) return;

            if (p_node.State == PlayState.Playing) p_node.Time += p_deltaTime * p_node.Speed;

            if (p_node.Behaviour != null)
            {
                try
                {
                    p_node.Behaviour.PrepareFrame(new Playable(p_node), new FrameData());
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }

            for (var i = 0; i < p_node.Inputs.Count && !p_node.Destroyed && !Destroyed; i++)
            {
                var input = p_node.Inputs[i];
                Visit(input, p_deltaTime, p_visited);

                var now = i < p_node.Inputs.Count ? p_node.Inputs[i] : null;
                if (now != input && now != null && !p_visited.Contains(now)) i--;
            }
        }
    }
}
