/*
 * Moves a NavMeshLink's start or end point onto the nearest navmesh position within the given
 * distance. If no position is found, the point is left unchanged.
 */
using UnityEngine;
using UnityEngine.AI;
using Unity.AI.Navigation;

namespace ElleLia.Core.Extensions
{
    public static class NavMeshLinkExtensions
    {
        public static void SampleStartPoint(this NavMeshLink p_navMeshLink, float p_maxDistance)
        {
            // Link points are local to the link's transform, so the point is converted to world
            // space for sampling and the hit is converted back to local space.
            if (NavMesh.SamplePosition(p_navMeshLink.transform.TransformPoint(p_navMeshLink.startPoint), out var navMeshHit, p_maxDistance, NavMesh.AllAreas))
            {
                p_navMeshLink.startPoint = p_navMeshLink.transform.InverseTransformPoint(navMeshHit.position);
            }
        }

        public static void SampleEndPoint(this NavMeshLink p_navMeshLink, float p_maxDistance)
        {
            if (NavMesh.SamplePosition(p_navMeshLink.transform.TransformPoint(p_navMeshLink.endPoint), out var navMeshHit, p_maxDistance, NavMesh.AllAreas))
            {
                p_navMeshLink.endPoint = p_navMeshLink.transform.InverseTransformPoint(navMeshHit.position);
            }
        }
    }
}
