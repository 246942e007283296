namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Configuration options (C options) of a cylinder side: one byte per option, non-zero when the
    /// option is on.
    /// </summary>
    public class CLIQAPICOptions
    {
        #region CONSTANTS

        /// <summary>
        /// Index of the audit trail option
        /// </summary>
        private const int AUDIT_TRAIL_OPTION = 0;

        #endregion

        #region INITIALIZATION

        /// <summary>
        /// CLIQAPICOptions
        /// </summary>
        /// <param name="cOptions"></param>
        public CLIQAPICOptions(byte[] cOptions)
        {
            COptions = cOptions;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// COptions
        /// </summary>
        public byte[] COptions { get; set; }

        /// <summary>
        /// AuditTrailEnabled
        /// </summary>
        public bool AuditTrailEnabled
        {
            get
            {
                return COptions != null && COptions.Length > AUDIT_TRAIL_OPTION && COptions[AUDIT_TRAIL_OPTION] != 0;
            }
        }

        #endregion
    }
}
