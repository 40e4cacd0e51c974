    using System;
    using System.Windows.Data;
    using System.Globalization;

    namespace Elstep_4_Editor.Converter
    {
        /// <summary>
        /// ValueConverter der die Nummer einer NCProgrammzeile in formatierten NC-Code (N1, N2, N3....) umsetzt
        /// </summary>
        [ValueConversion(typeof(int), typeof(string))]
        public class NCProgramRowColumnConverter : IValueConverter
        {
            /// <summary>
            ///  Konvertierung
            /// </summary>
            /// <param name="value">Wert der dargestellt werden soll</param>
            /// <returns>NC-Codeverion der Nummer</returns>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Example: 3 gives "N3:". A null value gives "N:".
                return string.Format("N{0}:", value);
            }

            public object ConvertBack(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
            {
                throw new System.NotSupportedException();
            }
        }
    }
