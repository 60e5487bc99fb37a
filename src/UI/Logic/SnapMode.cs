/*
 * Snap options: by center or by anchor.
 */
namespace ElleLia.Core.UI.Logic
{
    public enum SnapMode
    {
        Center,
        Anchor
    }
}
