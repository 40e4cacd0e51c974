/*
 * A one-way WPF converter that shows the text before the first colon of a string.
 */
using System;
using System.Windows.Data;

namespace Elstep_4_Editor.Converter
{
    [ValueConversion(typeof(string), typeof(string))]
    public class ParameterCaptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and non-string values become an empty caption instead of throwing.
            if (value is string == false)
                return string.Empty;

            string input = (string)value;
            string[] result = input.Split(':');

            // For example, "P3:Speed" gives "P3", and a string with no colon comes back whole.
            return result.Length < 1 ? input : result[0];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
