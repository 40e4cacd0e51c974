namespace PELBEZA.ProgramFrame.DN2.DeviceDriver.SerialPort
{
    public abstract class SerialDevice : Divice
    {
        public SerialDevice()
        { }

        /// <summary>
        /// Die Verbindung, wie sie CreateNewConnection anlegt.
        /// </summary>
        protected new SerialDeviceConnection Connection
        {
            get { return (SerialDeviceConnection)base.Connection; }
        }

        /// <summary>
        /// The cast throws InvalidCastException if Connection is not a SerialDeviceConnection. The
        /// connection made in CreateNewConnection meets this.
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return ((SerialDeviceConnection)Connection).ReadTimeout;
            }
            set
            {
                ((SerialDeviceConnection)Connection).ReadTimeout = value;
            }
        }
        public int WriteTimeout
        {
            get
            {
                return ((SerialDeviceConnection)Connection).WriteTimeout;
            }
            set
            {
                ((SerialDeviceConnection)Connection).WriteTimeout = value;
            }
        }

        protected override IDeviceConnection CreateNewConnection()
        {
            var Connection = new SerialDeviceConnection();
            // Timeouts are in milliseconds, so reads and writes on a new connection give up after
            // 2 seconds instead of blocking without limit.
            Connection.ReadTimeout = 2000;
            Connection.WriteTimeout = 2000;
            return Connection;
        }


    }
}
