/*
 * Bridges a plain Boolean and a nullable Boolean for WPF bindings: Convert wraps a bool and turns
 * anything else into null, and ConvertBack turns the nullable back into a plain bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Elstep_4_Editor.Converter
{
    [ValueConversion(typeof(Boolean), typeof(Nullable<Boolean>))]
    public class BoolToNullableConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Boolean)
                return new Nullable<Boolean>((Boolean)value);
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Nullable<Boolean>)
            {
                Nullable<Boolean> nullable = (Nullable<Boolean>)value;
                // Only a boxed true gives true; null, false or a value of another type all map to
                // false, so an undetermined state reads as false.
                if (nullable.HasValue && nullable.Value)
                    return true;
            }
            return false;
        }

        #endregion
    }
}
