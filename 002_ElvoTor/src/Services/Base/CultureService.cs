namespace ElvoTor.Services.Base
{
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Texts of the active language by number, as the language manager gives them.
    /// </summary>
    public static class CultureService
    {
        #region Public Methods
        /// <summary>
        /// The language manager's text for the number.
        /// </summary>
        public static string GetTranslation(int textNumber)
        {
            return ServiceLocator.Current.GetService<ILanguageManager>()[textNumber];
        }
        #endregion
    }
}
