using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using System.Collections.Generic;
using System.Linq;

namespace Elstep4.Driver
{
    /// <summary>
    /// Lese Befehl für das ELSTEP 4 Steuerungsgerät
    /// </summary>
    public class ReadEmulator24DataCommand
        : ReadDeviceCommand
    {

        public ReadEmulator24DataCommand(IEnumerable<byte> RecevedData, int Offset, int MaxCount, out int UsedCount)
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
            // Takes the bytes after the offset with no framing, at most MaxCount of them.
            List<byte> data = new List<byte>(MaxCount);
            UsedCount = 0;
            foreach (byte b in RecevedData)
            {
                if (Offset > 0)
                {
                    Offset--;
                    continue;
                }
                if (UsedCount >= MaxCount) break;
                data.Add(b);
                UsedCount++;
            }

            return data.ToArray();
        }
    }
}
