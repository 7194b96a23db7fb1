/*
 * Turns a bound string into a Visibility, visible when non-empty and collapsed otherwise, for
 * one-way bindings only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dialog_API
{
    /// <summary>
    /// Shows an element only if the bound string has content
    /// </summary>
    public class ContentToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values become null through the as cast and so count as empty.
            if (!string.IsNullOrEmpty(value as string))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ConvertBack not supported!");
        }
    }
}
