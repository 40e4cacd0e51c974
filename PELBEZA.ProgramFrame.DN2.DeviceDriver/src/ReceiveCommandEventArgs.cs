/*
 * Wraps a parsed ReadDeviceCommand for CommandReceived handlers, which run either on the receiver
 * thread or on the thread calling Read.
 */
using System;

namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    /// <summary>
    /// Bietet Daten für die CommandReceived-Ereignisse.
    /// </summary>
    public class ReceiveCommandEventArgs : EventArgs
    {
        public ReceiveCommandEventArgs(ReadDeviceCommand ReceivedCommand)
        {
            this.ReceivedCommand = ReceivedCommand;
        }

        public ReadDeviceCommand ReceivedCommand
        {
            get;
            private set;
        }
    }
}
