// Stand-in for Unity.Burst (com.unity.burst, not rebuilt): the BurstCompile attribute, which does
// nothing here; the marked jobs run as plain C#.
using System;

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method)]
    public class BurstCompileAttribute : Attribute
    {
        public BurstCompileAttribute()
        {
        }
    }
}
