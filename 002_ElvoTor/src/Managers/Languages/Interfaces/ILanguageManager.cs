namespace ElvoTor.Managers.Languages.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoTor.Managers.Base;
    using ElvoTor.Managers.Languages.DataModel;

    /// <summary>
    /// Definition of the languages Manager
    /// </summary>
    public interface ILanguageManager : IManagerBase, IDisposable
    {
        /// <summary>
        /// Text of the key GROUP.ID in the loaded language.
        /// </summary>
        string this[string textID] { get; }

        /// <summary>
        /// Text asked for by number: the language files hold no numbered texts, so it comes back as not found.
        /// </summary>
        string this[int textNumber] { get; }

        string IDLanguage { get; }

        /// <summary>
        /// IDs of the languages whose texts need wider screens.
        /// </summary>
        string GermanId { get; }
        string ItalianId { get; }
        string PortugueseId { get; }
        string RussianId { get; }
        string SpanishId { get; }
        string SpanishMexicoId { get; }
        string TurkishId { get; }

        ObservableCollection<LanguageHeaderInformation> AvailableLanguages { get; }

        LanguageHeaderInformation DefaultLanguageHeader { get; set; }

        void LoadAvailableLanguages();

        void LoadLanguage(string idLanguage);

        string ActivateDefaultLanguage();

        bool TextNotFound(string text);
    }
}
