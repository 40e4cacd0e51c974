/*
 * Converts doubles to display text for WPF bindings and text back to doubles; other inputs give an
 * empty string or NaN.
 */
using System;
using Elstep_4_Editor.DocumentContent;
using System.Windows.Data;

namespace Elstep_4_Editor.Converter
{
    [ValueConversion(typeof(Elstep_4_Editor.DocumentContent.ParameterEditorItem), typeof(String))]
    public class ParameterValueConverter :IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                // Uses the current thread culture, not the culture argument.
                return string.Format("{0}",value);
            }
            return String.Empty;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                // Parses with the current culture and throws on non-numeric text.
                return double.Parse((string)value);
            }
            return double.NaN;
        }

        #endregion
    }
}
