/*
 * Carries the WriteDiviceCommand that Divice has just written, for CommandSended handlers; it is
 * raised only after the write succeeded.
 */
using System;

namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    /// <summary>
    /// Bietet Daten für die CommandSended-Ereignisse.
    /// </summary>
    public class CommandSendEventArgs :EventArgs
    {
        public CommandSendEventArgs( WriteDiviceCommand Command)
        {
            this.Command = Command;
        }

        public WriteDiviceCommand Command
        {
            get;
            private set;
        }
    }
}
