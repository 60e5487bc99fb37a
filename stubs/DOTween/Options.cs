// Stand-in for DOTween's plug-in option types (Demigiant DOTween, not served on NuGet;
// DG.Tweening.Plugins.Options): empty markers that only name a tween's value kind.
namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions
    {
    }

    public struct FloatOptions : IPlugOptions
    {
    }

    public struct VectorOptions : IPlugOptions
    {
    }
}
