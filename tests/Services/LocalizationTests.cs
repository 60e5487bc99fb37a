/*
 * Checks the localization project manager. A project-bound listener hears each locale change,
 * setting a locale updates the selected locale of the Unity localization settings, and text
 * lookups follow the new locale.
 */
using System.Collections.Generic;
using ElleLia.Core.Localization.Logic;
using ElleLia.Example;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

namespace ElleLia.Core.Tests.Services
{
    /// <summary>A project service that follows the locale from its construction on.</summary>
    public sealed class LocaleListener
    {
        public readonly List<string> Locales = new List<string>();

        /// <summary>
        /// Subscribes in the constructor, so only locales announced after the container builds this
        /// object are recorded.
        /// </summary>
        public LocaleListener(ILocalizationProjectManager p_localization) =>
            p_localization.OnLocaleChanged += p_locale => Locales.Add(p_locale.name);
    }

    public class LocalizationTests
    {
        [Fact]
        public void LocaleChangesReachListenersAndTextFollowsTheLocale()
        {
            using var game = Game.Start(g => g.ProjectInstallers.Add(ScriptableObject.CreateInstance<ProbeInstaller<LocaleListener>>()));
            var localization = game.Project.GetElement<ILocalizationProjectManager>();
            var english = localization.GetLocalizedText("UI", "hello");

            localization.SetLocale(game.French);

            // "en" is recorded before "fr", so the starting locale is also announced after project
            // services are built.
            Assert.Equal(new[] {"en", "fr"}, game.ProjectContext.Container.Resolve<LocaleListener>().Locales);
            Assert.Same(game.French, LocalizationSettings.SelectedLocale);
            // The key-only overload gives the same French text here as the table-and-key lookup.
            Assert.Equal(("Hello", "Bonjour", "Bonjour"), (english, localization.GetLocalizedText("UI", "hello"), localization.GetLocalizedText("hello")));
            Assert.Equal("Bonjour", new LocalizedString("UI", "hello").GetLocalizedStringImmediateSafe());
            // A null string reads as empty instead of throwing.
            Assert.Equal("", ((LocalizedString) null).GetLocalizedStringImmediateSafe());
        }
    }
}
