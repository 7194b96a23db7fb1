using System;
using System.Linq;
using fastJSON;

namespace IxroVex.TormeraSync
{
	/// <summary>
	/// Generic class representing the abstract model of an Weave/Sync object.<br />
	/// <b>WBO</b> aka <b>Weave/Firefox-Sync object</b> is the term where alot of snippets of programm code came from.
	/// </summary>
	/// <typeparam name="TPayload">Represents the type of the object that should be converted into a WBO structure/model.</typeparam>
	public class WboSyncItem<TPayload>
	{
		/// <summary>
		/// Instance of <i>SyncInfo</i> which provides additional structure specific informations about the encapsulated payload object.
		/// </summary>
		public SyncInfo SyncInfo { get; set; }

		/// <summary>
		/// Instance of given TPayload object.
		/// </summary>
		public TPayload Payload { get; set; }
	}

	/// <summary>
	/// Internal class for conversions between Tormera WBO from Cloud/Download and our structure of TPayload WboSyncItems.<br />
	/// Uses FastJSON library due to performance advantages.
	/// </summary>
	/// <typeparam name="T">Payload type to be converted into WBO-structure or back from WBO to the given type.</typeparam>
	internal class WboSyncItemConverter<T>
	{
		/// <summary>
		/// SyncInfos contains id, modified and sortindex from wbo.
		/// Payload is converted to T by using fastJson
		/// </summary>
		public static WboSyncItem<T> Convert(Engine.WeaveBasicObject wbo)
		{
			// Builds a fresh wrapper each call; the wbo itself is not kept.
			WboSyncItem<T> syncItem = new WboSyncItem<T>();
			// Id, modified and sortindex are copied straight from the wire object, with no
			// validation of empty or missing ids.
			syncItem.SyncInfo = new SyncInfo(wbo.id, wbo.modified, wbo.sortindex);
			// The payload is a JSON string that fastJSON turns into T; a payload that does not
			// match T throws here rather than yielding a partial item.
			syncItem.Payload = (T)fastJSON.JSON.Instance.ToObject<T>(wbo.payload);
			return syncItem;
		}

		/// <summary>
		/// Converts a WBO object back.
		/// </summary>
		/// <param name="syncItem">WBO as SyncItem.</param>
		/// <param name="serializeNullValues">Tell the parser to include null attributes as null in the output. Otherwise they are excluded. (Only!).</param>
		/// <returns>WBO object.</returns>
		public static Engine.WeaveBasicObject ConvertBack(WboSyncItem<T> syncItem, bool serializeNullValues)
		{
			Engine.WeaveBasicObject wbo = new Engine.WeaveBasicObject();
			// SyncInfo must be set before converting back, otherwise this line throws on a null
			// reference.
			wbo.id = syncItem.SyncInfo.Id;
			wbo.modified = syncItem.SyncInfo.Modified;
			wbo.sortindex = syncItem.SyncInfo.SortIndex;
			// Only the null-value flag comes from the caller; the other serializer settings are
			// read from the shared fastJSON instance, so changing them globally changes every
			// payload sent.
			wbo.payload = fastJSON.JSON.Instance.ToJSON((object)syncItem.Payload, false, fastJSON.JSON.Instance.UseFastGuid, fastJSON.JSON.Instance.UseOptimizedDatasetSchema, serializeNullValues);
			return wbo;
		}
	}
}
