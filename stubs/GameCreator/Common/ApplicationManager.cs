// Stand-in for Game Creator 2's ApplicationManager (GameCreator.Runtime.Common, not rebuilt): a behaviour
// that tells whether the application is quitting. IsExiting turns true when the engine sends it
// OnApplicationQuit (EngineHost.Quit does), and stays false while no ApplicationManager exists.
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    public class ApplicationManager : MonoBehaviour
    {
        public static bool IsExiting { get; private set; }

        /// <summary>A new manager starts a new run, so a previous run's quit no longer counts.</summary>
        private void Awake() => IsExiting = false;

        private void OnApplicationQuit() => IsExiting = true;
    }
}
