using System.Collections.Generic;
using fastJSON;

namespace IxroVex.TormeraSync.Engine
{
	/// <summary>
	/// Writes WBOs as the JSON the storage server takes and reads its JSON arrays of WBOs back.
	/// </summary>
	public class WBOToJSONConverter
	{
		private readonly bool serializeNullValues;

		public WBOToJSONConverter(bool serializeNullValues)
		{
			this.serializeNullValues = serializeNullValues;
		}

		public string Convert(WeaveBasicObject wbo)
		{
			return JSON.Instance.ToJSON(wbo, false, JSON.Instance.UseFastGuid, JSON.Instance.UseOptimizedDatasetSchema, serializeNullValues);
		}

		public string Convert(List<WeaveBasicObject> wboList)
		{
			return JSON.Instance.ToJSON(wboList, false, JSON.Instance.UseFastGuid, JSON.Instance.UseOptimizedDatasetSchema, serializeNullValues);
		}

		/// <summary>
		/// An empty text (a failed request) gives an empty list.
		/// </summary>
		public List<WeaveBasicObject> ConvertBack(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return new List<WeaveBasicObject>();
			}
			return JSON.Instance.ToObject<List<WeaveBasicObject>>(json) ?? new List<WeaveBasicObject>();
		}
	}
}
