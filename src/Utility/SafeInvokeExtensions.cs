using System;
using UnityEngine;

namespace ElleLia.Utility
{
    /// <summary>
    /// Runs callbacks without letting their exceptions escape.
    /// </summary>
    public static class SafeInvokeExtensions
    {
        /// <summary>
        /// Invokes the action and returns false if it threw; a null action counts as done. The flag logs the exception.
        /// </summary>
        public static bool SafeInvoke(this Action p_action, bool p_logException = false)
        {
            try
            {
                p_action?.Invoke();
                return true;
            }
            catch (Exception exception)
            {
                if (p_logException)
                {
                    Debug.LogException(exception);
                }

                return false;
            }
        }
    }
}
