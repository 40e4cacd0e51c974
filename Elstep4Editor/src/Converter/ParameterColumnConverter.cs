/*
 * A one-way converter that turns a column value into a label; for example, 3 gives "P3:".
 */
using System;
using System.Windows.Data;

namespace Elstep_4_Editor.Converter
{
    [ValueConversion(typeof(int), typeof(string))]
    public class ParameterColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return String.Format("P{0}:", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only display is supported, so a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }
}
