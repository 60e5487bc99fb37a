/*
 * Exercises the scene detection manager, which keeps detectables registered under a type and
 * answers queries by type and by distance. Also exercises an extension that moves navmesh link
 * points onto nearby navmesh points. Spawn builds a bare game object at a position with one added
 * component, which is all these queries need.
 */
using System.Linq;
using ElleLia.Core.Detection.Data;
using ElleLia.Core.Detection.Logic;
using ElleLia.Core.Extensions;
using ElleLia.Example;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace ElleLia.Core.Tests.Services
{
    /// <summary>A game object that can be detected: the game hands these to the detection manager.</summary>
    public class Enemy : MonoBehaviour, IDetectable
    {
        /// <summary>
        /// Detection reads positions through this transform, so a destroyed object drops out of
        /// range queries.
        /// </summary>
        public Transform DetectableTransform => transform;
    }

    public class Boss : Enemy
    {
    }

    public class DetectionTests
    {
        private static T Spawn<T>(Vector3 p_position) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.position = p_position;
            return go.AddComponent<T>();
        }

        [Fact]
        public void DetectablesAreFoundByTypeAndRange()
        {
            using var game = Game.Start();
            var detection = game.Scene.GetElement<IDetectionSceneManager>();
            var near = Spawn<Enemy>(Vector3.zero);
            var edge = Spawn<Enemy>(new Vector3(5, 0, 0));
            var boss = Spawn<Boss>(new Vector3(1, 0, 0));
            detection.AddDetectableElement<Enemy>(near);
            detection.AddDetectableElement<Enemy>(edge);
            detection.AddDetectableElement<Boss>(boss);

            // Searching around near's own transform leaves near out and counts edge at exactly 5
            // as in range. The boss at distance 1 is left out because it was registered under
            // Boss, not Enemy.
            Assert.Equal(new[] {edge}, detection.GetAllDetectablesOfTypeInRange<Enemy>(near.transform, 5f));
            Assert.Empty(detection.GetAllDetectablesOfTypeInRange<Enemy>(near.transform, 4.9f));
            // A bare position has no element of its own to skip, so near at distance 0 is
            // included.
            Assert.Equal(new[] {near, edge}, detection.GetAllDetectablesOfTypeInRange<Enemy>(Vector3.zero, 5f));
            Assert.Same(boss, detection.GetDetectableOfType<Boss>(boss.transform));
            // Asking for the interface returns the registrations of every type, in the order they
            // were added.
            Assert.Equal(new IDetectable[] {near, edge, boss}, detection.GetAllDetectablesOfType<IDetectable>());

            detection.RemoveDetectableElement<Enemy>(near);

            Assert.Equal(new[] {edge}, detection.GetAllDetectablesOfType<Enemy>());
            Assert.Equal(new IDetectable[] {edge, boss}, detection.GetAllDetectablesOfType<IDetectable>());
        }

        [Fact]
        public void LargeListsUseTheJobAndSkipDetectablesWithoutTransform()
        {
            using var game = Game.Start();
            var detection = game.Scene.GetElement<IDetectionSceneManager>();
            // Seventy enemies one unit apart along x, so each index equals its distance from
            // enemies[0].
            var enemies = Enumerable.Range(0, 70).Select(i => Spawn<Enemy>(new Vector3(i, 0, 0))).ToList();
            enemies.ForEach(detection.AddDetectableElement<Enemy>);
            Object.Destroy(enemies[3].gameObject);

            var inRange = detection.GetAllDetectablesOfTypeInRange<Enemy>(enemies[0].transform, 4f);

            // enemies[3] was destroyed and is skipped, and enemies[4] at exactly 4 is kept.
            // enemies[0] is the search origin and is left out.
            Assert.Equal(new[] {enemies[1], enemies[2], enemies[4]}, inRange);
        }

        [Fact]
        public void LinkPointsSnapToTheNearestNavmeshPoint()
        {
            using var game = Game.Start();
            var link = Spawn<NavMeshLink>(new Vector3(10, 0, 0));
            link.startPoint = new Vector3(0, 0, 1);
            link.endPoint = new Vector3(0, 0, 9);
            // Link points are local to the link at x = 10, so the start lies at world (10,0,1),
            // 0.5 from the first navmesh point. The end lies at world (10,0,9), 11 from its
            // nearest point.
            NavMesh.SetPoints(new Vector3(10, 0, 1.5f), new Vector3(10, 0, 20));

            link.SampleStartPoint(1f);
            link.SampleEndPoint(1f);

            // Only the start is within the 1-unit sample radius, so it snaps to the navmesh point
            // while the end keeps its value.
            Assert.Equal(new Vector3(0, 0, 1.5f), link.startPoint);
            Assert.Equal(new Vector3(0, 0, 9), link.endPoint);
        }
    }
}
