// Stand-in for Game Creator 2's editor icons and colour theme (GameCreator.Runtime.Common, not rebuilt):
// the icon classes only name an icon for ImageAttribute, and ColorTheme.Type names its tint. Nothing is
// drawn here.
namespace GameCreator.Runtime.Common
{
    public class IconCharacter
    {
    }

    public class IconAudioSource
    {
    }

    public static class ColorTheme
    {
        public enum Type
        {
            Red = 0,
            Yellow = 1
        }
    }
}
