namespace ElleLia.Helpers
{
    /// <summary>
    /// How the answers of a <see cref="BoolDelegate"/>'s subscribers are combined.
    /// </summary>
    public enum BoolDelegateOperation
    {
        AND,
        OR
    }
}
