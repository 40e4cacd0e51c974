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
            // Takes every byte that is present with no framing, so one call consumes the whole
            // buffer.
            List<byte> data = new List<byte>(MaxCount);
            UsedCount = 0;
            // Offset and MaxCount are not applied here; the bytes are copied from the start no
            // matter what.
            foreach (byte b in RecevedData)
            {
                data.Add(b);
                UsedCount++;
            }

            return data.ToArray();
        }
    }
}
