using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML.Adapters.Base
{
    /// <summary>
    /// Base of the adapters that save one kind of element of an XML file.
    /// </summary>
    public abstract class XMLAdapterBase
    {
        #region Constructor

        protected XMLAdapterBase(XMLAdapterContext context)
        {
            AdapterContext = context;
        }

        #endregion

        #region Protected properties

        protected XMLAdapterContext AdapterContext { get; private set; }

        protected ILogManager LogManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILogManager>();
            }
        }

        protected ILanguageManager LanguageManager
        {
            get
            {
                return ServiceLocator.Current.GetService<ILanguageManager>();
            }
        }

        protected IProgressViewActions ProgressViewActions
        {
            get
            {
                return ServiceLocator.Current.GetService<IProgressViewActions>();
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// The text of the file, empty for none, cut to the size of its field.
        /// </summary>
        protected string GetString(string value, int maxLength)
        {
            if (value == null)
            {
                return "";
            }

            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        /// <summary>
        /// Whether a stored text is still to be filled.
        /// </summary>
        protected bool IsEmptyField(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        #endregion
    }
}
