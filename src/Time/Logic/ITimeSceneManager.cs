/*
 * Scene-level time view with the same events, tick count, config and current mode as
 * ITimeProjectManager but with no mode setters. It implements the scene initialize and dispose
 * contracts.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Time.Data;

namespace ElleLia.Core.Time.Logic
{
    public interface ITimeSceneManager : ILogicManager<ISceneContainer>, IInitializeElement, IDisposeElement
    {
        event Action OnCustomTick;
        event Action<TimeMode> OnChangeTimeMode;

        ulong CurrentTick { get; }
        TimeProjectConfigSO Config { get; }
        TimeMode CurrentTimeMode { get; }
    }
}
