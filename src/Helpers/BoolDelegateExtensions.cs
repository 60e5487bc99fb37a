namespace ElleLia.Helpers
{
    /// <summary>
    /// Calls every subscriber of a <see cref="BoolDelegate"/>, not only the last one.
    /// </summary>
    public static class BoolDelegateExtensions
    {
        /// <summary>
        /// AND: true when every subscriber answers true. OR: true when any does. No subscriber gives true.
        /// </summary>
        public static bool InvokeAllMembers(this BoolDelegate p_delegate,
            BoolDelegateOperation p_operation = BoolDelegateOperation.AND)
        {
            if (p_delegate == null)
            {
                return true;
            }

            bool result = p_operation == BoolDelegateOperation.AND;

            foreach (BoolDelegate member in p_delegate.GetInvocationList())
            {
                result = p_operation == BoolDelegateOperation.AND ? result & member() : result | member();
            }

            return result;
        }
    }
}
