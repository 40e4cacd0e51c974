/*
 * Base for parsed device responses. Each constructor hands the buffered bytes to the subclass's
 * Parse, stores the returned payload and passes back how many input bytes were consumed; Divice
 * uses that count to trim its receive buffer. ToString renders the payload as ASCII text, or falls
 * back when that fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELBEZA.ProgramFrame.DN2.DeviceDriver.Exceptions;

namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    /// <summary>
    /// Verarbeitet einen Lesebefehl.
    /// </summary>
    public abstract class ReadDeviceCommand
    {
        /// <summary>
        /// Called from the base constructor before the derived constructor body runs, so it cannot
        /// rely on fields that body sets. UsedCount tells the caller how many leading bytes to
        /// discard.
        /// </summary>
        protected abstract byte[] Parse(IEnumerable<byte> RecevedData, int Offset, int MaxCount, out int UsedCount);

        /// <param name="RecevedData">Die empfangenen benutzten Daten.</param>
        public ReadDeviceCommand(IEnumerable<byte> RecevedData, int Offset, int MaxCount, out int UsedCount)
        {
            QueryCommand = null;
            this.RecevedData = Parse(RecevedData, Offset, MaxCount, out UsedCount);

        }
        public ReadDeviceCommand(IEnumerable<byte> RecevedData, int Offset, int MaxCount, out int UsedCount, WriteDiviceCommand QueryCommand)
        {
            // Null through the other constructor and in every call Divice makes.
            this.QueryCommand = QueryCommand;
            this.RecevedData = Parse(RecevedData, Offset, MaxCount, out UsedCount);

        }

        public byte[] RecevedData
        {
            get;
            private set;
        }

        public WriteDiviceCommand QueryCommand
        {
            get;
            private set;
        }

        public override string ToString()
        {
            string Text;
            try
            {
                // Bytes above 0x7F decode to '?'. Null data makes both attempts throw; the
                // exceptions are swallowed and the type name is returned.
                Text = Encoding.ASCII.GetString(RecevedData);
                if (!String.IsNullOrEmpty(Text))
                {
                    return Text;
                }
            }
            catch (Exception)
            {
            }

            StringBuilder sb;
            try
            {
                sb = new StringBuilder();
                foreach (byte b in RecevedData)
                {
                    if (sb.Length != 0)
                    { sb.Append(" "); }
                    sb.AppendFormat("{0:X2}", b);

                }
                return sb.ToString();
            }
            catch (Exception)
            {
            }
            return base.ToString();
        }
    }
}
