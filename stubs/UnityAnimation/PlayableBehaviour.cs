// Stand-in for UnityEngine.Playables.IPlayableBehaviour, PlayableBehaviour and FrameData (Unity engine,
// not rebuilt): the script behind a ScriptPlayable. OnPlayableCreate runs when the playable is created,
// PrepareFrame when the frame step evaluates the graph.
namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour
    {
        void OnPlayableCreate(Playable playable);

        void PrepareFrame(Playable playable, FrameData info);
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnPlayableCreate(Playable playable)
        {
        }

        public virtual void PrepareFrame(Playable playable, FrameData info)
        {
        }

        /// <summary>The copy that ScriptPlayable.Create makes of a template: field by field.</summary>
        internal PlayableBehaviour Copy() => (PlayableBehaviour) MemberwiseClone();
    }

    public struct FrameData
    {
    }
}
