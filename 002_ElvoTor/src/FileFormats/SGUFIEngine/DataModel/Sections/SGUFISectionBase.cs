using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections
{
    /// <summary>
    /// One record of a section of an SGUFI file.
    /// </summary>
    public abstract class SGUFISectionBase
    {
        #region Properties

        /// <summary>
        /// Version of the section in the file the record was read from.
        /// </summary>
        public SGUFIVersion FileVersion { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads the record's fields that the file's version holds.
        /// </summary>
        public virtual void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            FileVersion = version;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Whether the file's version holds the fields added in the version given.
        /// </summary>
        protected bool CanReadMoreFields(SGUFIVersion fieldsVersion)
        {
            return FileVersion.CompareTo(fieldsVersion) >= 0;
        }

        #endregion
    }
}
