using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace CytaRo.Converters
{
	/// <summary>
	/// Turns a two-letter country code into the country's name; the kernel fills the table at start.
	/// An unknown code is shown as it is.
	/// </summary>
	public class CountryToNameConverter : IValueConverter
	{
		public static Dictionary<string, string> countryNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string code = value as string;
			string result;
			if (code != null && countryNames.TryGetValue(code, out result))
				return result;
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
