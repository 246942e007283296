using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.CLIQ.CLIQObjects
{
    /// <summary>
    /// Function code of a CLIQ element.
    /// </summary>
    public class FCode
    {
        #region Properties

        /// <summary>
        /// The function code as the CLIQ API reports it.
        /// </summary>
        public CLIQAPIFCode Value { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Function code of a CLIQ API function code.
        /// </summary>
        public static FCode FromCLIQAPIFCode(CLIQAPIFCode fCode)
        {
            return new FCode() { Value = fCode };
        }

        /// <summary>
        /// The code as the business log names it; codes the log has no name for are Unknown.
        /// </summary>
        public LogBusinessEntityFCode ToLogBusiness()
        {
            switch (Value)
            {
                case CLIQAPIFCode.Level3CKey:
                    return LogBusinessEntityFCode.CKey;
                case CLIQAPIFCode.NormalKey:
                    return LogBusinessEntityFCode.NormalKey;
                case CLIQAPIFCode.DynamicKey:
                    return LogBusinessEntityFCode.DynamicKey;
                case CLIQAPIFCode.NormalLock:
                    return LogBusinessEntityFCode.Cylinder;
                case CLIQAPIFCode.WallPD:
                    return LogBusinessEntityFCode.WallPD;
                case CLIQAPIFCode.MobilePD:
                    return LogBusinessEntityFCode.MobilePD;
                default:
                    return LogBusinessEntityFCode.Unknown;
            }
        }

        #endregion
    }
}
