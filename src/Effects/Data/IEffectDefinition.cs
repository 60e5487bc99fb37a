using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Database element that defines an effect; controllers are keyed by it.
    /// </summary>
    public interface IEffectDefinition : IDatabaseElement
    {
    }
}
