/*
 * Records each message Unity logs, keeping its type and text but not its stack trace. It
 * subscribes when built and unsubscribes on Dispose, so a using block limits it to one test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.Tests
{
    /// <summary>Collects what the program logs while it is alive.</summary>
    public sealed class Logs : IDisposable
    {
        public readonly List<(LogType Type, string Text)> Entries = new List<(LogType, string)>();

        public Logs() => Application.logMessageReceived += Add;

        private void Add(string p_condition, string p_stackTrace, LogType p_type) => Entries.Add((p_type, p_condition));

        public void Dispose() => Application.logMessageReceived -= Add;
    }
}
