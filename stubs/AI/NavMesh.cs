// Stand-in for UnityEngine.AI's NavMesh and NavMeshHit (Unity engine AI module, not rebuilt): the navmesh
// is a set of points that the host registers. SamplePosition finds the nearest registered point within
// maxDistance. Areas are not modelled: every point counts as walkable and areaMask is not checked.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        private static readonly List<Vector3> s_points = new List<Vector3>();

        /// <summary>
        /// Host-only: src never calls it. Replaces the navmesh with these points; no points empties it.
        /// </summary>
        public static void SetPoints(params Vector3[] points)
        {
            s_points.Clear();
            s_points.AddRange(points);
        }

        /// <summary>
        /// True with hit.position at the registered point nearest to sourcePosition, if one lies within
        /// maxDistance (inclusive; the first registered wins a tie); else false and a default hit.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            var found = false;
            var best = maxDistance;
            foreach (var point in s_points)
            {
                var distance = Vector3.Distance(sourcePosition, point);
                if (distance > best || (found && distance == best)) continue;
                best = distance;
                hit.position = point;
                found = true;
            }

            return found;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }
}
