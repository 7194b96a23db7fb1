using System;
using System.Globalization;
using System.Net;
using BelsaTra.BaseServicesNet;
using BelsaTra.Utils;
using Newtonsoft.Json.Linq;

namespace IxroVex.Utils
{
	/// <summary>
	/// Asks the geo-location server (config key MACHINE.Servers.GeoLocation) where this computer is.
	/// When it cannot tell, the country stays empty and the coordinates NaN, so the stored location is kept.
	/// </summary>
	public class GeoLocation
	{
		public string CountryCode { get; private set; }

		public string CountryName { get; private set; }

		public double Latitude { get; private set; } = double.NaN;

		public double Longitude { get; private set; } = double.NaN;

		/// <summary>
		/// GET http://&lt;server&gt;/geolocation?lang=&lt;language&gt; answers
		/// {"country_code", "country_name" (in that language), "latitude", "longitude"}.
		/// </summary>
		public void Initialize(string language)
		{
			try
			{
				string server = Config.Instance.GetString(TormeraConfig.CommonConfig.key_GeoLocationServer);
				using (WebClient client = new WebClient())
				{
					client.Encoding = System.Text.Encoding.UTF8;
					JObject answer = JObject.Parse(client.DownloadString("http://" + server + "/geolocation?lang=" + Uri.EscapeDataString(language ?? "")));
					CountryCode = (string)answer["country_code"];
					CountryName = (string)answer["country_name"];
					Latitude = ToDouble(answer["latitude"]);
					Longitude = ToDouble(answer["longitude"]);
				}
			}
			catch (Exception ex)
			{
				Logger.Instance().WriteLog(LogLevels.ERROR, "GeoLocation: no location from the server: " + ex.Message);
			}
		}

		private static double ToDouble(JToken value)
		{
			double result;
			return value != null && double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : double.NaN;
		}
	}
}
