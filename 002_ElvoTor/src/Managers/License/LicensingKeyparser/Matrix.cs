using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.License.LicensingKeyparser
{
    /// <summary>
    /// Translates the texts named by TranslationIDs through the active language.
    /// </summary>
    public static class Matrix
    {
        /// <summary>
        /// The text of the active language for the ID.
        /// </summary>
        public static string GetTranslation(TranslationIDs translationID)
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()[translationID.ToString()];
        }
    }
}
