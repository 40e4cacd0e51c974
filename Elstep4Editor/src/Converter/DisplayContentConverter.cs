    /*
     * One-way WPF converter that turns emulator screen content into a single multi-line string. A
     * jagged char array becomes one text line per row. An EmulatorDisplay object supplies its
     * DisplayText directly, and any other value, null included, yields an empty string.
     */
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;
    using System.Globalization;

    namespace Elstep_4_Editor.Converter
    {
        [ValueConversion(typeof(char[][]), typeof(string))]
        public class DisplayContentConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
            {
                if (value is char[][])
                {
                    char[][] disp = (char[][])value;
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < disp.Length; i++)
                    {
                        // The separator is added only once text exists, so leading rows with no
                        // characters vanish: {"", "AB", "", "CD"} gives "AB\r\n\r\nCD", keeping
                        // the empty row in the middle.
                        if (sb.Length > 0)
                        {
                            sb.Append("\r\n");
                        }
                        sb.Append(disp[i]);
                    }

                    return sb.ToString();
                }
                else if (value is NotifyProperty.EmulatorDisplay)
                {
                    return ((NotifyProperty.EmulatorDisplay)value).DisplayText;
                }
                return string.Empty;
            }


            public object ConvertBack(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
            {
                // The display is read-only; binding a value back throws.
                throw new System.NotSupportedException();
            }
        }
    }
