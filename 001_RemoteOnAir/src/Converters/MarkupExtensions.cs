/*
 * Two one-way WPF value converters that are also markup extensions, so XAML can use them inline
 * without declaring a resource. ProvideValue hands back the instance itself. One negates a
 * boolean, and the other cuts a path down to its file name. Neither converts back: ConvertBack
 * returns Binding.DoNothing, which leaves the binding source unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace RemoteOnAir.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return (this);
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a bool target property is accepted; binding to any other target type throws
            // here. The cast below throws if the incoming value is not a bool.
            if (targetType != typeof(bool))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
        #endregion
    }
    /// <summary>
    /// Показывает только имя файла, не имя+путь
    /// </summary>
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    [ValueConversion(typeof(string), typeof(string))]
    public class FileNameShortConverterExtension : MarkupExtension, IValueConverter
    {
        public FileNameShortConverterExtension() { }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value shows as an empty string. Otherwise the path is reduced to its last
            // segment, for example a full path ending in clip.avi becomes clip.avi.
            if(value == null)
                return String.Empty;
            // Path.GetFileName can throw on malformed paths, and any exception it raises is turned
            // into an empty string.
            try
            {
                return Path.GetFileName(value.ToString());
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return (this);
        }
    }
}
