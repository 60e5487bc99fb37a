namespace ElleLia.Helpers
{
    /// <summary>
    /// Works out a float from an argument, as a modifier does from a value.
    /// </summary>
    public delegate float FloatDelegate<in T>(T p_arg);
}
