/*
 * One-way converter that shows an element only for counts of two or more, because ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Relay.Converters
{
    /// <summary>
    /// This converts a count to Visible when it is at least 2, otherwise Hidden.
    /// </summary>
    public class CountAtLeast2ToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException("CountAtLeast2ToVisibilityConverter can only be used with targetType Visibility");
            }
            // A count of 1 gives Hidden and 2 gives Visible. Hidden, unlike Collapsed, keeps the
            // element's layout space. The value must be a boxed int, so a long or null throws.
            return ((int)value) > 1 ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
