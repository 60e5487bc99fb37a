/*
 * Debug IMGUI window that lists every scene in the build settings as a button, and clicking a
 * button loads that scene. Zenject injects the scenes manager, ShowHideGui toggles visibility, and
 * OnGUI draws nothing until the manager has been injected and the window is open.
 */
namespace ElleLia.Core.Management.Logic
{
    using Zenject;
    using UnityEngine;

    public class SceneManagerGUI : MonoBehaviour
    {
        private IScenesProjectManager _scenesManager;
        private bool _opened;
        private int _windowID;
        private Rect _window = new Rect(0, 0, 500, 500);

        [Inject]
        public void Construct(IScenesProjectManager p_scenesManager)
        {
            this._scenesManager = p_scenesManager;
        }

        public void OnGUI()
        {
            if (this._scenesManager == null) return;

            if (this._opened)
            {
                this._window = GUI.Window(this._windowID, this._window, this.Window, "Scenes");
            }
        }

        private void Window(int id)
        {
            var offset = 20;
            var sceneNames = this._scenesManager.GetAllBindScenesNames();
            for (int i = 0; i < sceneNames.Count; i++)
            {
                // Buttons start 20 pixels down and step 30 apart, so the sixteenth sits at 20 + 15
                // × 30 = 470 and ends at 495, the last one that fits in the 500-high window.
                if (GUI.Button(new Rect(5, offset, 490, 25), sceneNames[i] ?? string.Empty))
                {
                    // The name comes from the same build list, so the lookup resolves it to its
                    // build index.
                    this._scenesManager.LoadScene(this._scenesManager.GetBuildIndexByID(sceneNames[i]));
                }

                offset += 30;
            }

            // Called without a rectangle, so the whole window acts as a drag handle.
            GUI.DragWindow();
        }

        /// <summary>
        /// Opens or closes the window; public, so game code or a button can call it.
        /// </summary>
        public void ShowHideGui()
        {
            this._opened = !this._opened;
        }
    }
}
