/*
 * Binding converter that turns a numeric source into a boolean, true only when the value is
 * strictly greater than Cutoff. For example, with Cutoff 100, the value 100 gives false and 100.5
 * gives true.
 */
#pragma warning disable 1591

namespace Dialog_API
{
    using System;
    using System.Text;
    using System.Windows.Data;

    /// <summary>
    /// Converter to compare (greather) if value is more than cutoff
    /// </summary>
    class CutoffConverter : IValueConverter
    {
        public double Cutoff
        {
            get;
            set;
        }

        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast needs a boxed double, so a null, int or string source throws
            // instead of converting.
            return (double)value > this.Cutoff;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }

}
