/*
 * Defines the play modes, the set-picking modes and a per-call play configuration.
 * GesturesPlayableOutput.Play reads PlayMode, Config and Layer from that configuration.
 */
using AK.Wwise;
using GameCreator.Runtime.Characters;

namespace ElleLia.Core.Animator.Data
{
    public enum PlayMode
    {
        Default = 0,
        /// <summary>
        /// Force makes the active gesture end as the new one finishes blending in, even when the
        /// active one isn't looping.
        /// </summary>
        Force = 1,
        Queue = 2
    }
    
    public enum PlaySetMode
    {
        DefaultAnimation = 0,
        RandomAnimation = 1,
        NextAnimation = 2,
        LastAnimation = 3
    }

    public class AnimationPlayConfiguration
    {
        public float SpeedModifier = 1f;
        
        public PlayMode                  PlayMode;
        public PlaySetMode               PlaySetMode;
        public AnimationLayerDefinitionSO Layer;
        public ConfigGesture             Config;
        public bool                      ClearQueue;
        public Event                     Sfx;
        public bool                      Silent;
    }
}
