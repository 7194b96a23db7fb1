using System;
using System.Collections.Generic;

namespace CytaRo.Converters
{
	/// <summary>
	/// Turns a two-letter country code into the flag (two regional-indicator letters, shown as the flag by the font).
	/// </summary>
	public class CountryToFlagConverter : CountryCodeConverter
	{
		public static Dictionary<string, string> countryFlags = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		protected override Dictionary<string, string> Table { get { return countryFlags; } }
	}
}
