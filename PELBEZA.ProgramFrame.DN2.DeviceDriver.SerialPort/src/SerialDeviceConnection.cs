/*
 * Wraps one serial port and forwards each property, event and method of the connection straight to
 * it, adding no logic or state of its own. Callers set the line settings and timeouts, call Open,
 * move bytes or text with Write and Read, and finish with Close. SerialDevice creates this
 * connection and sets both timeouts to 2000 ms before returning it.
 */
using System;
using System.IO.Ports;


namespace PELBEZA.ProgramFrame.DN2.DeviceDriver.SerialPort
{
    public class SerialDeviceConnection : IDeviceConnection
    {
        /// <summary>
        /// One port per connection, created with library defaults, so PortName and the line
        /// settings can be set before Open is called.
        /// </summary>
        private System.IO.Ports.SerialPort Port = new System.IO.Ports.SerialPort();

        public SerialDeviceConnection() : base()
        {
        }

        public bool IsOpen
        {
            get { return Port.IsOpen; }
        }

        public int BaudRate
        {
            get
            {
                return Port.BaudRate;
            }
            set
            {
                Port.BaudRate = value;
            }
        }

        public bool BreakState
        {
            get
            {
                return Port.BreakState;
            }
            set
            {
                Port.BreakState = value;
            }
        }

        /// <summary>
        /// Counts bytes already in the receive buffer; reading it while the port is closed throws
        /// InvalidOperationException.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                return Port.BytesToRead;
            }
        }

        public int BytesToWrite
        {
            get
            {
                return Port.BytesToWrite;
            }
        }

        public bool CDHolding
        {
            get
            {
                return Port.CDHolding;
            }
        }

        public bool CtsHolding
        {
            get
            {
                return Port.CtsHolding;
            }
        }

        public int DataBits
        {
            get
            {
                return Port.DataBits;
            }
            set
            {
                Port.DataBits = value;
            }
        }

        public bool DiscardNull
        {
            get
            {
                return Port.DiscardNull;
            }
            set
            {
                Port.DiscardNull = value;
            }
        }

        public bool DsrHolding
        {
            get
            {
                return Port.DsrHolding;
            }
        }

        public bool DtrEnable
        {
            get
            {
                return Port.DtrEnable;
            }
            set
            {
                Port.DtrEnable = value;
            }
        }

        /// <summary>
        /// Write(string) uses this encoding to turn text into bytes before sending.
        /// </summary>
        public System.Text.Encoding Encoding
        {
            get
            {
                return Port.Encoding;
            }
            set
            {
                Port.Encoding = value;
            }
        }

        public Handshake Handshake
        {
            get
            {
                return Port.Handshake;
            }
            set
            {
                Port.Handshake = value;
            }
        }

        public string NewLine
        {
            get
            {
                return Port.NewLine;
            }
            set
            {
                Port.NewLine = value;
            }
        }

        public Parity Parity
        {
            get
            {
                return Port.Parity;
            }
            set
            {
                Port.Parity = value;
            }
        }

        public byte ParityReplace
        {
            get
            {
                return Port.ParityReplace;
            }
            set
            {
                Port.ParityReplace = value;
            }
        }

        /// <summary>
        /// Must be set before Open, because the port throws InvalidOperationException when its name
        /// is changed while it is open.
        /// </summary>
        public string PortName
        {
            get
            {
                return Port.PortName;
            }
            set
            {
                Port.PortName = value;
            }
        }

        public int ReadBufferSize
        {
            get
            {
                return Port.ReadBufferSize;
            }
            set
            {
                Port.ReadBufferSize = value;
            }
        }

        /// <summary>
        /// Milliseconds; if no byte arrives within this time, Read throws TimeoutException instead
        /// of waiting forever.
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return Port.ReadTimeout;
            }
            set
            {
                Port.ReadTimeout = value;
            }
        }

        /// <summary>
        /// DataReceived fires once at least this many bytes are buffered; for example, with 8 a
        /// 5-byte reply raises no event until 3 more bytes arrive.
        /// </summary>
        public int ReceivedBytesThreshold
        {
            get
            {
                return Port.ReceivedBytesThreshold;
            }
            set
            {
                Port.ReceivedBytesThreshold = value;
            }
        }

        public bool RtsEnable
        {
            get
            {
                return Port.RtsEnable;
            }
            set
            {
                Port.RtsEnable = value;
            }
        }

        public StopBits StopBits
        {
            get
            {
                return Port.StopBits;
            }
            set
            {
                Port.StopBits = value;
            }
        }

        public int WriteBufferSize
        {
            get
            {
                return Port.WriteBufferSize;
            }
            set
            {
                Port.WriteBufferSize = value;
            }
        }

        public int WriteTimeout
        {
            get
            {
                return Port.WriteTimeout;
            }
            set
            {
                Port.WriteTimeout = value;
            }
        }

        /// <summary>
        /// Handlers are attached directly to the port, so they run on the port's own event thread,
        /// not the caller's; removing a handler needs the same delegate that was added.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived
        {
            add
            {
                Port.DataReceived += value;
            }
            remove
            {
                Port.DataReceived -= value;
            }
        }

        public event System.IO.Ports.SerialErrorReceivedEventHandler ErrorReceived
        {
            add
            {
                Port.ErrorReceived += value;
            }
            remove
            {
                Port.ErrorReceived -= value;
            }
        }

        public event System.IO.Ports.SerialPinChangedEventHandler PinChanged
        {
            add
            {
                Port.PinChanged += value;
            }
            remove
            {
                Port.PinChanged -= value;
            }
        }


        /// <summary>
        /// Applies the settings made so far; it throws if the port name does not exist or another
        /// process already holds the port.
        /// </summary>
        public void Open()
        {
            Port.Open();
        }

        public void Close()
        {
            Port.Close();
        }

        /// <summary>
        /// Returns the same value as BytesToRead, with the same exception when the port is closed.
        /// </summary>
        public int GetByteToReadCount()
        {
            return Port.BytesToRead;
        }

        /// <summary>
        /// Blocks until the bytes from Offset to Offset+Count are handed to the port, throwing
        /// TimeoutException if WriteTimeout elapses first.
        /// </summary>
        public void Write(byte[] Buffer, int Offset, int Count)
        {
            Port.Write(Buffer, Offset, Count);
        }

        /// <summary>
        /// Text is encoded with Encoding before sending; NewLine is not appended.
        /// </summary>
        public void Write(string Text)
        {
            Port.Write(Text);
        }

        /// <summary>
        /// Returns how many bytes were copied, which can be fewer than Count; for example, Count 10
        /// with 3 bytes waiting returns 3, so callers that need a full frame must call again until
        /// it is complete.
        /// </summary>
        public int Read(byte[] Buffer, int Offset, int Count)
        {
            return Port.Read(Buffer, Offset, Count);
        }
    }
}
