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
        /// Connection throws InvalidCastException if it is not a SerialDeviceConnection. The
        /// connection made in CreateNewConnection meets this.
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return Connection.ReadTimeout;
            }
            set
            {
                Connection.ReadTimeout = value;
            }
        }
        public int WriteTimeout
        {
            get
            {
                return Connection.WriteTimeout;
            }
            set
            {
                Connection.WriteTimeout = value;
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
