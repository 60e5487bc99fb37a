/*
 * Base asset for effect definitions, giving each a display name and the type of parameters its
 * effects take.
 */
using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Effects.Data
{
    public abstract class EffectDefinitionSO : DatabaseElementSO, IEffectDefinition
    {
        /// <summary>
        /// Built from the asset name, for example "Slow_Definition" becomes "Slow Definition" and
        /// then "Slow " with a trailing space.
        /// </summary>
        public override string ElementName => name.Replace("_", " ").Replace("Definition", "");

        public abstract Type ParametersType { get; }
    }
}
