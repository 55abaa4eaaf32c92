/*
 * Converts a WPF Color into a single packed ARGB int for bindings, and hands values back unchanged
 * on the way back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ePen.Convertors
{
    public class ColorToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a Color, null included, yields a bool false rather than an
            // int.
            if (!(value is Color))
                return false;
            Color color = (Color)value;
            // Alpha takes the top byte, then red, green and blue; A=255, R=0, G=128, B=255 gives
            // bits 0xFF0080FF, which is a negative int.
            return (int)((color.A << 24 | color.R << 16 | color.G << 8 | color.B) & 0xffffffffL);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
