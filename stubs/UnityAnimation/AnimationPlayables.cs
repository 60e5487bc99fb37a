// Stand-in for UnityEngine.Animations.AnimationLayerMixerPlayable, AnimatorControllerPlayable and
// AnimationPlayableOutput (Unity engine, not rebuilt): nothing is blended or posed. The layer mixer keeps
// its additive flags and avatar masks per layer, the controller playable its controller, the output its
// Animator target; all keep the playable state of Playables.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationLayerMixerPlayable : IPlayable, IPlayableNode
    {
        private readonly LayerMixerCore _node;

        private AnimationLayerMixerPlayable(LayerMixerCore p_node) => _node = p_node;

        PlayableCore IPlayableNode.Node => _node;

        public static AnimationLayerMixerPlayable Create(PlayableGraph graph, int inputCount = 0) =>
            new AnimationLayerMixerPlayable(new LayerMixerCore(graph, inputCount));

        /// <summary>Throws for a layer index beyond the inputs.</summary>
        public void SetLayerAdditive(uint layerIndex, bool value) => Layer(layerIndex).Additive[layerIndex] = value;

        /// <summary>Throws for a layer index beyond the inputs or a null mask.</summary>
        public void SetLayerMaskFromAvatarMask(uint layerIndex, AvatarMask mask)
        {
            var node = Layer(layerIndex);
            if (mask == null) throw new ArgumentNullException(nameof(mask));
            node.Masks[layerIndex] = mask;
        }

        /// <summary>Read side for the host and tests (src does not call it).</summary>
        public bool IsLayerAdditive(uint layerIndex) => Layer(layerIndex).Additive.TryGetValue(layerIndex, out var additive) && additive;

        private LayerMixerCore Layer(uint p_layerIndex)
        {
            var node = (LayerMixerCore) PlayableCore.Of(this);
            if (p_layerIndex >= node.Inputs.Count)
                throw new ArgumentOutOfRangeException(nameof(p_layerIndex), $"Layer {p_layerIndex} of {node.Inputs.Count} inputs.");
            return node;
        }
    }

    internal sealed class LayerMixerCore : PlayableCore
    {
        internal readonly Dictionary<uint, bool> Additive = new Dictionary<uint, bool>();
        internal readonly Dictionary<uint, AvatarMask> Masks = new Dictionary<uint, AvatarMask>();

        internal LayerMixerCore(PlayableGraph p_graph, int p_inputCount)
            : base(p_graph, typeof(AnimationLayerMixerPlayable), p_inputCount)
        {
        }
    }

    public struct AnimatorControllerPlayable : IPlayable, IPlayableNode
    {
        private readonly ControllerCore _node;

        private AnimatorControllerPlayable(ControllerCore p_node) => _node = p_node;

        PlayableCore IPlayableNode.Node => _node;

        public static AnimatorControllerPlayable Create(PlayableGraph graph, RuntimeAnimatorController controller) =>
            new AnimatorControllerPlayable(new ControllerCore(graph, controller));
    }

    internal sealed class ControllerCore : PlayableCore
    {
        internal readonly RuntimeAnimatorController Controller;

        internal ControllerCore(PlayableGraph p_graph, RuntimeAnimatorController p_controller)
            : base(p_graph, typeof(AnimatorControllerPlayable), 0)
        {
            Controller = p_controller;
        }
    }

    public struct AnimationPlayableOutput : IPlayableOutput, IPlayableOutputNode
    {
        private readonly OutputCore _core;

        private AnimationPlayableOutput(OutputCore p_core) => _core = p_core;

        OutputCore IPlayableOutputNode.Node => _core;

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target) =>
            new AnimationPlayableOutput(new OutputCore(graph, name, target));

        /// <summary>Read side for the host and tests (src does not call it).</summary>
        public Animator GetTarget() => (Animator) OutputCore.Of(this).Target;
    }
}
