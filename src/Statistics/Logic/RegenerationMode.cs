/*
 * Regeneration filters: default, positive only, negative only or none.
 */
namespace ElleLia.Core.Statistics.Logic
{
    public enum RegenerationMode
    {
        Default,
        PositiveOnly,
        NegativeOnly,
        None
    }
}
