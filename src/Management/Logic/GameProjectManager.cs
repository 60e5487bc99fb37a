/*
 * Project-level manager that exposes the player level. PlayerLevel reads the public field
 * _playerLevel, which nothing here assigns, so it holds 0 until something writes it.
 */
using ElleLia.Core.Save.Data;

namespace ElleLia.Core.Management.Logic
{
    using System;
    using Architecture.Data;
    using Architecture.Logic;
    using Save.Logic;
    using UnityEngine;

    [Serializable]
    public sealed class GameProjectManager : LogicManager<IProjectContainer>, IGameProjectManager
    {
        public int _playerLevel;
        public int PlayerLevel => this._playerLevel;

        public GameProjectManager(IProjectContainer p_proj) : base(p_proj)
        {
        }
    }
}
