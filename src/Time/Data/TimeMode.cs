/*
 * Four time modes: pause, bullet, normal and rapid.
 */
namespace ElleLia.Core.Time.Data
{
    public enum TimeMode
    {
        Pause,
        Bullet,
        Normal,
        Rapid
    }
}
