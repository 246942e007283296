using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands
{
    /// <summary>
    /// One response packet laid out as KEY, ADR, SRC, ACK, SLN, DTA and CKS, with the result of
    /// reading it.
    /// </summary>
    public class CLIQAPIResponseCommand
    {
        #region Constructors

        public CLIQAPIResponseCommand()
        {
            Result = CLIQAPIError.OK;
            DTA = new byte[0];
        }

        public CLIQAPIResponseCommand(CLIQAPIError result)
            : this()
        {
            Result = result;
        }

        #endregion

        #region Properties

        public CLIQAPIError Result { get; set; }

        public byte KEY { get; set; }

        public byte ADR { get; set; }

        public byte SRC { get; set; }

        public CLIQAPIResponseACK ACK { get; set; }

        public byte SLN { get; set; }

        public byte[] DTA { get; set; }

        public byte CKS { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// All packet bytes, CKS included, add up to 0 mod 256.
        /// </summary>
        public bool CheckResponseCKS()
        {
            int checksum = KEY + ADR + SRC + (byte)ACK + SLN + CKS;

            for (var index = 0; index < SLN; index++)
            {
                checksum += DTA[index];
            }

            return checksum % 0x100 == 0;
        }

        /// <summary>
        /// The response carries the mark (SRC) of the query it answers.
        /// </summary>
        public bool CheckResponseSRC(CLIQAPIQueryCommand query)
        {
            return SRC == query.SRC;
        }

        #endregion
    }
}
