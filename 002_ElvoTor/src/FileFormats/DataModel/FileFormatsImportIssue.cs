using ElvoTor.UIModel.ViewProgressTasks;

namespace ElvoTor.FileFormats.DataModel
{
    /// <summary>
    /// An element of an import file that was not imported, and why.
    /// </summary>
    public class FileFormatsImportIssue
    {
        #region Constructor

        public FileFormatsImportIssue(FileFormatsImportIssueElementType elementType, string marking, string elementIdentity,
            FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            ElementType = elementType;
            Marking = marking;
            ElementIdentity = elementIdentity;
            Reason = reason;
            FieldName = fieldName;
            Value = value;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Kind of element skipped.
        /// </summary>
        public FileFormatsImportIssueElementType ElementType { get; private set; }

        /// <summary>
        /// Marking of the element skipped.
        /// </summary>
        public string Marking { get; private set; }

        /// <summary>
        /// Identity of the element in the file.
        /// </summary>
        public string ElementIdentity { get; private set; }

        /// <summary>
        /// Why the element was skipped.
        /// </summary>
        public FileFormatsImportIssueReason Reason { get; private set; }

        /// <summary>
        /// Field that holds the wrong value.
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// The wrong value.
        /// </summary>
        public string Value { get; private set; }

        #endregion
    }
}
