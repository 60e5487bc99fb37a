/*
 * Plain data holder for a file name, a path and a LockedAtStartup flag.
 */
namespace ElleLia.Core.Quests.Editor
{
    public class QGWindowData
    {
        public string FileName;
        public string Path;
        public bool LockedAtStartup;
    }
}
