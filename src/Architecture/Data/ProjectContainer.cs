/*
 * Root container for the project. It holds the Zenject container, the project signal bus, the
 * block-signal manager and the databases, and tracks which object container is the player.
 * ToggleTickPause stores the pause flag and broadcasts it through OnToggledPause. Scene and object
 * containers read IsPaused and subscribe to that event in their constructors so they mirror the
 * flag.
 */
using System;
using System.Linq;
using ElleLia.Core.Architecture.Logic;
using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    public sealed class ProjectContainer : DefaultContainer<IContainerElement<IProjectContainer>>, IProjectContainer
    {
        #region Environment

        private IObjectContainer _player;

        #endregion

        #region Properties

        public IObjectContainer Player
        {
            get => _player;
            set
            {
                // Null always clears the player without raising OnSetPlayer. A non-null value is
                // accepted only if its GameObject is tagged "Player"; otherwise the call is
                // ignored and the old player stays.
                if (value == null)
                {
                    _player = null;
                    return;
                }

                if (value.GameObject.CompareTag("Player"))
                {
                    _player = value;
                    OnSetPlayer?.Invoke();
                }
            }
        }

        public IDatabasesContainer Databases { get; set; }
        public DiContainer ZenjectContainer { get; }
        public ProjectSignalBus ProjectSignalBus { get; }
        public IProjectBlockSignalManager ProjectBlockSignalManager { get; }
        /// <summary>
        /// Lets a newly built scene or object container start with the current pause state before
        /// it subscribes to OnToggledPause.
        /// </summary>
        internal bool IsPaused => _paused;

        #endregion

        #region Events

        internal event Action<bool> OnToggledPause;
        public event Action OnSetPlayer;

        #endregion

        #region Constructor

        public ProjectContainer(DiContainer p_zenjectCon, ProjectSignalBus p_signalBus,
            IProjectBlockSignalManager p_blockSignalManager, IDatabase[] p_databases)
        {
            ZenjectContainer = p_zenjectCon;
            ProjectSignalBus = p_signalBus;
            ProjectBlockSignalManager = p_blockSignalManager;

            SetDatabases(p_databases);
        }

        #endregion

        #region Implementation of IProjectContainer

        public void ToggleTickPause(bool p_mode)
        {
            // Each call is broadcast, including a repeat of the current state, and subscribers
            // simply copy the flag.
            _paused = p_mode;
            OnToggledPause?.Invoke(p_mode);
        }

        #endregion

        #region Methods

        private void SetDatabases(IDatabase[] p_databases)
        {
            Databases = new DatabasesContainer();

            // Null entries are dropped first, then each remaining database fills the same fresh
            // DatabasesContainer in array order.
            p_databases = p_databases.Where(c => c != null).ToArray();

            for (var i = 0; i < p_databases.Length; i++)
            {
                p_databases[i].InitDatabase(Databases, true);
            }
        }
        
        #endregion
    }
}
