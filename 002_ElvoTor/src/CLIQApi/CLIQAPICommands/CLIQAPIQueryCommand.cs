/*
 * Builds one framed query packet for a CLIQ device and sends it over the serial port obtained from
 * the service locator. The constructor fills the header bytes and can protect the payload with an
 * AES or DES MAC and encryption, chosen by the settings. It computes the checksum last, over the
 * final fields. Send opens the port, writes the packet and reads responses until one ends the
 * exchange, then closes the port in a finally block. A static lock object guards both the shared
 * packet counter and Send, so a thread building a command waits while another thread is sending.
 */
using System;
using System.Text;
using ElvoTor.CLIQApi.Exceptions.Communication;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;


namespace ElvoTor.CLIQApi.CLIQAPICommands
{
    public class CLIQAPIQueryCommand
    {

        /// <summary>
        /// Shared counter behind SRC. Starting at 128, the first call returns 128 and wraps the
        /// counter to 0. Later calls return 128|0 through 128|63, so SRC always falls between 128
        /// and 191.
        /// </summary>
        private static byte _packetIndex = 128;

        /// <summary>
        /// Static, so it serialises Send across all instances and also makes GetPacketIndex wait
        /// while any send is running.
        /// </summary>
        private static readonly object _reentrancyLockObject = new object();

        private ICLIQAPIComPort _comPort;

        private ICLIQAPISettings _settings;

        private ILogManager _logManager;

        ///////////////////////////////////////////////////////////////
        // Properties
        ///////////////////////////////////////////////////////////////

        public byte KEY { get; set; }

        public byte ADR { get; set; }

        public byte SRC { get; set; }

        public byte CMD { get; set; }

        public byte SLN { get; set; }

        public byte[] DTA { get; set; }

        public byte CKS { get; set; }

        /// <summary>
        /// Resolved from the service locator on first use and cached per instance; Settings and
        /// LogManager follow the same pattern.
        /// </summary>
        private ICLIQAPIComPort COMPort
        {
            get
            {
                if (_comPort == null)
                {
                    _comPort = ServiceLocator.Current.GetService<ICLIQAPIComPort>();
                }

                return _comPort;
            }
        }

        private ICLIQAPISettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
                }

                return _settings;
            }
        }

        private ILogManager LogManager
        {
            get
            {
                if (_logManager == null)
                {
                    _logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return _logManager;
            }
        }

        /// <summary>
        /// SLN is the payload length cast to a byte, so a command longer than 255 bytes keeps only
        /// its first length-modulo-256 bytes. With a key, the payload is replaced by its protected
        /// form and SLN is updated before the checksum is taken.
        /// </summary>
        public CLIQAPIQueryCommand(CLIQAPIPDPort pdPort, byte commandCode, byte[] command, ProtectedBytes encryptionKey = null)
        {
            KEY = 130;

            ADR = GetAddress(pdPort);

            SRC = GetPacketIndex();

            CMD = commandCode;

            SLN = (byte)command.Length;

            DTA = new byte[SLN];
            Array.Copy(command, 0, DTA, 0, SLN);

            if (encryptionKey != null)
            {
                // The AES path computes the MAC first: it covers the header with the clear length
                // and the clear payload. The MAC is then encrypted along with the data.
                if (Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    // Calculate MAC
                    var macData = new byte[5 + DTA.Length];

                    // Copy header info to mac data
                    macData[0] = KEY;
                    macData[1] = ADR;
                    macData[2] = SRC;
                    macData[3] = CMD;
                    macData[4] = SLN;

                    // Copy command data to mac data
                    Array.Copy(DTA, 0, macData, 5, DTA.Length);

                    // Calculate AES MAC - Mac is 8 bytes long
                    var macUtils = new CLIQAPIMACUtils();
                    var mac = macUtils.CalculateMACAES(macData, encryptionKey);

                    // Concat mac and data
                    var clearData = new byte[DTA.Length + mac.Length];
                    Array.Copy(DTA, 0, clearData, 0, DTA.Length);
                    Array.Copy(mac, 0, clearData, DTA.Length, mac.Length);

                    // Only the key's raw bytes reach the cipher, while the MAC helper receives the
                    // ProtectedBytes object itself.
                    var encryptedData = EncryptDataAES(clearData, encryptionKey.GetData());

                    // Update data with encrypted info
                    SLN = (byte)encryptedData.Length;
                    DTA = encryptedData;
                }
                else if (Settings.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    var encryptedData = new byte[0];

                    // Encrypt DTA using encryption key
                    if (SLN > 0)
                    {
                        var arrayUtils = new ArrayUtils();
                        var clearArray = arrayUtils.CloneArray(DTA);
                        encryptedData = EncryptDataDES(clearArray, encryptionKey.GetData());
                    }

                    // SLN is set before the MAC so that the MAC covers the final length,
                    // ciphertext plus 5. Example: 8 encrypted bytes give SLN 13.
                    SLN = (byte)(encryptedData.Length + 5);

                    // Calculate MAC
                    var macData = new byte[encryptedData.Length + 5];

                    // Copy header info to mac data
                    macData[0] = KEY;
                    macData[1] = ADR;
                    macData[2] = SRC;
                    macData[3] = CMD;
                    macData[4] = SLN;

                    // Copy encrypted data to mac data
                    Array.Copy(encryptedData, 0, macData, 5, encryptedData.Length);

                    // Calculate DES MAC - Mac is 5 bytes long
                    var macUtils = new CLIQAPIMACUtils();
                    var mac = macUtils.CalculateMACDES(macData, encryptionKey);
                    
                    DTA = new byte[SLN];
                    Array.Copy(encryptedData, 0, DTA, 0, encryptedData.Length);
                    Array.Copy(mac, 0, DTA, encryptedData.Length, 5);
                }
            }

            // Must stay last, because the checksum covers the final SLN and DTA values.
            CKS = GetChecksum();
        }

        /// <summary>
        /// Holds the static lock for the whole exchange and opens the port with the configured port
        /// and speed. The port is closed in finally, even if sending or reading throws.
        /// </summary>
        public CLIQAPIResponseCommand Send()
        {
            // Re-entrancy lock
            lock (_reentrancyLockObject)
            {
                COMPort.OpenCommunication(Settings.ComPort, Settings.ComSpeed);

                try
                {
                    var maxAttempts = 1;
                    CLIQAPIResponseCommand response = null;
                    var numAttempts = 0;

                    // With maxAttempts at 1 the body runs once. The loop ends without returning
                    // only when sending fails, or when a status accepted by
                    // ConsiderQueryCommandStatus other than InProgress arrives. In those cases
                    // numAttempts equals maxAttempts, and the caller gets NumberOfAttemptsReached
                    // instead of the device status.
                    for (; numAttempts < maxAttempts; numAttempts++)
                    {
                        // Send command
                        if (COMPort.SendCommand(this) == CLIQAPIError.NoError)
                        {
                            // InProgress keeps reading responses for the same packet with no
                            // limit; any other status leaves this loop by a return or by break.
                            while (true)
                            {
                                // Read response
                                response = COMPort.ReadResponse(this);

                                if (response.Result == CLIQAPIError.NoError)
                                {
                                    // Communication successful
                                    return response;
                                }

                                // Statuses this helper rejects are handed straight back to the
                                // caller.
                                if (!ConsiderQueryCommandStatus(response.Result))
                                {
                                    // Some error has been received
                                    return response;
                                }

                                if (response.Result != CLIQAPIError.InProgress)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (numAttempts >= maxAttempts)
                    {
                        // Number of attempts has been reached
                        return new CLIQAPIResponseCommand(CLIQAPIError.NumberOfAttemptsReached);
                    }

                    return response;
                }
                finally
                {
                    COMPort.CloseCommunication();
                }
            }
        }

        /// <summary>
        /// Prints every field in decimal, with the DTA bytes separated by spaces, for logging.
        /// </summary>
        public override string ToString()
        {
            var strBuilder = new StringBuilder();

            strBuilder.AppendFormat("KEY: {0} - ", KEY);
            strBuilder.AppendFormat("ADR: {0} - ", ADR);
            strBuilder.AppendFormat("SRC: {0} - ", SRC);
            strBuilder.AppendFormat("CMD: {0} - ", CMD);
            strBuilder.AppendFormat("SLN: {0} - ", SLN);
            strBuilder.AppendFormat("DTA: ");

            var numBytes = DTA.Length;

            for (var index = 0; index < numBytes; index++)
            {
                strBuilder.AppendFormat("{0} ", DTA[index]);
            }

            strBuilder.AppendFormat("- CKS: {0}", CKS);
            return strBuilder.ToString();
        }

        /// <summary>
        /// The wire layout is KEY, ADR, SRC, CMD, SLN, DTA, CKS, so the array is 6 bytes plus the
        /// payload. Only SLN payload bytes are copied, so a caller that replaces DTA through the
        /// public setter must keep SLN equal to its length.
        /// </summary>
        public byte[] GetBytes()
        {
            var data = new byte[6 + DTA.Length];

            data[0] = KEY;
            data[1] = ADR;
            data[2] = SRC;
            data[3] = CMD;
            data[4] = SLN;
            Array.Copy(DTA, 0, data, 5, SLN);
            data[data.Length - 1] = CKS;

            return data;
        }

        /// <summary>
        /// Maps the port to the ADR header byte; any port not listed gives 0.
        /// </summary>
        private byte GetAddress(CLIQAPIPDPort pdPort)
        {
            switch (pdPort)
            {
                case CLIQAPIPDPort.SystemKey: // Key
                    return 32;

                case CLIQAPIPDPort.Key: // Data Reader
                    return 64;

                case CLIQAPIPDPort.Cylinder: // Cylinder
                    return 96;

                case CLIQAPIPDPort.PD: // PC
                    return 160;
            }

            return 0;
        }

        private byte GetPacketIndex()
        {
            lock (_reentrancyLockObject)
            {
                byte index = (byte)(128 | _packetIndex);
                _packetIndex++;

                if (_packetIndex > 63)
                {
                    _packetIndex = 0;
                }

                return index;
            }
        }

        /// <summary>
        /// Sums the five header bytes and the first SLN payload bytes as an int, then returns the
        /// two's complement of the low byte. As a result all packet bytes, including CKS, add up to
        /// 0 modulo 256. Example: a sum of 0x1F3 leaves 0xF3, and 0x100 - 0xF3 gives 0x0D. A low
        /// byte of 0 gives 0x100, which the byte cast turns into 0.
        /// </summary>
        private byte GetChecksum()
        {
            // Sum KEY, ADR, SRC, CMD, SLN
            int checksum = KEY + ADR + SRC + CMD + SLN;

            // Sum DTA
            if (SLN > 0)
            {
                var index = 0;
                while (index < SLN)
                {
                    checksum += DTA[index];
                    index++;
                }
            }

            // Now wrap it around so its value is between 0x00 and 0xFF
            return (byte)(0x100 - checksum % 0x100);
        }

        /// <summary>
        /// True tells Send to keep going: InProgress reads again, and the listed timeout and ACK
        /// errors end the attempt, so Send reports NumberOfAttemptsReached. Every other status,
        /// including the three named below, returns false and is passed to the caller as is.
        /// </summary>
        private bool ConsiderQueryCommandStatus(CLIQAPIError status)
        {
            if (status == CLIQAPIError.InProgress)
            {
                // Envio da instrução em processamento ou executada com sucesso
                return true;
            }

            if (status == CLIQAPIError.TimeOut ||
                status == CLIQAPIError.NoPermissionForExtendedFunctions ||
                status == CLIQAPIError.ACKError_TimeOutReceivingResponse ||
                status == CLIQAPIError.ACKError_WrongKeyInResponse ||
                status == CLIQAPIError.ACKError_WrongAddressInResponse ||
                status == CLIQAPIError.ACKError_WrongDataLengthInResponse ||
                status == CLIQAPIError.ACKError_TimeOutWhileSending ||
                status == CLIQAPIError.ACKError_WrongKeyInCommand ||
                status == CLIQAPIError.ACKError_WrongChecksumInCommand ||
                status == CLIQAPIError.ACKError_InvalidIndex ||
                status == CLIQAPIError.ACKError_CKeyOutOfMemory ||
                status == CLIQAPIError.ACKError_UnknownCommandCode ||
                status == CLIQAPIError.ACKError_ElementNotPresent)
            {
                // Erro de time out ou sem permissão para funções extendidas
                return true;
            }

            if (status == CLIQAPIError.ACKError_WrongMarkInResponse ||
                status == CLIQAPIError.ACKError_WrongChecksumInResponse ||
                status == CLIQAPIError.ACKError_WrongMessageLengthInCommand)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Builds a first 16-byte block from 7 random bytes, the padding count in byte 7 and the
        /// first 8 data bytes, and encrypts it in ECB. The rest of the data is encrypted in CBC
        /// chained from that first ciphertext block: a 16-byte block holding up to 16 more bytes
        /// (zero-filled after them), followed by anything beyond. Data shorter than 8 bytes makes
        /// the first copy throw.
        /// </summary>
        private byte[] EncryptDataAES(byte[] dataToEncrypt, byte[] encryptionKey)
        {
            // Calculate packet list
            const int headerLength = 8;
            var rngKeyGenerator = new CLIQAPIRandomKeyGenerator();
            var encryptionHeader = rngKeyGenerator.GenerateRandomKey(16);
            var numLinestoEncrypt = dataToEncrypt.Length - headerLength;
            // Padding is the gap to the next multiple of 16 for the bytes after the first 8; an
            // exact multiple gives 0. Example: 12 data bytes leave 4, so padding is 12.
            var linePadding = 16 - numLinestoEncrypt % 16;

            if (linePadding == 16)
            {
                linePadding = 0;
            }

            // Copy adapted packet to the first encryption packet and copy the 8 first bytes of the packet
            // to the last 8 bytes of the first packet.
            var index = 8;
            encryptionHeader[7] = (byte)linePadding;
            Array.Copy(dataToEncrypt, 0, encryptionHeader, 8, headerLength);

            // Encrypt first packet
            var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, encryptionKey);
            var encryptedData = encrypter.Encrypt(encryptionHeader);

            // With 12 bytes, headerLine is 4 and lastBytes holds bytes 8-11 then 12 zeros. Index
            // becomes 12 and nothing is left, so the CBC input is exactly that one block. With 40
            // bytes, bytes 8-23 fill lastBytes and bytes 24-39 follow, giving 32 bytes for CBC.
            if (numLinestoEncrypt > 0)
            {
                byte[] lastBytes = new byte[16];

                // Copy last 8 bytes of first packet
                if (dataToEncrypt.Length > 8)
                {
                    var headerLine = dataToEncrypt.Length - 8;
                    if (headerLine > 16)
                    {
                        headerLine = 16;
                    }

                    Array.Copy(dataToEncrypt, 8, lastBytes, 0, headerLine);
                    index += headerLine;
                    numLinestoEncrypt -= headerLine;
                }

                // Set mode to CBC
                encrypter.SetMode(CLIQAPIEncryptionMode.CBC);
                // Chains the second pass onto the first block's ciphertext, and the result is that
                // block followed by the CBC output.
                encrypter.SetInitialVector(encryptedData);

                var encryptedBytes = new byte[2000];
                Array.Copy(lastBytes, 0, encryptedBytes, 0, 16);
                Array.Copy(dataToEncrypt, index, encryptedBytes, 16, numLinestoEncrypt);

                var remainingData = new byte[16 + numLinestoEncrypt];
                Array.Copy(encryptedBytes, 0, remainingData, 0, 16 + numLinestoEncrypt);

                var encryptedData2 = encrypter.Encrypt(remainingData);

                var encryptedDataFinal = new byte[16 + encryptedData2.Length];
                Array.Copy(encryptedData, 0, encryptedDataFinal, 0, 16);
                Array.Copy(encryptedData2, 0, encryptedDataFinal, 16, encryptedData2.Length);
                return encryptedDataFinal;
            }

            // Return encrypted packet
            return encryptedData;
        }

        /// <summary>
        /// Reverses the byte order of the cloned data and encrypts it with the CLIQ routine. It
        /// then reverses the result within each 8-byte block.
        /// </summary>
        private byte[] EncryptDataDES(byte[] dataToEncrypt, byte[] dataKey)
        {
            var cliqApiUtils = new CLIQAPIUtils();
            var arrayUtils = new ArrayUtils();

            var clonedData = arrayUtils.CloneArray(dataToEncrypt);
            var reversedData = cliqApiUtils.ReverseBytes(clonedData);
            var encryptedData = cliqApiUtils.EncryptCLIQ(dataKey, reversedData);
            return cliqApiUtils.CLIQReverseBytesInBlocks(encryptedData, encryptedData.Length, 8);
        }
    }
}
