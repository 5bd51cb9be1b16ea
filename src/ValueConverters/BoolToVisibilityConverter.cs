/*
 * Maps a bound value to a Visibility: only a boxed true gives Visible, while false, null or any
 * value that is not a bool gives Collapsed.
 */
namespace Infusion.SyneLin.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows;

    /// <summary>True shows the element, false collapses it.</summary>
    public class BoolToVisibilityConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
