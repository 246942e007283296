/*
 * Checks the CLIQ API layer on its own: the bit helpers, and how query packets are framed,
 * checksummed and encrypted. It also checks how responses are validated against their query, and
 * what the demo mode's API parts and licence do. The constructor gives each test fresh manager
 * registrations, since xUnit runs it before every test. One test registers the normal mode
 * managers on the shared ServiceLocator, so the class runs in the ServiceLocator collection. The
 * last test uses the static InTransaction flag that every CLIQAPICommunicationTransaction shares.
 */
namespace ElvoTor.Tests
{
    using System.Linq;
    using ElvoTor.AppFlow;
    using ElvoTor.CLIQApi.CLIQAPICommands;
    using ElvoTor.CLIQApi.Exceptions.ACK;
    using ElvoTor.CLIQApi.Interfaces;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.CLIQApi.Utils;
    using ElvoTor.DataModel;
    using ElvoTor.Managers.License.Interfaces;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.Types.Keys;
    using ElvoTor.Types.Lockchart;
    using ElvoTor.Utils.Cylinders;
    using ElvoTor.Utils.Jobs.JobProcessors;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Utils.Security;
    using Xunit;

    [Collection("ServiceLocator")]
    public class CLIQApiTests
    {
        /// <summary>
        /// Runs before each test, so a test that registers the normal mode managers leaves nothing
        /// behind for the next.
        /// </summary>
        public CLIQApiTests()
        {
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterDemoModeManagers();
        }

        [Fact]
        public void BitUtilsReadAndWriteBitsMostSignificantFirst()
        {
            var bitUtils = new CLIQAPIBitUtils();
            var bytes = new byte[] { 0x00, 0x20 };

            // Bits are numbered from the most significant bit of byte 0. Bit 10 is byte 1, mask
            // 0x20, which is set; bit 2 is byte 0, mask 0x20, which is clear.
            Assert.True(bitUtils.GetBitArray(bytes, 10));
            Assert.False(bitUtils.GetBitArray(bytes, 2));

            // Setting bit 0 puts 0x80 in byte 0, and clearing bit 10 turns 0x20 into 0x00, hence
            // {0x80, 0x00}.
            bitUtils.SetBitArray(ref bytes, 0, true);
            bitUtils.SetBitArray(ref bytes, 10, false);
            Assert.Equal(new byte[] { 0x80, 0x00 }, bytes);

            var destination = new byte[1];
            // Copies source bit 0, the 0x80 bit, into destination bit 7, the least significant bit
            // of byte 0, giving 0x01.
            bitUtils.CopyBitArray(ref destination, 7, new byte[] { 0x80 }, 0);
            Assert.Equal(0x01, destination[0]);
        }

        [Fact]
        public void QueryCommandFramesPacketThatSumsToZero()
        {
            var first = new CLIQAPIQueryCommand(CLIQAPIPDPort.Cylinder, 0x21, new byte[] { 1, 2, 250 });
            var second = new CLIQAPIQueryCommand(CLIQAPIPDPort.PD, 0x21, new byte[0]);
            byte[] packet = first.GetBytes();

            // The first eight bytes are 130, the cylinder port's address 96, the SRC, command
            // 0x21, the data length 3 and the three data bytes. A ninth byte, the checksum, ends
            // the packet.
            Assert.Equal(new byte[] { 130, 96, first.SRC, 0x21, 3, 1, 2, 250 }, packet.Take(8).ToArray());
            Assert.Equal(9, packet.Length);
            // The checksum byte makes all bytes of the packet add up to a multiple of 256.
            Assert.Equal(0, packet.Sum(b => b) % 256);
            // A PD-port query is addressed to 160 instead of the cylinder's 96, and an empty query
            // still gets its checksum byte.
            Assert.Equal(160, second.ADR);
            Assert.Equal(0, second.GetBytes().Sum(b => b) % 256);
            // SRC stays within 128 to 191, and two queries built in turn get different values;
            // CheckResponseSRC below matches a response to its query by this value.
            Assert.True(first.SRC >= 128 && first.SRC <= 191 && second.SRC >= 128 && second.SRC <= 191);
            Assert.NotEqual(first.SRC, second.SRC);
        }

        [Fact]
        public void QueryCommandEncryptsAndSignsDataWithDES()
        {
            // An eight-byte key, the block and key size DES uses.
            var key = new ProtectedBytes(new byte[] { 0x13, 0x34, 0x57, 0x79, 0x9B, 0xBC, 0xDF, 0xF1 });
            var query = new CLIQAPIQueryCommand(CLIQAPIPDPort.Key, 0x30, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, key);

            // With a key, the eight data bytes become 13 bytes in DTA and SLN counts all 13. The
            // first eight no longer match the plain data, and the checksum still brings the sum to
            // zero.
            Assert.Equal(13, query.SLN);
            Assert.Equal(13, query.DTA.Length);
            Assert.NotEqual(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, query.DTA.Take(8).ToArray());
            Assert.Equal(0, query.GetBytes().Sum(b => b) % 256);
        }

        [Fact]
        public void ResponseIsCheckedByChecksumAndMark()
        {
            var query = new CLIQAPIQueryCommand(CLIQAPIPDPort.Key, 0x10, new byte[0]);
            var response = new CLIQAPIResponseCommand
            {
                KEY = 132,
                ADR = query.ADR,
                SRC = query.SRC,
                ACK = CLIQAPIResponseACK.Executed,
                SLN = 2,
                DTA = new byte[] { 7, 9 }
            };
            // CKS is 256 minus the sum of KEY, ADR, SRC, SLN and the two data bytes, modulo 256,
            // so the checked bytes add up to a multiple of 256.
            response.CKS = (byte)(0x100 - (132 + query.ADR + query.SRC + 2 + 7 + 9) % 0x100);

            Assert.True(response.CheckResponseCKS());
            Assert.True(response.CheckResponseSRC(query));

            // Changing a data byte from 9 to 10 breaks the sum, and raising SRC by one breaks the
            // match with the query's SRC.
            response.DTA[1] = 10;
            Assert.False(response.CheckResponseCKS());
            response.SRC++;
            Assert.False(response.CheckResponseSRC(query));
        }

        [Fact]
        public void AuthenticateIndirectInDemoModeThroughTheDemoPart()
        {
            // In demo mode, indirect authentication on the cylinder port ends as Authenticated.
            ICLIQAPIAuthentication authentication = ServiceLocator.Current.GetService<ICLIQAPI>().Authentication;

            Assert.Equal(CLIQAPIIndirectAuthenticationResult.Authenticated, authentication.AuthenticateIndirect(CLIQAPIPDPort.Cylinder));
        }

        [Fact]
        public void KeyPermissionJobReadsListSizeWordsLittleEndian()
        {
            // The word starts at index 1 and is read low byte first, so 0x34 then 0x12 give
            // 0x1234; the leading 0xFF is skipped.
            Assert.Equal(0x1234, new JobProcessorAddKeyPermission().GetWordFromData(new byte[] { 0xFF, 0x34, 0x12 }, 1));
        }

        [Fact]
        public void DemoLicenceServesDemoModeOnlyAndNormalModeRefusesWithoutLicence()
        {
            // The demo registration serves a licence that loads, licenses CLM and reports the ID
            // "CLM".
            ICLIQLicenseManager demoLicence = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            Assert.True(demoLicence.LoadLicense());
            Assert.True(demoLicence.IsCLMLicensed());
            Assert.Equal("CLM", demoLicence.CLMID);

            // Registering the normal mode managers on the same locator replaces the licence
            // manager. With no licence file it loads nothing, grants nothing and offers 0 WPD.
            AppController appController = new AppController();
            appController.RegisterManagers();
            appController.RegisterNormalModeManagers();
            ICLIQLicenseManager licence = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            Assert.False(licence.IsLicenseFileFound());
            Assert.False(licence.LoadLicense());
            Assert.False(licence.TestLicenseCustomLockID());
            Assert.False(licence.IsCLMLicensed());
            Assert.Equal(0, licence.GetMaxAvailableWPD());
        }
    
        [Fact]
        public void CylinderUtilsTellElectronicSidesByCylinderType()
        {
            var cylinderUtils = new CylinderUtils();
            // EM is electronic on side A only, and _E on side B only, which counts as single
            // electronic; MM is mechanical.
            var em = new Cylinder { Type = CylinderType.EM };
            var singleB = new Cylinder { Type = CylinderType._E };
            var mm = new Cylinder { Type = CylinderType.MM };

            Assert.True(cylinderUtils.IsElectronic(em, LockchartAccessSide.A));
            Assert.False(cylinderUtils.IsElectronic(em, LockchartAccessSide.B));
            Assert.False(cylinderUtils.IsDoubleElectronic(em));
            Assert.True(cylinderUtils.IsElectronic(singleB, LockchartAccessSide.B));
            Assert.True(cylinderUtils.IsSingleElectronic(singleB));
            Assert.False(cylinderUtils.IsDoubleElectronic(singleB));
            Assert.False(cylinderUtils.IsElectronic(mm));
            Assert.True(cylinderUtils.IsMechanical(mm));
        }

        [Fact]
        public void KeyValidityWriteIsRefusedAsTheDeviceRefusesAnUnknownCommand()
        {
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            // The demo device answers the validity write with the unknown command acknowledgement,
            // which comes up as this exception.
            Assert.Throws<CLIQAPIACKUnknownCommandCodeException>(() => cliqAPI.Time.SetKeyValidity(CLIQAPIPDPort.Key, KeyValidityMode.Never, null, null));
        }

        [Fact]
        public void CommunicationTransactionStaysMarkedWhenAnEarlierDisposedOneIsFinalized()
        {
            ((System.Action)(() => new CLIQAPICommunicationTransaction().Dispose()))();

            // The first transaction was created and disposed inside a lambda, so nothing here
            // references it. While the second one is open, the forced collection and
            // WaitForPendingFinalizers run the first one's finalizer, which must not clear the
            // shared InTransaction flag.
            using (new CLIQAPICommunicationTransaction())
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                Assert.True(CLIQAPICommunicationTransaction.InTransaction);
            }
        }
    }
}
