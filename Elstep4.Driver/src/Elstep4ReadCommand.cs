/*
 * Parses one CR-terminated reply from the ELSTEP 4 controller out of the driver's receive buffer
 * and exposes it as an axis number and a data text. Parse skips Offset bytes and drops a single
 * leading CR or LF. It then collects bytes up to the first CR, plus any LF bytes right after it,
 * and reports how many bytes it consumed. AxisNumber and Data both run the same pattern over the
 * command's string form.
 */
using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Elstep4.Driver
{
    /// <summary>
    /// Lese Befehl für das ELSTEP 4 Steuerungsgerät
    /// </summary>
    public class Elstep4ReadCommand
        : ReadDeviceCommand
    {

        /// <summary>
        /// Passes everything to ReadDeviceCommand; the driver creates it with offset 0 and the full
        /// length of the buffered data.
        /// </summary>
        public Elstep4ReadCommand(IEnumerable<byte> RecevedData, int Offset, int MaxCount, out int UsedCount)
            : base(RecevedData, Offset, MaxCount, out UsedCount)
        {
            ;
        }

        /// <summary>
        /// Nummer und Antwort extrahieren
        /// </summary>
        /// <param name="RecevedData"></param>
        /// <param name="Offset"></param>
        /// <param name="MaxCount"></param>
        /// <param name="UsedCount"></param>
        /// <returns></returns>
        protected override byte[] Parse(IEnumerable<byte> RecevedData, int Offset, int MaxCount, out int UsedCount)
        {
            // Example: the buffer "\n3:OK\r\n#" gives data "3:OK\r\n" and UsedCount 7, because the
            // skipped leading LF still counts as used and the "#" stops the loop. MaxCount only
            // sizes the list here.
            List<byte> data = new List<byte>(MaxCount);
            bool ETXFound = false;
            UsedCount = 0;
            foreach (byte b in RecevedData)
            {
                // After the CR, LF bytes are still taken into the reply; the first other byte ends
                // the loop without being counted.
                if (ETXFound && b != 0x0A) break;
                if (Offset > 0)
                {
                    Offset--;
                }
                else
                {
                    // Only the very first byte can be dropped this way. A second leading CR or LF
                    // is kept, so "\r\r" yields the data "\r" and ends there.
                    if (UsedCount == 0 && (b == 0x0A || b == 0x0D)) 
                    {
                        UsedCount++;
                    }
                    else
                    {
                        data.Add(b);
                        UsedCount++;
                        // Only a CR of this reply ends it, not one before the offset or a
                        // leftover leading one.
                        if (b == ElstepDriver.Command_ETX) ETXFound = true;
                    }
                }
            }

            // With no CR the parse reports zero bytes used, even though data may hold bytes.
            if (!ETXFound) UsedCount = 0;
            return data.ToArray();
        }

        #region Daten

        /// <summary>
        /// Nummer der Achse
        /// </summary>
        public Nullable<int> AxisNumber
        {
            get 
            {
                string look_for = this.ToString();
                // Finds one or two digits followed by a colon anywhere in the text; for "3:OK\r\n"
                // the axis is 3. Text without such a pair gives null.
                Match match = Regex.Match(look_for, @"([0-9]{1,2})\:(.*)", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return Convert.ToInt32(match.Groups[1].Value);
                }
                else return null; 
            }
        }

        /// <summary>
        /// Daten, die zurückgegeben wurden
        /// </summary>
        public string Data
        {
            get 
            {
                string look_for = this.ToString();
                // Everything after the colon up to the first LF; "." in .NET also matches CR, so
                // "3:OK\r\n" gives "OK\r". Text without a match gives an empty string.
                Match match = Regex.Match(look_for, @"([0-9]{1,2})\:(.*)", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return match.Groups[2].Value;
                }
                else return string.Empty;
            }
        }

        #endregion
    }
}
