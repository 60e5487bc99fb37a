/*
 * Checks that coroutines started on the scene coroutine manager are tied to an owner object.
 * Stopping one under the wrong owner leaves it running, and stopping all for one owner halts only
 * that owner's coroutines. Loading another scene halts the rest.
 */
using System.Collections;
using ElleLia.Core.Management.Logic;
using ElleLia.Example;
using Xunit;

namespace ElleLia.Core.Tests.Services
{
    public class CoroutinesTests
    {
        private int _counted;

        /// <summary>
        /// Adds one to the shared counter on each resume, so the counter totals resumes across
        /// every running copy.
        /// </summary>
        private IEnumerator Count()
        {
            while (true)
            {
                _counted++;
                yield return null;
            }
        }

        [Fact]
        public void CoroutinesRunPerOwnerAndStopWithTheirOwnerOrScene()
        {
            using var game = Game.Start();
            var scene = game.Scene.GetElement<ICoroutinesSceneManager>();
            var ownerA = new object();
            var ownerB = new object();

            var first = scene.StartCoroutine(Count(), ownerA);
            scene.StartCoroutine(Count(), ownerB);
            game.Step(2);
            scene.StopCoroutine(first, ownerB);
            game.Step();
            var bothRunning = _counted;
            scene.StopAllCoroutines(ownerA);
            game.Step();
            var onlyB = _counted - bothRunning;
            game.Project.GetElement<IScenesProjectManager>().LoadScene(1);
            game.Step(2);
            var afterUnload = _counted;
            game.Step(2);

            // 8 is two coroutines times four resumes each: one when started plus one per step over
            // three steps. Stopping first under ownerB did not end it.
            Assert.Equal(8, bothRunning);
            Assert.Equal(1, onlyB);
            // The counter does not move after the scene load, so no coroutine from the old scene
            // resumes.
            Assert.Equal(afterUnload, _counted);
        }
    }
}
