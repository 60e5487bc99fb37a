// Stand-in for Game Creator 2's ConfigGesture (GameCreator.Runtime.Characters, not rebuilt): how a
// gesture plays: wait DelayIn, fade in over TransitionIn to Weight, play at Speed for Duration, fade out
// over TransitionOut. A plain holder of those values; src reads no root-motion setting, so there is none.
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
        public float Weight { get; set; }

        /// <summary>
        /// Full weight (1). The real constructor also takes a root-motion flag, left out here because
        /// src never reads it. default(ConfigGesture) has every value 0, Speed and Weight included.
        /// </summary>
        public ConfigGesture(float delayIn, float duration, float speed, float transitionIn, float transitionOut)
        {
            DelayIn = delayIn;
            Duration = duration;
            Speed = speed;
            TransitionIn = transitionIn;
            TransitionOut = transitionOut;
            Weight = 1f;
        }
    }
}
