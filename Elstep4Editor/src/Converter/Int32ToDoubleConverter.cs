using System;
using System.Windows.Data;
using System.Globalization;

namespace Elstep_4_Editor.Converter
{
  //implements IValueConverter interface
  [ValueConversion(typeof(int), typeof(double))]
  public class Int32ToDoubleConverter : IValueConverter
  {
    // This method is called from the binding engine, whenever
    // it passes the value of the source (in this case the slider)
    // to the target (any property you bind to the slider).
    // Since the source type is integer and the target type is double, we
    // must convert the integer to a double.
    // This method is also used, when the binding update occurs
    // after changing the value in the target property
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Non-int input, including null, maps to 0.0 instead of failing the binding.
      if (value is int)
      {
        return System.Convert.ToDouble((int)value);
      }
      else
      {
        return 0.0;
      }
    }

    // This method is only called, if you use TwoWay or OneWayToSource as binding model.
    // It is called from the binding engine, whenever it passes the value of
    // the target  property (in this case the ComboBox) to the source (the bound
    // property of the slider).

    // Since the target type is double and the source type is integer, we
    //  must convert the double to an integer.
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is double)
      {
        // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4; values outside
        // the int range throw OverflowException.
        return System.Convert.ToInt32((double)value);
      }
      else
      {
        return 0;
      }
    }
  }
}
