// Stand-in for UnityEngine.Playables.ScriptPlayable<T> (Unity engine, not rebuilt): a playable that runs
// a behaviour. Create copies the given template (or makes a new T) and calls its OnPlayableCreate.
namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> : IPlayable, IPlayableNode where T : class, IPlayableBehaviour, new()
    {
        private readonly PlayableCore _node;

        private ScriptPlayable(PlayableCore p_node) => _node = p_node;

        PlayableCore IPlayableNode.Node => _node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template == null ? new T()
                : template is PlayableBehaviour playableBehaviour ? (T) (object) playableBehaviour.Copy()
                : template;
            return Make(graph, behaviour, inputCount);
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Make(graph, new T(), inputCount);

        public T GetBehaviour() => (T) PlayableCore.Of(this).Behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable._node);

        private static ScriptPlayable<T> Make(PlayableGraph p_graph, T p_behaviour, int p_inputCount)
        {
            var node = new PlayableCore(p_graph, typeof(ScriptPlayable<T>), p_inputCount) { Behaviour = p_behaviour };
            var playable = new ScriptPlayable<T>(node);
            p_behaviour.OnPlayableCreate(playable);
            return playable;
        }
    }
}
