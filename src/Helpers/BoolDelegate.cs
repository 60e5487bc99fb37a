namespace ElleLia.Helpers
{
    /// <summary>
    /// A question that each subscriber answers; <see cref="BoolDelegateExtensions.InvokeAllMembers"/> combines the answers.
    /// </summary>
    public delegate bool BoolDelegate();
}
