/*
 * Builds header text for a GFunctionTemplateItem. A converter parameter of "G", matched ignoring
 * case, shows the item's G-function number padded to two digits, so 3 becomes "03". Any other or
 * missing parameter shows its description. Values that are not template items show as empty text.
 */
using System;
using System.Windows.Data;

namespace Elstep_4_Editor.Converter
{
  [ValueConversion(typeof(Elstep_4_Editor.DataSources.GFunctionTemplateItem), typeof(System.String))]
  public class GFunctionFormatItemHeaderConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is Elstep_4_Editor.DataSources.GFunctionTemplateItem)
      {

        Elstep_4_Editor.DataSources.GFunctionTemplateItem gExp = (Elstep_4_Editor.DataSources.GFunctionTemplateItem)value;
        string rType = String.Empty;

        if (parameter is string)
          rType = (string)parameter;

        if (String.Compare(rType, "G", true) == 0)
        {
          return String.Format("{0:D2}", gExp.GFunction);
        }
        else
        {
          return gExp.Description;
        }
      }

      return String.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // One-way converter: any attempt to write a header back throws NotSupportedException.
      throw new NotSupportedException();
    }

    #endregion
  }
}
