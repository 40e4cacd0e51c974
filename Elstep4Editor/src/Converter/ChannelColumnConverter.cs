/*
 * One-way WPF value converter that renders a channel number as a column label.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Elstep_4_Editor;

namespace Elstep_4_Editor.Converter
{
    /// <summary>
    /// 
    /// </summary>
    [ValueConversion(typeof(int), typeof(string))]
    public class ChannelColumnConverter : IValueConverter
    {
        /// <summary>
        /// 将数字转为字符串
        /// </summary>
        /// <param name="value">数字</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value is formatted as it is, so 5 gives "K5:" and null gives "K:". ConvertBack
            // throws, so a binding that uses this converter cannot write back.
            return string.Format("K{0}:", value);
        }

        /// <summary>
        /// 不支持反向转换
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
