/*
 * Converts a G-function number to a two-digit display string and parses an integer back out of
 * edited text.
 */
using System;
using System.Windows.Data;

using System.Text.RegularExpressions;

namespace Elstep_4_Editor.Converter
{
  [ValueConversion(typeof(int), typeof(String))]
  public class GFunctionColumnConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return String.Format("{0:D2}", value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      int nextGFunction = 0;

      if (value is String)
      {
        // The first run of digits counts, so "G05a" gives 5; text without digits, or a value that
        // is not a string, gives 0.
        Match m = Regex.Match((String)value, @"([0-9]+)", RegexOptions.IgnoreCase);
        if (m.Success)
          nextGFunction = System.Convert.ToInt32(m.Groups[1].Value);
      }

      return nextGFunction;
    }
    #endregion
  }
}
