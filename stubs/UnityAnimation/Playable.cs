// Stand-in for UnityEngine.Playables.IPlayable, Playable and PlayState (Unity engine, not rebuilt): a
// Playable is a handle on a node of a graph that keeps its inputs, input weights, the one playable its
// output feeds, speed, time, done flag and play state.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public interface IPlayable
    {
    }

    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public struct Playable : IPlayable, IPlayableNode
    {
        private readonly PlayableCore _node;

        internal Playable(PlayableCore p_node) => _node = p_node;

        PlayableCore IPlayableNode.Node => _node;

        /// <summary>Read side for the host and tests (src does not call it): the playable's own type, e.g.
        /// typeof(AnimationLayerMixerPlayable) or typeof(ScriptPlayable&lt;T&gt;); null for an empty input.</summary>
        public Type GetPlayableType() => _node?.PlayableType;
    }

    /// <summary>How the stand-in reaches the node behind any playable handle.</summary>
    internal interface IPlayableNode
    {
        PlayableCore Node { get; }
    }

    /// <summary>The state behind a playable handle.</summary>
    internal class PlayableCore
    {
        internal readonly GraphCore Graph;
        internal readonly Type PlayableType;
        internal readonly List<PlayableCore> Inputs = new List<PlayableCore>();
        internal readonly List<float> Weights = new List<float>();
        internal IPlayableBehaviour Behaviour;
        /// <summary>The playable whose input this one's (single) output port is connected to.</summary>
        internal PlayableCore Output;
        internal double Speed = 1;
        internal double Time;
        internal bool Done;
        internal bool Destroyed;
        internal PlayState State = PlayState.Playing;

        internal PlayableCore(PlayableGraph p_graph, Type p_playableType, int p_inputCount)
        {
            Graph = p_graph.Core;
            PlayableType = p_playableType;
            SetInputCount(p_inputCount);
            Graph.Playables.Add(this);
        }

        /// <summary>The live node behind a handle; throws for an empty or destroyed one.</summary>
        internal static PlayableCore Of<U>(U p_playable) where U : struct, IPlayable
        {
            var node = Find(p_playable);
            if (node == null || node.Destroyed) throw new InvalidOperationException("The playable is not valid (null or destroyed).");
            return node;
        }

        /// <summary>The node behind a handle, or null for an empty one.</summary>
        internal static PlayableCore Find<U>(U p_playable) where U : struct, IPlayable => ((IPlayableNode) p_playable).Node;

        internal void CheckInput(int p_index)
        {
            if (p_index < 0 || p_index >= Inputs.Count)
                throw new ArgumentOutOfRangeException(nameof(p_index), $"Input {p_index} of {Inputs.Count}.");
        }

        internal void SetInputCount(int p_count)
        {
            if (p_count < 0) throw new ArgumentOutOfRangeException(nameof(p_count));
            while (Inputs.Count > p_count)
            {
                Disconnect(Inputs.Count - 1);
                Inputs.RemoveAt(Inputs.Count - 1);
                Weights.RemoveAt(Weights.Count - 1);
            }

            while (Inputs.Count < p_count)
            {
                Inputs.Add(null);
                Weights.Add(0f);
            }
        }

        /// <summary>Empties the input slot; its weight stays.</summary>
        internal void Disconnect(int p_index)
        {
            CheckInput(p_index);
            var input = Inputs[p_index];
            if (input == null) return;
            input.Output = null;
            Inputs[p_index] = null;
        }

        /// <summary>Destroys this playable only: its links are cut, its inputs stay in the graph.</summary>
        internal void Destroy()
        {
            for (var i = 0; i < Inputs.Count; i++) Disconnect(i);

            if (Output != null)
            {
                var slot = Output.Inputs.IndexOf(this);
                if (slot >= 0) Output.Inputs[slot] = null;
                Output = null;
            }

            foreach (var output in Graph.Outputs)
            {
                if (output.Source == this) output.Source = null;
            }

            Graph.Playables.Remove(this);
            Destroyed = true;
        }
    }
}
