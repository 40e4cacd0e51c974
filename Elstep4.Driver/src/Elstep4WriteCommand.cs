/*
 * Builds ASCII commands for the controller: either a "#axis:data" line closed by CR, or a
 * caller-supplied string sent unchanged.
 */
using PELBEZA.ProgramFrame.DN2.DeviceDriver;
using System;
using System.Text;

namespace Elstep4.Driver
{
    /// <summary>
    /// Schreibe Befehl für den Elstep4-Driver
    /// </summary>
    public class Elstep4WriteCommand
        : WriteDiviceCommand
    {
        #region Konstruktoren

        public Elstep4WriteCommand(int Axis, string Data)
            : base(Parse(Axis, Data), Encoding.ASCII)
        {
            ;
        }

        /// <summary>
        /// Sends cmd as given; no axis prefix or CR is added.
        /// </summary>
        public Elstep4WriteCommand(string cmd)
            : base(cmd, Encoding.ASCII)
        {
            ;
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Wandele in den korrekten Schreibbefehl um
        /// </summary>
        /// <returns></returns>
        public static string Parse(int Axis, string Data)
        {
            // Axes 1 to 16 are written as the number, anything else as "*": Parse(3, "S") gives
            // "#3:S\r", Parse(0, "S") gives "#*:S\r".
            if (Axis >= 1 && Axis <= 16)
            {
                return String.Format("#{0}:{1}\x0D", Axis, Data);
            }
            else
            {
                return String.Format("#*:{0}\x0D", Data);
            }
        }

        #endregion

        #region private Felder

        #endregion
    }
}
