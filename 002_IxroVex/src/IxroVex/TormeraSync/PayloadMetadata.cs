using System.Reflection;

namespace IxroVex.TormeraSync
{
	/// <summary>
	/// What a sync collection needs to know about its payload type: the record id, the deleted mark
	/// and the list an item belongs to.
	/// </summary>
	public abstract class PayloadMetadata<T>
	{
		protected abstract string _GenerateId(T payload);
		protected abstract bool _IsDeleted(T payload);
		protected abstract void _SetDeleted(T payload);
		/// <summary>Name of the list the item belongs to; empty when the collection has one list.</summary>
		protected abstract string _GroupByProperty(T payload);
		/// <summary>The property holding the list name; null when it cannot be set.</summary>
		protected abstract PropertyInfo _GroupByPropertyInfo(T payload);
		protected abstract void _SetSyncId(T payload, string id);

		public string GenerateId(T payload) { return _GenerateId(payload); }
		public bool IsDeleted(T payload) { return _IsDeleted(payload); }
		public void SetDeleted(T payload) { _SetDeleted(payload); }
		public string GroupByProperty(T payload) { return _GroupByProperty(payload) ?? string.Empty; }
		public PropertyInfo GroupByPropertyInfo(T payload) { return _GroupByPropertyInfo(payload); }
		public void SetSyncId(T payload, string id) { _SetSyncId(payload, id); }
	}
}
