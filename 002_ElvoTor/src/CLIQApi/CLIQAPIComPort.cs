using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Exceptions.Communication;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using System;
using System.IO.Ports;

namespace ElvoTor.CLIQApi
{
    /// <inheritdoc />
    /// <summary>
    /// SerialPort communication concrete implementation of the ICLIQAPIComPort interface
    /// </summary>
    public class CLIQAPIComPort : ICLIQAPIComPort
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public CLIQAPIComPort()
        {
            // Creates serial port interface
            this._serialPort = new SerialPort { ReadTimeout = _receiveTimeOut };
        }

        #endregion

        #region ICLIQAPIComPort members

        /// <inheritdoc />
        /// <summary>
        /// Opens the communication using the specified com port and speed
        /// </summary>
        /// <param name="comPort"></param>
        /// <param name="comSpeed"></param>
        public void OpenCommunication(int comPort, int comSpeed)
        {
            // A port left open from an earlier call is closed and disposed before a new one
            // replaces it, so the old handle does not keep the COM port locked.
            try
            {
                if (this._serialPort != null && this._serialPort.IsOpen)
                {
                    this._serialPort.Close();
                    this._serialPort.Dispose();
                }
                // The port name is built as "COM" plus the number, so comPort 3 opens "COM3".
                // ReadTimeout is set again because this is a new instance.
                this._serialPort = new SerialPort("COM" + comPort, comSpeed)
                { ReadTimeout = this._receiveTimeOut };
                this._serialPort.Open();
            }
            catch (UnauthorizedAccessException excep)
            {
                // Every failure path closes the port first, so a half-opened port is not left
                // behind before the exception is translated.
                this.CloseCommunication();
                throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(comPort, comSpeed, excep);
            }
            catch (InvalidOperationException excep)
            {
                this.CloseCommunication();
                throw new CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException(comPort, comSpeed, excep);
            }
            catch (ArgumentOutOfRangeException excep)
            {
                this.CloseCommunication();
                throw new CLIQAPICommunicationComPortOrSpeedNotValidException(comPort, comSpeed, excep);
            }
            catch (ArgumentException excep)
            {
                this.CloseCommunication();
                throw new CLIQAPICommunicationComPortOrSpeedNotValidException(comPort, comSpeed, excep);
            }
            // ReSharper disable once RedundantCatchClause
            catch (System.IO.IOException excep)
            {
                this.CloseCommunication();
                throw new CLIQAPICommunicationComPortOrSpeedNotValidException(comPort, comSpeed, excep);
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Close the communication
        /// </summary>
        public void CloseCommunication()
        {
            // Close and Dispose are called on whatever instance is current. This method only
            // returns early when the field is null, which happens after SendCommand has dropped
            // the port.
            if (this._serialPort == null) return;
            this._serialPort.Close();
            this._serialPort.Dispose();
        }

        /// <inheritdoc />
        /// <summary>
        /// Sends the query command throught the communication interface
        /// </summary>
        /// <param name="query">Query command information</param>
        /// <returns></returns>
        public CLIQAPIError SendCommand(CLIQAPIQueryCommand query)
        {
            // Sending is serialised on one lock so two callers cannot interleave frames on the
            // wire.
            lock (this._sendReceiveSyncLockObj)
            {
                try
                {
                    // Clear buffers
                    this.ClearBuffers();

                    // --- We must always do the query request ---

                    // Build and send data
                    var commBytes = new byte[6 + query.DTA.Length];
                    // The frame layout is KEY, ADR, SRC, CMD, SLN, then the DTA bytes, then CKS.
                    // The buffer holds 6 header and trailer bytes plus DTA, so 4 data bytes make a
                    // 10-byte frame.
                    commBytes[0] = query.KEY;
                    commBytes[1] = query.ADR;
                    commBytes[2] = query.SRC;
                    commBytes[3] = query.CMD;
                    commBytes[4] = query.SLN;
                    // SLN bytes are copied, but the buffer is sized from DTA.Length, so SLN must
                    // equal DTA.Length. If SLN is smaller, the tail before CKS stays zero; if it
                    // is larger, Array.Copy throws ArgumentException, which is reported as
                    // QueryDataLengthTooBig.
                    Array.Copy(query.DTA, 0, commBytes, 5, query.SLN);
                    commBytes[commBytes.Length - 1] = query.CKS;

                    this._serialPort.Write(commBytes, 0, commBytes.Length);
                    return CLIQAPIError.OK;
                }
                catch (InvalidOperationException)
                {
                    // A send failure on the port drops the port reference. Later calls on this
                    // instance then hit a null port until OpenCommunication is called again.
                    if (this._serialPort != null)
                    {
                        this._serialPort.Dispose();
                        this._serialPort = null;
                    }
                    return CLIQAPIError.ComPortNotOpened;
                }
                catch (ArgumentException)
                {
                    // The query itself is malformed; the port stays usable.
                    return CLIQAPIError.QueryDataLengthTooBig;
                }
                catch (TimeoutException)
                {
                    if (this._serialPort != null)
                    {
                        this._serialPort.Dispose();
                        this._serialPort = null;
                    }
                    return CLIQAPIError.ComPortSendingTimeOut;
                }
                catch (System.IO.IOException)
                {
                    if (this._serialPort != null)
                    {
                        this._serialPort.Close();
                        this._serialPort.Dispose();
                        this._serialPort = null;
                    }
                    return CLIQAPIError.ComPortNotOpened;
                }
                catch (Exception)
                {
                    if (this._serialPort != null)
                    {
                        this._serialPort.Dispose();
                        this._serialPort = null;
                    }
                    return CLIQAPIError.Unknown;
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Read the response to the query command throught the communication interface
        /// </summary>
        /// <param name="query">Query command information</param>
        /// <returns></returns>
        public CLIQAPIResponseCommand ReadResponse(CLIQAPIQueryCommand query)
        {
            // Initialize the response
            var result = new CLIQAPIResponseCommand();
            // readedBytes counts bytes gathered across loop passes for the current section.
            // readBytes is the count from the last single call.
            long readBytes;
            long readedBytes = 0;
            long expectedBytes;

            // Read the 5 response first bytes (KEY + ADR + SRC + ACK + SLN)
            this.SetTimeOut();
            this.ClearReadedBytes();
            do
            {
                // Check timeout
                if (this.IsTimeOutExceeded())
                    return new CLIQAPIResponseCommand(CLIQAPIError.ReceivingTimeout);

                // The header is always 5 bytes: KEY, ADR, SRC, ACK, SLN.
                expectedBytes = 5 - readedBytes;
                result.Result = this.ReadBytesFromComPort(expectedBytes, out readBytes);
                if (result.Result != CLIQAPIError.OK)
                {
                    this.ClearBufferAndMakeDummyReadCheck();
                    return result;
                }

                readedBytes += readBytes;
                // The inactivity timer restarts whenever a byte arrives, so the timeout measures
                // silence rather than total duration.
                if (readBytes > 0)
                    this.SetTimeOut();
            } while (5 != readedBytes);

            // Check response header
            this.ClearReadedBytes();
            // ReadBytesFromComPort resets the buffer position on each call, so the header bytes
            // sit at _data[0..4].
            result = this.GetResponseHeader();
            if (result.Result != CLIQAPIError.OK)
                return result;
            // If a positive response received before finishing the query command (executed), it means the response
            // will come anyway (in progress) and it should keep waiting (just call it in progress response)
            var bProgressResponse = false;
            // Any ACK other than Executed is treated as in progress. The rest of the frame is
            // still read and checked, and the in-progress status is reported at the end.
            if (result.ACK != CLIQAPIResponseACK.Executed)
            {
                result.Result = CLIQAPIResponseACK.InProgress.ToCLIQAPIError();
                bProgressResponse = true;
            }

            // Read the data (if SLN is 0 only CKS data is not read)
            // Read the rest of the data (DTA + CKS) -> SLN + 1
            readedBytes = 0;
            // One extra byte is read for the checksum, so SLN 0 reads only CKS and SLN 66 reads 67
            // bytes. This read overwrites _data from index 0, which is why GetResponseHeader must
            // run before it.
            expectedBytes = result.SLN + 1;
            this.SetTimeOut();
            this.ClearReadedBytes();
            do
            {
                // Check timeout
                if (this.IsTimeOutExceeded())
                    return new CLIQAPIResponseCommand(CLIQAPIError.ReceivingTimeout);

                long currentExpectedBytes = expectedBytes - readedBytes;
                result.Result = this.ReadBytesFromComPort(currentExpectedBytes, out readBytes);
                if (result.Result != CLIQAPIError.OK)
                {
                    this.ClearBufferAndMakeDummyReadCheck();
                    return result;
                }

                readedBytes += readBytes;
                if (readBytes > 0)
                    this.SetTimeOut();
            } while (readedBytes != expectedBytes);

            // Process the response
            result = this.ProcessResponse(query, result);
            // A checksum, address or source error takes priority over the in-progress status.
            if (result.Result != CLIQAPIError.OK)
                return result;

            // If a progress response was got, return that instead of the executed one
            if (bProgressResponse)
                result.Result = result.ACK.ToCLIQAPIError();

            // Return the result
            return result;
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Clear buffers if the port is open
        /// </summary>
        private void ClearBuffers()
        {
            // Discarding buffers on a closed port would throw, so the discard is skipped in that
            // case.
            if (!this._serialPort.IsOpen) return;

            this._serialPort.DiscardInBuffer();
            this._serialPort.DiscardOutBuffer();
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Sets the timeOut to the current time in milliseconds
        /// </summary>
        private void SetTimeOut()
        {
            // _timeOut stores the TickCount at which the current wait started, not a deadline.
            this._timeOut = Environment.TickCount;
        }

        /// <summary>
        /// Clears the receive buffer position
        /// </summary>
        private void ClearReadedBytes()
        {
            this._comBuffPos = 0;
        }

        /// <summary>
        /// Returns if the timeOut has been exceeded (with the default receiveTimeOut)
        /// </summary>
        /// <returns></returns>
        private bool IsTimeOutExceeded()
        {
            return this.IsTimeOutExceeded(this._receiveTimeOut);
        }

        /// <summary>
        /// Returns if the timeOut has been exceeded (with th especified one)
        /// </summary>
        /// <param name="currentTimeOut"></param>
        /// <returns></returns>
        private bool IsTimeOutExceeded(int currentTimeOut)
        {
            Int32 iTatMs = 0;

            // Calculate elapsed time (assumes tick counter does not exceed 25 days)
            var localTics = Environment.TickCount;
            // When TickCount has wrapped below the start value, the elapsed time is approximated
            // from int.MaxValue.
            if (localTics >= this._timeOut)
                iTatMs = localTics - this._timeOut;
            else
                iTatMs = int.MaxValue - this._timeOut + localTics;

            // Is the timeout reached?
            if (iTatMs >= currentTimeOut)
                return true;
            return false;
        }

        /// <summary>
        /// Reads the bytes from the com port (after checking valid execution) and returns them in the out parameter
        /// </summary>
        /// <param name="expectedBytes"></param>
        /// <param name="readBytes"></param>
        private CLIQAPIError ReadBytesFromComPort(long expectedBytes, out long readBytes)
        {
            int readByte;

            // The buffer position resets on every call, so each call writes its bytes starting at
            // _data[0].
            this.ClearReadedBytes();
            readBytes = 0;
            try
            {
                do
                {
                    // Close and open the port again if required
                    if (!this._serialPort.IsOpen)
                    {
                        // Save previous values
                        int iBaudRate = this._serialPort.BaudRate;
                        string sPortName = this._serialPort.PortName;
                        // Close port
                        this._serialPort.Close();
                        this._serialPort.Dispose();
                        // Reopen again
                        this._serialPort = new SerialPort(sPortName, iBaudRate)
                        { ReadTimeout = this._receiveTimeOut };
                        this._serialPort.Open();
                    }
                    // Read one byte
                    readByte = this._serialPort.ReadByte();
                    // ReadByte returns -1 at end of stream. That value is skipped and reading
                    // continues. The loop exits only after expectedBytes bytes or an exception.
                    if (readByte != -1)
                    {
                        Array.Copy(new[] { (Byte)readByte }, 0, this._data, this._comBuffPos, 1);
                        this._comBuffPos++;
                        readBytes++;
                        // With expectedBytes 0 this equality is never met after a read, so the
                        // loop waits until ReadTimeout throws.
                        if (readBytes == expectedBytes)
                            break;
                    }
                } while (true);

                // Read ok
                this.ClearReadedBytes();
                return CLIQAPIError.OK;
            }
            catch (InvalidOperationException)
            {
                // Close and recreate port
                if (this._serialPort != null)
                {
                    // Save previous values
                    int iBaudRate = this._serialPort.BaudRate;
                    string sPortName = this._serialPort.PortName;

                    this._serialPort.Close();
                    this._serialPort.Dispose();

                    // Recreate port
                    this._serialPort = new SerialPort(sPortName, iBaudRate);
                }
                return CLIQAPIError.ComPortNotOpened;
            }
            catch (TimeoutException excep)
            {
                // Close and recreate port
                if (this._serialPort != null)
                {
                    // Save previous values
                    int iBaudRate = this._serialPort.BaudRate;
                    string sPortName = this._serialPort.PortName;
                    // Close port
                    this._serialPort.Close();
                    this._serialPort.Dispose();
                    // Recreate port
                    this._serialPort = new SerialPort(sPortName, iBaudRate);
                }
                // Throw exception
                throw new CLIQAPICommunicationComPortSendTimeOutException(excep);
            }
            // ReSharper disable once RedundantCatchClause
            catch (System.IO.IOException)
            {
                // Close and recreate port
                if (this._serialPort != null)
                {
                    // Save previous values
                    int iBaudRate = this._serialPort.BaudRate;
                    string sPortName = this._serialPort.PortName;
                    // Close port
                    this._serialPort.Close();
                    this._serialPort.Dispose();
                    // Recreate port
                    this._serialPort = new SerialPort(sPortName, iBaudRate);
                }
                return CLIQAPIError.ComPortCannotBeClosed;
            }
        }

        /// <summary>
        /// Clears the buffer and makes a dummy read to the serial port
        /// </summary>
        private void ClearBufferAndMakeDummyReadCheck()
        {
            long dummyReadedBytes;

            // The input is drained one byte at a time until 100 ms pass with nothing arriving or a
            // read fails, so leftover bytes from a bad frame do not prefix the next response.
            this.SetTimeOut();
            do
            {
                dummyReadedBytes = 0;
                if (!this._serialPort.IsOpen)
                    break;
                if (this._serialPort.BytesToRead > 0 &&
                    this.ReadBytesFromComPort(1, out dummyReadedBytes) != CLIQAPIError.OK) 
                    break; // If there are no more requests in the buffer

                if (dummyReadedBytes > 0)
                    this.SetTimeOut();
            } while (!this.IsTimeOutExceeded(100)); // Keep reading until nothing arrives for 100 ms
        }

        /// <summary>
        /// Gets some of the response packet header (inline KEY is included)
        /// </summary>
        /// <returns></returns> 
        private CLIQAPIResponseCommand GetResponseHeader()
        {
            var result = new CLIQAPIResponseCommand();

            result.KEY = this._data[0];
            result.ADR = this._data[1];
            result.SRC = this._data[2];
            result.ACK = (CLIQAPIResponseACK)this._data[3];
            result.SLN = this._data[4];

            // 132 is the only KEY value accepted in a response header.
            if (result.KEY != 132)
            {
                this.ClearBufferAndMakeDummyReadCheck();
                return new CLIQAPIResponseCommand(CLIQAPIError.ReceivedWrongCommandKey);
            }
            // 66 is the largest data length accepted. It keeps SLN plus the checksum inside the
            // 2000-byte receive buffer.
            if (result.SLN > 66)
            {
                this.ClearBufferAndMakeDummyReadCheck();
                return new CLIQAPIResponseCommand(CLIQAPIError.ReceivedWrongCommandLength);
            }
            return result;
        }

        /// <summary>
        /// Process a response from the query
        /// </summary>
        /// <param name="query">Query sent</param>
        /// <param name="response">Current response state</param>
        /// <returns></returns>
        private CLIQAPIResponseCommand ProcessResponse(CLIQAPIQueryCommand query, CLIQAPIResponseCommand response)
        {
            // Get the response data
            response.DTA = new byte[response.SLN];
            // The data read places DTA at _data[0..SLN-1] and CKS at _data[SLN].
            Array.Copy(this._data, 0, response.DTA, 0, response.SLN);
            response.CKS = this._data[response.SLN];

            // Check valid checksum
            if (!response.CheckResponseCKS())
            {
                response.Result = CLIQAPIError.ReceivedChecksumError;
                return response;
            }

            // Check returned query source and address
            if (query.ADR != response.ADR)
            {
                response.Result = CLIQAPIError.ReceivedWrongCommandAddress;
                return response;
            }
            // The checksum is checked before ADR and SRC, so a corrupted frame reports a checksum
            // error rather than a wrong address.
            if (!response.CheckResponseSRC(query))
            {
                response.Result = CLIQAPIError.ReceivedWrongCommandMark;
                return response;
            }

            //if no problem, return ok and the response
            response.Result = CLIQAPIError.OK;

            return response;
        }

        #endregion

        #region Protected properties and variables

        /// <summary>
        /// Used in various receive COM functions
        /// </summary>
        private int _timeOut = int.MinValue;

        /// <summary>
        /// Used in various receive COM functions
        /// </summary>
        private int _comBuffPos;

        /// <summary>
        /// Receive buffer
        /// </summary>
        private Byte[] _data = new Byte[2000];

        /// <summary>
        /// Send receive sync lock object
        /// </summary>
        private object _sendReceiveSyncLockObj = new object();

        /// <summary>
        /// Serial port used for the communication
        /// </summary>
        private SerialPort _serialPort;

        #region Timeout constants

        /// <summary>
        /// How many ms to wait for receiving a response
        /// </summary>
        private Int32 _receiveTimeOut = 20000;

        #endregion

        #endregion
    }
}
