/*
 * Pairs an error category with the exception that caused it. Divice builds these on its receiver
 * thread for read, processing and unknown failures, then raises Error with them.
 */
using System;

namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    /// <summary>
    /// Bietet Daten für die DeviceError-Ereignisse.
    /// </summary>
    public class DeviceErrorEventArgs :EventArgs
    {
        public DeviceErrorEventArgs( DeviceErrorKind Error, Exception Exception)
        {
            this.Error = Error;
            this.Exception = Exception;
        }

        public DeviceErrorKind Error
        {
            get;
            private set;
        }

        public Exception Exception
        {
            get;
            private set;
        }
    }
}
