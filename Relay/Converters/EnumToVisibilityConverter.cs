/*
 * Shows an element when a bound value's name equals the binding parameter and collapses it
 * otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Relay.Converters
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException("EnumToVisibilityConverter can only be used with stuff. targetType " + targetType);
            }
            // Names are compared as strings, so LoginTypes.ObsaDexLogin with parameter
            // ObsaDexLogin gives Visible. A null value or parameter throws.
            return (value.ToString() == parameter.ToString()) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Ignores the incoming value and returns the parameter's member. Enum.Parse throws
            // when targetType is not an enum or the name is unknown.
            return Enum.Parse(targetType, parameter.ToString());
        }
    }
}
