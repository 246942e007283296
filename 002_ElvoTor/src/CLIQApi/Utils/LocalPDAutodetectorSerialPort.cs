/*
 * Drives one serial port for write-then-read exchanges, with 9600 baud, 8 data bits, no parity,
 * one stop bit and 500 ms timeouts by default. OpenPort creates the port on first use and attaches
 * the DataReceived handler. WriteData resets a shared ManualResetEvent before sending. The handler
 * appends arriving bytes to _Buffer and sets the event. ReadData waits on that event in a task
 * until enough bytes have gathered, then takes them out through the Buffer getter. OpenPort must
 * come before WriteData; ClosePort drops the port, so the next OpenPort builds a new one.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace ElvoTor.CLIQApi.Utils
{
    public class LocalPDAutodetectorSerialPort
    {
        #region Global Data
        private byte[] _Buffer;

        private String _PortName;

        private int _BaudRate;

        private SerialPort _SerialPort;

        private Parity _Parity;

        private StopBits _StopBits;

        private int _DataBits;

        private int _WriteTimeout;

        private int _ReadTimeout;
        #endregion

        #region Constructor
        public LocalPDAutodetectorSerialPort(string portName)
        {
            PortName = portName;
            BaudRate = 9600;
            Parity = Parity.None;
            StopBits = StopBits.One;
            DataBits = 8;
            WriteTimeout = 500;
            ReadTimeout = 500;
            // Starts unsignalled, so a ReadData issued before any data has arrived waits for the
            // read timeout.
            ManualResetEvent = new ManualResetEvent(false);
        }
        #endregion

        #region Properties
        public string PortName
        {
            get
            {
                return _PortName;
            }
            set
            {
                _PortName = value;
            }
        }

        public int BaudRate
        {
            get
            {
                return _BaudRate;
            }
            set
            {
                _BaudRate = value;
            }
        }

        private SerialPort SerialPort
        {
            get
            {
                return _SerialPort;
            }
            set
            {
                _SerialPort = value;
            }
        }

        private Parity Parity
        {
            get
            {
                return _Parity;
            }
            set
            {
                _Parity = value;
            }
        }

        private StopBits StopBits
        {
            get
            {
                return _StopBits;
            }
            set
            {
                _StopBits = value;
            }
        }

        private int DataBits
        {
            get
            {
                return _DataBits;
            }
            set
            {
                _DataBits = value;
            }
        }

        private int WriteTimeout
        {
            get
            {
                return _WriteTimeout;
            }
            set
            {
                _WriteTimeout = value;
            }
        }

        private int ReadTimeout
        {
            get
            {
                return _ReadTimeout;
            }
            set
            {
                _ReadTimeout = value;
            }
        }


        /// <summary>
        /// The getter takes the bytes out: it returns a copy, then zeroes and nulls _Buffer. The
        /// setter stores a copy and zeroes the array it replaces.
        /// </summary>
        private byte[] Buffer
        {
            get
            {
                return SecureCopy(ref _Buffer);
            }
            set
            {
                SecureCopy(ref _Buffer, value);
            }
        }

        private ManualResetEvent ManualResetEvent
        {
            get;
            set;
        }

        #endregion

        #region Public Methods
        public void OpenPort()
        {
            if (SerialPort == null)
            {
                SerialPort = CreatePort();
            }
            // Closing before reopening lets OpenPort be called on a port that is already open.
            if (SerialPort.IsOpen)
            {
                SerialPort.Close();
            }
            SerialPort.Open();
        }

        public void ClosePort()
        {
            if (SerialPort != null)
            {
                if (SerialPort.IsOpen)
                {
                    SerialPort.Close();
                }
            }
            // The next OpenPort creates a fresh port that picks up the current PortName and
            // BaudRate.
            SerialPort = null;
        }

        /// <summary>
        /// The event is reset before the write, so a reply that arrives while the write call is
        /// still running is kept for the following ReadData.
        /// </summary>
        public void WriteData(byte[] buffer, int offset, int count)
        {
            // Throws NullReferenceException if OpenPort has not created the port yet.
            PrepareForTransmission();

            bool reset = ManualResetEvent.Reset();
            SerialPort.Write(buffer, offset, count);
        }

        #endregion

        #region Implementation
        private SerialPort CreatePort()
        {
            // Settings are read only here, so a later change to PortName or BaudRate takes effect
            // only after ClosePort and OpenPort.
            var port = new SerialPort(PortName, BaudRate, Parity, DataBits, StopBits) { ReadTimeout = ReadTimeout, WriteTimeout = WriteTimeout };
            port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
            return port;
        }


        private void PrepareForTransmission()
        {
            // Turns on both RTS hardware flow control and XON/XOFF software flow control before
            // each write.
            SerialPort.Handshake = Handshake.RequestToSendXOnXOff; ;
            SerialPort.WriteTimeout = WriteTimeout;
        }

        /// <summary>
        /// The array is passed by reference, so the caller's field itself is cleared and set to
        /// null.
        /// </summary>
        private byte[] SecureCopy(ref byte[] buffer)
        {
            if (buffer == null)
            {
                return null;
            }

            var result = new byte[buffer.Length];
            buffer.CopyTo(result, 0);
            Array.Clear(buffer, 0, buffer.Length); // wipe out memory copy
            buffer = null;

            return result;
        }

        /// <summary>
        /// Throws if src is null, because src.Length is read.
        /// </summary>
        private void SecureCopy(ref byte[] dest, byte[] src)
        {
            if (dest != null)
            {
                Array.Clear(dest, 0, dest.Length); // wipe out memory copy
                dest = null;
            }

            dest = new byte[src.Length];
            src.CopyTo(dest, 0);
        }


        /// <summary>
        /// Waits up to the read timeout. If no data arrives after a write, the task started by
        /// ReadData fails with a TimeoutException.
        /// </summary>
        private void WaitEvent()
        {
            bool result = ManualResetEvent.WaitOne(ReadTimeout);
            if (!result)
            {
                throw new TimeoutException();
            }
        }
        #endregion

        #region Async IO

        /// <summary>
        /// Waits until the bytes received since the last read reach offset plus count. Buffer is
        /// consumed here, so the received bytes can be read only once.
        /// </summary>
        public Task<byte[]> ReadData(int offset, int count)
        {
            return Task.Factory.StartNew(() =>
            {
                WaitEvent();
                // Example with offset 0 and count 10: the first event brings 4 bytes, so the loop
                // resets and waits; 6 more bytes make 10 and the loop ends. The check after Reset
                // catches data that arrived between the loop test and the reset, whose signal the
                // reset would otherwise erase.
                while ((_Buffer?.Length ?? 0) < offset + count)
                {
                    ManualResetEvent.Reset();
                    if ((_Buffer?.Length ?? 0) < offset + count)
                        WaitEvent();
                }
                // do transfer
                byte[] appBuffer = new byte[count];
                // The getter empties the whole stored buffer, so bytes received beyond offset plus
                // count are discarded as well.
                Array.Copy(Buffer, offset, appBuffer, 0, count);

                return appBuffer;
            });
        }

        /// <summary>
        /// The bytes available at this event are added to those not read yet, so a reply split
        /// across several events is kept whole. The event is set even if the read throws.
        /// </summary>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                var serial = (SerialPort)sender;
                // Sized to the bytes waiting at the moment of this event; later bytes raise
                // another event.
                var data = new byte[serial.BytesToRead];
#pragma warning disable CS0219 // The variable 'bytes' is assigned but its value is never used
                var bytes = serial.Read(data, 0, data.Length);
#pragma warning restore CS0219 // The variable 'bytes' is assigned but its value is never used
                // The first chunk is stored on its own; later ones are appended, and the setter
                // zeroes the array it replaces.
                Buffer = _Buffer == null ? data : _Buffer.Concat(data).ToArray();
            }
            finally
            {
                ManualResetEvent.Set();
            }
        }
        #endregion
    }
}
