// Stand-in for Unity.Mathematics (com.unity.mathematics, not rebuilt): float3, made from a Vector3, and
// math.distance, the Euclidean distance between two points.
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    public struct float3
    {
        internal readonly float x;
        internal readonly float y;
        internal readonly float z;

        private float3(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public static implicit operator float3(Vector3 v) => new float3(v.x, v.y, v.z);
    }

    public static class math
    {
        public static float distance(float3 x, float3 y)
        {
            float dx = x.x - y.x, dy = x.y - y.y, dz = x.z - y.z;
            return (float) Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
