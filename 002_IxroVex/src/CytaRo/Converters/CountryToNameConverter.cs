using System;
using System.Collections.Generic;

namespace CytaRo.Converters
{
	/// <summary>
	/// Turns a two-letter country code into the country's name.
	/// </summary>
	public class CountryToNameConverter : CountryCodeConverter
	{
		public static Dictionary<string, string> countryNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		protected override Dictionary<string, string> Table { get { return countryNames; } }
	}
}
