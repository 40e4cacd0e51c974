/*
 * Holds the bytes a command sends and the encoding used to display them, built either from a byte
 * array (shown as ASCII) or from a string turned into bytes by Parse. Subclasses can override
 * Parse and the two validation hooks, which run inside the constructor before CommandData is set.
 */
using System;
using System.Text;

namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    public class WriteDiviceCommand
    {
        public WriteDiviceCommand(byte[] CommandData)
        {
            // ToString decodes byte commands as ASCII.
            CommandDataEncoding = Encoding.ASCII;
            // The default hooks accept anything, including null; Divice.Write skips a null or
            // empty array.
            CommandDataValidation(CommandData);

            this.CommandData = CommandData;
        }
        public WriteDiviceCommand(string Data, Encoding Encoding)
        {
            CommandDataEncoding = Encoding;
            // Validation sees the original string before it is converted to bytes.
            CommandDataValidation(Data, Encoding);

            // Parse is virtual and called from the constructor, so an override runs before the
            // subclass constructor body.
            CommandData = Parse(Data, Encoding);
        }
        public byte[] CommandData
        {
            get;
            private set;
        }

        public Encoding CommandDataEncoding
        {
            get;
            private set;
        }

        protected virtual byte[] Parse(string Data, Encoding Encoding)
        {
            return Encoding.GetBytes(Data);
        }

        protected virtual void CommandDataValidation(byte[] data)
        {
        }

        protected virtual void CommandDataValidation(string data, Encoding Encoding)
        {
        }

        /// <summary>
        /// Decodes with CommandDataEncoding; falls back to hex bytes, then to the type name.
        /// </summary>
        public override string ToString()
        {
            string Text;
            try
            {
                // An empty array decodes to an empty string and falls through to the hex loop,
                // which also returns an empty string.
                Text = CommandDataEncoding.GetString(CommandData);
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
                foreach (byte b in CommandData)
                {
                    if (sb.Length != 0)
                    { sb.Append(" "); }
                    // For example, bytes 0x0A and 0xFF give "0A FF".
                    sb.AppendFormat("{0:X2}", b);

                }
                return sb.ToString();
            }
            catch (Exception)
            {
            }
            // Reached when CommandData is null, since both decoding and the loop throw.
            return base.ToString();
        }
    }
}
