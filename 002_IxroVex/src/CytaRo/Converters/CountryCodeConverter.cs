using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace CytaRo.Converters
{
	/// <summary>
	/// Looks a two-letter country code up in a table the kernel fills at start; an unknown code is
	/// shown as it is.
	/// </summary>
	public abstract class CountryCodeConverter : IValueConverter
	{
		protected abstract Dictionary<string, string> Table { get; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string code = value as string;
			string result;
			if (code != null && Table.TryGetValue(code, out result))
				return result;
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
