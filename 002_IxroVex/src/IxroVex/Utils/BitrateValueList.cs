using System.Collections.Generic;

namespace IxroVex.Utils
{
	/// <summary>
	/// The minimum stream bitrates (kbit/s) offered by the station filters; 0 accepts every stream.
	/// </summary>
	public static class BitrateValueList
	{
		public static List<int> getBitrateList()
		{
			return new List<int> { 0, 32, 48, 64, 96, 128, 160, 192, 256, 320 };
		}
	}
}
