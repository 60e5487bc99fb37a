// Stand-in for Game Creator 2's ConfigGesture (GameCreator.Runtime.Characters, not rebuilt): how a
// gesture plays: wait DelayIn, fade in over TransitionIn to Weight, play at Speed for Duration, fade out
// over TransitionOut. A plain holder of those values, but Weight, which is always full (1); src reads no
// root-motion setting, so there is none.
using System;

namespace GameCreator.Runtime.Characters
{
    [Serializable]
    public struct ConfigGesture
    {
        public float DelayIn { get; set; }
        public float Duration { get; set; }
        public float Speed { get; set; }
        public float TransitionIn { get; set; }
        public float TransitionOut { get; set; }
        public float Weight => 1f;

        /// <summary>
        /// The real constructor also takes a root-motion flag, left out here because src never reads
        /// it. default(ConfigGesture) has every value 0, Speed included; Weight is always 1.
        /// </summary>
        public ConfigGesture(float delayIn, float duration, float speed, float transitionIn, float transitionOut)
        {
            DelayIn = delayIn;
            Duration = duration;
            Speed = speed;
            TransitionIn = transitionIn;
            TransitionOut = transitionOut;
        }
    }
}
