/*
 * Tests for the project and scene signal buses and for the project's signal blockers. Signals must
 * be declared before they are fired or subscribed. Scene buses end with their scene while project
 * declarations stay visible. A blocker type counts as blocking while any fired blocker signal of
 * that type is active.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Management.Logic;
using ElleLia.Example;
using Xunit;
using Zenject;

namespace ElleLia.Core.Tests.Architecture
{
    public sealed class Ping : IProjectSignal
    {
        /// <summary>
        /// Value is 0 when Fire&lt;Ping&gt;() builds the signal itself.
        /// </summary>
        public int Value;
    }

    public interface IAlarm : ISceneSignal
    {
    }

    public sealed class Alarm : IAlarm
    {
    }

    public sealed class Siren : ISceneSignal
    {
    }

    public sealed class DoorOpened : ISceneSignal
    {
    }

    /// <summary>
    /// Blocker signals are tracked by this interface, so both concrete blockers below feed one
    /// state.
    /// </summary>
    public interface IMenuBlocker : IProjectSignalBlocker
    {
    }

    public sealed class PauseMenuBlocker : IMenuBlocker
    {
        public bool IsActive { get; set; }
    }

    public sealed class InventoryBlocker : IMenuBlocker
    {
        public bool IsActive { get; set; }
    }

    public class SignalsTests
    {
        [Fact]
        public void ScopedBusesDeclareFireAndSubscribe()
        {
            using var game = Game.Start();
            var projectBus = game.Project.ProjectSignalBus;
            var sceneBus = game.Scene.SceneSignalBus;
            var pings = new List<int>();
            var alarms = 0;
            Action<Ping> onPing = p => pings.Add(p.Value);
            projectBus.DeclareSignal<Ping>();
            sceneBus.DeclareSignal<Alarm>();
            // Subscribers of IAlarm are reached through AbstractFire, which routes the signal by
            // its interfaces.
            sceneBus.DeclareSignal<IAlarm>();
            projectBus.Subscribe(onPing);
            sceneBus.Subscribe<IAlarm>(() => alarms++);

            projectBus.Fire(new Ping {Value = 1});
            projectBus.TryFire(new Ping {Value = 2});
            // Fires a new default Ping, so the handler records 0.
            projectBus.Fire<Ping>();
            projectBus.Unsubscribe(onPing);
            projectBus.Fire(new Ping {Value = 3});
            sceneBus.AbstractFire(new Alarm());
            // Fires only the concrete Alarm type, which has no subscribers, so alarms stays at 1.
            sceneBus.Fire(new Alarm());

            Assert.Equal(new[] {1, 2, 0}, pings);
            Assert.Equal(1, alarms);
            Assert.True(projectBus.IsSignalDeclared<Ping>());
            // Firing an undeclared signal throws, while TryFire ignores it; unsubscribing a
            // handler that is not subscribed also throws.
            Assert.Throws<ZenjectException>(() => sceneBus.Fire(new Siren()));
            sceneBus.TryFire(new Siren());
            Assert.Throws<ZenjectException>(() => projectBus.Unsubscribe(onPing));
        }

        [Fact]
        public void SceneSignalsEndWithTheirSceneAndProjectSignalsStayDeclared()
        {
            using var game = Game.Start();
            var heardInMain = 0;
            game.Project.ProjectSignalBus.DeclareSignal<Ping>();
            game.Scene.SceneSignalBus.DeclareSignal<DoorOpened>();
            game.Scene.SceneSignalBus.Subscribe<DoorOpened>(() => heardInMain++);

            // Loading another scene gives a new scene bus, so the old subscriber is not called.
            game.Project.GetElement<IScenesProjectManager>().LoadScene(1);
            game.Step();
            var townBus = game.Scene.SceneSignalBus;
            townBus.DeclareSignal<DoorOpened>();
            townBus.Fire(new DoorOpened());

            Assert.Equal(0, heardInMain);
            // Ping was declared on the project bus and is still declared when asked through the
            // new scene's bus.
            Assert.True(((ISignalBus) townBus).IsSignalDeclared<Ping>());
        }

        [Fact]
        public void BlockersBlockWhileAnyOfThemIsActive()
        {
            using var game = Game.Start();
            var bus = game.Project.ProjectSignalBus;
            var blockers = game.Project.ProjectBlockSignalManager;
            bus.DeclareSignal<IMenuBlocker>();
            bus.DeclareSignal<PauseMenuBlocker>();
            bus.DeclareSignal<InventoryBlocker>();

            // AddBlocker returns false when the same blocker type is already registered.
            Assert.True(blockers.AddBlocker<IMenuBlocker>());
            Assert.False(blockers.AddBlocker<IMenuBlocker>());
            bus.AbstractFire(new PauseMenuBlocker {IsActive = true});
            bus.AbstractFire(new InventoryBlocker {IsActive = true});
            bus.AbstractFire(new PauseMenuBlocker {IsActive = false});
            // Pause is off but Inventory is still active, so the type keeps blocking until both
            // are inactive.
            var stillBlocked = blockers.IsBlocking<IMenuBlocker>();
            bus.AbstractFire(new InventoryBlocker {IsActive = false});

            Assert.True(stillBlocked);
            Assert.False(blockers.IsBlocking<IMenuBlocker>());
        }
    }
}
