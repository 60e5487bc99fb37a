/*
 * Tests the time project manager, which sets Unity's timeScale from a configured scale per mode
 * and remembers the previous mode. It resets to Normal on each scene load, runs timed transitions
 * as coroutines and counts custom ticks from scaled time. OnChangeTimeMode fires for every change,
 * including the reset on load.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Time.Data;
using ElleLia.Core.Time.Logic;
using ElleLia.Example;
using UnityEngine;
using Xunit;

namespace ElleLia.Core.Tests.Services
{
    public class TimeTests
    {
        [Fact]
        public void TimeModesSetTheScaleAndEachSceneStartsNormal()
        {
            using var game = Game.Start();
            var time = game.Project.GetElement<ITimeProjectManager>();
            var modes = new List<TimeMode>();
            time.OnChangeTimeMode += modes.Add;

            time.SetTimeMode(TimeMode.Bullet);
            var bullet = UnityEngine.Time.timeScale;
            time.SetPreviousTimeMode();
            var back = UnityEngine.Time.timeScale;
            time.SetTimeMode(TimeMode.Rapid);
            game.Project.GetElement<IScenesProjectManager>().LoadScene(1);
            game.Step();

            // Bullet sets 0.25 and going back restores Normal's 1. The scene load then turns Rapid
            // back to 1.
            Assert.Equal((0.25f, 1f, 1f), (bullet, back, UnityEngine.Time.timeScale));
            Assert.Equal(new[] {TimeMode.Bullet, TimeMode.Normal, TimeMode.Rapid, TimeMode.Normal}, modes);
            Assert.Equal(TimeMode.Normal, time.CurrentTimeMode);
        }

        [Fact]
        public void TransitionMovesTheScaleOverUnscaledTimeAndLandsOnTheTarget()
        {
            using var game = Game.Start();
            var time = game.Project.GetElement<ITimeProjectManager>();
            var coroutines = game.Project.GetElement<ICoroutinesProjectManager>();

            time.SetTimeMode(TimeMode.Bullet);
            coroutines.StartCoroutine(time.TimeTransition(TimeMode.Rapid, 0.5f), this);
            // Ten steps of 0.025 unscaled seconds cover half of the 0.5-second transition from
            // Bullet's 0.25 toward Rapid.
            game.Step(10, 0.025f);
            var halfway = UnityEngine.Time.timeScale;
            // Thirty steps, 0.75 s, pass the duration, so the scale lands exactly on Rapid's 4.
            game.Step(20, 0.025f);
            var end = UnityEngine.Time.timeScale;
            // With zero duration the scale is set as soon as the coroutine starts, before any
            // step.
            coroutines.StartCoroutine(time.TimeTransition(TimeMode.Normal, 0f), this);

            Assert.InRange(halfway, 1.5f, 2.75f);
            Assert.Equal(4f, end);
            Assert.Equal(1f, UnityEngine.Time.timeScale);
        }

        [Fact]
        public void AModeMissingFromTheConfigThrows()
        {
            using var game = Game.Start();
            var time = game.Project.GetElement<ITimeProjectManager>();
            // Replacing the entry at index 1 with a second Normal entry leaves no configuration
            // for Bullet, as the throw below shows. timeScale stays 1.
            time.Config.TimeConfigurations[1] = new TimeConfiguration {TimeMode = TimeMode.Normal, Scale = 1f};

            Assert.Throws<InvalidOperationException>(() => time.SetTimeMode(TimeMode.Bullet));
            Assert.Equal(1f, UnityEngine.Time.timeScale);
        }

        [Fact]
        public void CustomTicksFollowScaledTimeInProjectAndScene()
        {
            using var game = Game.Start();
            var time = game.Project.GetElement<ITimeProjectManager>();
            var sceneTicks = 0;
            game.Scene.GetElement<ITimeSceneManager>().OnCustomTick += () => sceneTicks++;

            // Five steps of 0.05 are 0.25 scaled seconds and yield two ticks. Under Pause the next
            // five steps add none, both in the project counter and in the scene event.
            game.Step(5, 0.05f);
            time.SetTimeMode(TimeMode.Pause);
            game.Step(5, 0.05f);

            Assert.Equal(2ul, time.CurrentTick);
            Assert.Equal(2, sceneTicks);
        }
    }
}
