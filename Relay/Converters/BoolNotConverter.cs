/*
 * Negates a bool for one-way bindings only, because ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Relay.Converters
{
    /// <summary>
    /// This converts a bool to its opposite value.
    /// Useful for binding IsEnabled to an "IsBusy" flag, or other backwards states.
    /// </summary>
    public class BoolNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Target type and parameter are ignored. Unboxing throws when the value is null or not
            // a bool.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
