using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Adapters
{
    /// <summary>
    /// Base of the adapters that save one kind of section of an SGUFI file.
    /// </summary>
    public abstract class SGUFIAdapterBase
    {
        #region Constructor

        protected SGUFIAdapterBase(SGUFIAdapterContext context)
        {
            AdapterContext = context;
        }

        #endregion

        #region Protected properties

        protected SGUFIAdapterContext AdapterContext { get; private set; }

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
        /// The text of the file, empty for none.
        /// </summary>
        protected string GetString(string value)
        {
            return value ?? "";
        }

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

        /// <summary>
        /// Reports an element that is not imported.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string marking, string elementIdentity,
            FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            AdapterContext.Issues.Issues.Add(new FileFormatsImportIssue(elementType, marking, elementIdentity, reason, fieldName, value));
        }

        /// <summary>
        /// Reports an element without marking that is not imported.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string elementIdentity,
            FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            SkipElement(elementType, "", elementIdentity, reason, fieldName, value);
        }

        #endregion
    }
}
