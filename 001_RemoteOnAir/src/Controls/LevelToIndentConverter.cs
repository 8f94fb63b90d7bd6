/*
 * Turns an integer nesting level into a left margin for WPF bindings, 19 units per level, so level
 * 2 gives Thickness(38,0,0,0). Non-integer input leaves the target unchanged, and converting back
 * is refused.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RemoteOnAir.Controls
{
    public class LevelToIndentConverter : IValueConverter
    {
        private const double c_IndentSize = 19.0;
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            if (!(o is int)) return Binding.DoNothing;

            return new Thickness((int)o * c_IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
