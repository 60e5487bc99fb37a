/*
 * Base types for asset-stored converters that turn one saved element value into another type
 * during an upgrade: the root class exposes a name, the accepted source types, the target type and
 * an untyped Convert, and the generic layers fix the target type from To and the source list from
 * one to three further type parameters, so a concrete converter only supplies GetConversionName
 * and Convert.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    public abstract class SaveElementTypeConverterSO : SerializedScriptableObject
    {
        public abstract string ConversionName { get; }
        public abstract Type[] ConvertFromType { get; }
        public abstract Type ConvertToType { get; }

        public abstract object Convert(object p_value);
    }

    public abstract class SaveElementTypeConverterSO<To> : SaveElementTypeConverterSO
    {
        protected abstract string GetConversionName();

        public sealed override string ConversionName => GetConversionName();
        public sealed override Type ConvertToType => typeof(To);
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1> : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType => new Type[] { typeof(TFrom1) };
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2> : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType => new Type[] { typeof(TFrom1), typeof(TFrom2) };
    }

    public abstract class SaveElementTypeConverterSO<To, TFrom1, TFrom2, TFrom3> : SaveElementTypeConverterSO<To>
    {
        public sealed override Type[] ConvertFromType => new Type[] { typeof(TFrom1), typeof(TFrom2), typeof(TFrom3) };
    }
}
