/*
 * Exceptions thrown by Divice: OpenException and CloseException derive from DeviceException and
 * wrap the cause of a failed Open or Close as the inner exception. ReadCommandException derives
 * directly from Exception, so a catch for DeviceException does not catch a Read timeout.
 */
using System;


namespace PELBEZA.ProgramFrame.DN2.DeviceDriver.Exceptions
{
    public class DeviceException : Exception
    {
        public DeviceException( string message)
            : base(message)
        {
        }

        public DeviceException( string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class CloseException : DeviceException
    {
        public CloseException( string message)
            : base(message)
        {
        }

        public CloseException( string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    public class ReadCommandException : Exception
    {
        public ReadCommandException( string message, WriteDiviceCommand command)
            : base(message)
        {
            Command = command;
        }

        public ReadCommandException( string message, WriteDiviceCommand command, Exception innerException)
            : base(message, innerException)
        {
            Command = command;
        }

        /// <summary>
        /// Holds the command whose answer was awaited; Read's timeout passes null here.
        /// </summary>
        public WriteDiviceCommand Command
        { get; set; }
    }

    public class OpenException : DeviceException
    {
        public OpenException( string message)
            : base(message)
        {
        }

        public OpenException( string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }


}
