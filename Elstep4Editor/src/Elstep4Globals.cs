using System;
using Elstep4.Driver;

namespace Elstep_4_Editor
{
    /// <summary>
    /// Klasse, die alle globalen Variablen und Konstanten definiert.
    /// </summary>
    public static class Elstep4Globals
    {
        /// <summary>
        /// Gets the device.
        /// </summary>
        public static readonly ElstepDriver Device = new ElstepDriver();

        /// <summary>
        /// Valid axis numbers run from 1 to 16 inclusive. The single shared Device instance is
        /// created when this class is first used.
        /// </summary>
        public class Constants
        { 
            public const Int32 AxisNumber_Minimum = 1;
            public const Int32 AxisNumber_Maximum = 16;
        }
    }
}
