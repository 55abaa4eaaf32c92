/*
 * Turns an int count into a bool for bindings, true for any nonzero value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ePen.Convertors
{
    public class CountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not an int, null included, yields false.
            if (!(value is int))
                return false;
            return (int)value != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
