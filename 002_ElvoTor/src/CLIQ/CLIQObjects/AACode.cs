using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.CLIQ;

namespace ElvoTor.CLIQ.CLIQObjects
{
    /// <summary>
    /// AA code of the CLIQ elements of a system.
    /// </summary>
    public class AACode
    {
        #region Initialization

        public AACode()
        {
            Value = CLIQAACode.None;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The AA company the code stands for.
        /// </summary>
        public CLIQAACode Value { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// AA code of the given byte value.
        /// </summary>
        public static AACode FromByte(byte value)
        {
            return new AACode() { Value = (CLIQAACode)value };
        }

        /// <summary>
        /// AA code of an AA company as the CLIQ API reports it.
        /// </summary>
        public static AACode FromCLIQAACompany(CLIQAPIAACompany aaCompany)
        {
            return new AACode() { Value = (CLIQAACode)aaCompany };
        }

        /// <summary>
        /// AA code of an AA company as the BRISANIA API names it.
        /// </summary>
        public static AACode FromBRISANIA(CLIQAACode aaCode)
        {
            return new AACode() { Value = aaCode };
        }

        /// <summary>
        /// The code as the business log writes it.
        /// </summary>
        public string ToLogBusiness()
        {
            return ((byte)Value).ToString();
        }

        #endregion
    }
}
