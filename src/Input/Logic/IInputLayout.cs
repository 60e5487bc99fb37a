using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
    /// <summary>
    /// Common interface for Input layouts.
    /// </summary>
    public interface IInputLayout
    {
        /// <summary>
        /// Specific Flag of the layout.
        /// </summary>
        public InputLayout Layout { get; }
        
        /// <summary>
        /// Input action map of the layout.
        /// </summary>
        public InputActionMap ActionMap { get; }
        
        /// <summary>
        /// Invokes when object is destroyed - cleanup the layout.
        /// </summary>
        public void Dispose();
    }
}
