/*
 * A WPF binding for translated text: it binds to the language manager's string indexer with the
 * given key. The manager is resolved once per process, when the class is first used, and shared by
 * every instance.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Windows.Data;

namespace ElvoTor.Managers.Languages.Utils
{
    public class Translation : Binding
    {
        private static ILanguageManager LanguageManager { get; } = ServiceLocator.Current.GetService<ILanguageManager>();

        /// <summary>
        /// The path "[name]" selects the indexer, so a binding for "MENU.OPEN" reads
        /// manager["MENU.OPEN"] and gets the not-found form when the key is missing.
        /// </summary>
        public Translation(String name) : base("[" + name + "]")
        {
            this.Source = LanguageManager;
        }
    }
}
