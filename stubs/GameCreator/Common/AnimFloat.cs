// Stand-in for Game Creator 2's AnimFloat (GameCreator.Runtime.Common, not rebuilt): a float whose
// Current follows Target over time; each UpdateWithDelta moves it at 1/Smooth per second, so a change of
// 1 takes Smooth seconds.
using System;

namespace GameCreator.Runtime.Common
{
    public class AnimFloat
    {
        public float Current { get; set; }
        public float Target { get; set; }
        public float Smooth { get; set; }

        /// <summary>Current and Target start at the value.</summary>
        public AnimFloat(float value, float smoothTime)
        {
            Current = value;
            Target = value;
            Smooth = smoothTime;
        }

        /// <summary>Moves Current toward Target by deltaTime / Smooth; a Smooth of 0 (or not a number) jumps there.</summary>
        public void UpdateWithDelta(float deltaTime)
        {
            if (!(Smooth > 0f))
            {
                Current = Target;
                return;
            }

            var step = deltaTime / Smooth;
            var gap = Target - Current;
            Current = Math.Abs(gap) <= step ? Target : Current + Math.Sign(gap) * step;
        }
    }
}
