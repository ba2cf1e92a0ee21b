/*
 * WPF binding converter that shows a bool as "YES" or "No" and null as "unknown"; ConvertBack
 * returns those same strings, not a bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace OffLineStation.Converter
{
    public class BoolConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "unknown";
            // A non-null value that is not a bool throws InvalidCastException at the unbox.
            return (bool) value ? "YES" : "No";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "unknown";
            return (bool) value ? "YES" : "No";
        }
    }
}
