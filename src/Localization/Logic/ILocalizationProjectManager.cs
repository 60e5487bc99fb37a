using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using System;
using UnityEngine.Localization;

namespace ElleLia.Core.Localization.Logic
{
    /// <summary>
    /// Represents a manager responsible for handling localization in project scope.
    /// </summary>
    public interface ILocalizationProjectManager : ILogicManager<IProjectContainer>, IInitializeElement, IDisposeElement
    {
        Locale Locale { get; }
        event Action<Locale> OnLocaleChanged;
        void SetLocale(Locale p_locale);
        /// <summary>
        /// Looks up the key in the named string table for the current Locale.
        /// </summary>
        string GetLocalizedText(string p_tableName, string p_key);
        /// <summary>
        /// Looks up the key without a table name, so the default table is used.
        /// </summary>
        string GetLocalizedText(string p_key);
    }
}
