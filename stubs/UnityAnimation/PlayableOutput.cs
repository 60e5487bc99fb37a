// Stand-in for UnityEngine.Playables.IPlayableOutput and PlayableOutputExtensions (Unity engine, not
// rebuilt): a graph output keeps its name, its target and the source playable that the frame step
// evaluates from.
using System;

namespace UnityEngine.Playables
{
    public interface IPlayableOutput
    {
    }

    public static class PlayableOutputExtensions
    {
        /// <summary>An empty playable clears the source.</summary>
        public static void SetSourcePlayable<U, V>(this U output, V value)
            where U : struct, IPlayableOutput
            where V : struct, IPlayable
        {
            var core = OutputCore.Of(output);
            var source = PlayableCore.Find(value);
            if (source != null && source.Destroyed) throw new InvalidOperationException("The playable is destroyed.");
            if (source != null && source.Graph != core.Graph) throw new ArgumentException("The playable belongs to another graph.");
            core.Source = source;
        }

        /// <summary>Read side for the host and tests (src does not call it).</summary>
        public static Playable GetSourcePlayable<U>(this U output) where U : struct, IPlayableOutput =>
            new Playable(OutputCore.Of(output).Source);
    }

    /// <summary>How the stand-in reaches the state behind any output handle.</summary>
    internal interface IPlayableOutputNode
    {
        OutputCore Node { get; }
    }

    /// <summary>The state behind a graph output handle.</summary>
    internal sealed class OutputCore
    {
        internal readonly GraphCore Graph;
        internal readonly string Name;
        internal readonly Object Target;
        internal PlayableCore Source;
        internal bool Destroyed;

        internal OutputCore(PlayableGraph p_graph, string p_name, Object p_target)
        {
            Graph = p_graph.Core;
            Name = p_name;
            Target = p_target;
            Graph.Outputs.Add(this);
        }

        internal static OutputCore Of<U>(U p_output) where U : struct, IPlayableOutput
        {
            var core = ((IPlayableOutputNode) p_output).Node;
            if (core == null || core.Destroyed) throw new InvalidOperationException("The playable output is not valid (null or destroyed).");
            return core;
        }
    }
}
