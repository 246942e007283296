/*
 * Holds the fixed labels that tag values placed in exception data, one per kind of item, such as a
 * key, element, job, person or field. Each label is plain text ending with a colon, and nothing
 * here is computed.
 */
namespace ElvoTor.Utils
{
    /// <summary>
    /// Fixed texts of the program.
    /// </summary>
    public static class Constants
    {
        #region Exception data labels
        /// <summary>
        /// Each value is the constant's name after its prefix, in mixed case, followed by a colon.
        /// </summary>
        public const string EXCEPTION_ELECTRONIC_KEY_ID = "ElectronicKeyID:";
        public const string EXCEPTION_ELEMENT_ID = "ElementID:";
        public const string EXCEPTION_ELEMENT_TYPE = "ElementType:";
        public const string EXCEPTION_FIELD = "Field:";
        public const string EXCEPTION_FIRMWARE_TYPE = "FirmwareType:";
        public const string EXCEPTION_ID_KEY = "IDKey:";
        public const string EXCEPTION_ID_PERSON = "IDPerson:";
        public const string EXCEPTION_JOB_ID = "JobID:";
        public const string EXCEPTION_KEY_GROUP_ID = "KeyGroupID:";
        public const string EXCEPTION_KEY_LINE_ID = "KeyLineID:";
        public const string EXCEPTION_KEY_TYPE = "KeyType:";
        public const string EXCEPTION_VALUE = "Value:";
        #endregion
    }
}
