// Stand-in for the stepper-axis controller on the far end of the serial line. The controller is a
// device and is not rebuilt: this answers the frames that the driver sends, as described in
// ../shared/PLAN.md (acknowledge, stored NC rows, channels and parameters, echo of key bytes),
// so that the driver's code can be run.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;

namespace Elstep4Device
{
    public class DeviceStandIn
    {
        private const byte CR = 0x0D;
        private const byte ESC = 0x1B;

        private readonly Dictionary<int, string> pRows = new Dictionary<int, string>();
        private readonly Dictionary<int, string> pChannels = new Dictionary<int, string>();
        private readonly Dictionary<string, string> pParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private StringBuilder pFrame = null;

        /// <summary>
        /// Takes the bytes that came in and gives back the bytes to send.
        /// </summary>
        public byte[] Receive(byte[] data, int count)
        {
            List<byte> answer = new List<byte>();
            for (int i = 0; i < count; i++)
            {
                byte b = data[i];
                if (this.pFrame != null)
                {
                    if (b == CR)
                    {
                        answer.AddRange(this.Answer(this.pFrame.ToString()));
                        this.pFrame = null;
                    }
                    else
                    {
                        this.pFrame.Append((char)b);
                    }
                }
                else if (b == (byte)'#')
                {
                    this.pFrame = new StringBuilder();
                }
                else if ((b >= 0x20 && b < 0x7F) || b == CR)
                {
                    // keys outside a frame are echoed for the display
                    answer.Add(b);
                }
            }
            return answer.ToArray();
        }

        /// <summary>
        /// Answers one frame "axis:text".
        /// </summary>
        private byte[] Answer(string frame)
        {
            int colon = frame.IndexOf(':');
            string address = colon < 0 ? string.Empty : frame.Substring(0, colon);
            string text = colon < 0 ? frame.Trim() : frame.Substring(colon + 1).Trim();
            int axis;
            if (!int.TryParse(address, out axis)) axis = 1;

            if (text == "V")
            {
                return Encoding.ASCII.GetBytes("\x1b" + "EAchse " + axis + " bereit\r");
            }
            return Encoding.ASCII.GetBytes(string.Format("A{0}:{1}\r", axis, this.Reply(text)));
        }

        private string Reply(string text)
        {
            Match m;
            if (text == "S") return "S";
            if (text == "E") return string.Empty;

            if ((m = Regex.Match(text, @"^N(\d+)\s*\?$")).Success)
            {
                string row;
                return this.pRows.TryGetValue(int.Parse(m.Groups[1].Value), out row) ? row : "G99";
            }
            if ((m = Regex.Match(text, @"^N(\d+)\s+(\d+)(.*)$")).Success)
            {
                this.pRows[int.Parse(m.Groups[1].Value)] = Join(string.Format("G{0:00}", int.Parse(m.Groups[2].Value)), m.Groups[3].Value);
                return string.Empty;
            }
            if ((m = Regex.Match(text, @"^K(\d+)\s*\?$")).Success)
            {
                string channel;
                int number = int.Parse(m.Groups[1].Value);
                return this.pChannels.TryGetValue(number, out channel) ? channel : "K" + number;
            }
            if ((m = Regex.Match(text, @"^K(\d+)(.*)$")).Success)
            {
                this.pChannels[int.Parse(m.Groups[1].Value)] = Join("K" + m.Groups[1].Value, m.Groups[2].Value);
                return string.Empty;
            }
            if ((m = Regex.Match(text, @"^(\S+)\s*\?$")).Success)
            {
                string value;
                return this.pParameters.TryGetValue(m.Groups[1].Value, out value) ? m.Groups[1].Value + " " + value : m.Groups[1].Value;
            }
            if ((m = Regex.Match(text, @"^(\S+)\s+(\S+)$")).Success)
            {
                this.pParameters[m.Groups[1].Value] = m.Groups[2].Value;
                return string.Empty;
            }
            return "?";
        }

        private static string Join(string head, string values)
        {
            string rest = Regex.Replace(values.Trim(), @"\s+", " ");
            return rest.Length == 0 ? head : head + " " + rest;
        }

        /// <summary>
        /// Answers on the open port until it is closed.
        /// </summary>
        public void Run(SerialPort port)
        {
            byte[] buffer = new byte[256];
            try
            {
                while (port.IsOpen)
                {
                    int count = port.Read(buffer, 0, buffer.Length);
                    byte[] answer = this.Receive(buffer, count);
                    if (answer.Length > 0) port.Write(answer, 0, answer.Length);
                }
            }
            catch (Exception)
            {
                // the port was closed
            }
        }
    }
}
