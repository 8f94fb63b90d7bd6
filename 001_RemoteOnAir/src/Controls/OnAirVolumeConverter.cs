using System;
using System.Windows.Data;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Handles audio volume values.
    /// 
    /// It is a converter for displaying a volume value.
    /// </summary>
    [ValueConversion(typeof(object[]), typeof(string))]
    public class OnAirVolumeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects the dB value first and an optional minimum second; with fewer than two values,
        /// or a first value that is not yet a number, it shows "0" instead of reading them.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2 || !(values[0] is double))
                return "0";

            // get volume in dB
            double dbValue = (double) values[0];

            // A missing or non-double minimum falls back to -48, so anything at or below it reads
            // as "-inf" (e.g. -48.0 or -60.5 gives "-inf").
            double fMinimum = values[1] as double? ?? -48;
            if (dbValue <= fMinimum)
                return "-inf";

            // The cast truncates toward zero, so -12.7 shows as "-12dB".
            return $"{(int)dbValue}dB";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way display converter; a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }
}
