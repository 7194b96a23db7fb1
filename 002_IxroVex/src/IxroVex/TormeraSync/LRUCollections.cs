/*
 * Defines the payloads and sync collections for recently used podcasts and radio stations. Each
 * payload's sync id is computed from its own fields by its metadata class, so the same podcast or
 * station always maps to the same server record and duplicates collapse. Both collections report
 * every item as modified, and a reserved field value marks an item as deleted.
 */
using System;
using System.Reflection;

using ManagedInterfaces;


namespace IxroVex.TormeraSync
{
	/// LRU Podcast und Last Played Metadata
	public class LRUPodcast : IEquatable<LRUPodcast>
	{
		public int podcastId { get; set; }

		public bool Equals(LRUPodcast obj)
		{
			// Two podcasts are equal when their ids match; other fields are ignored.
			return obj != null ? podcastId.Equals(obj.podcastId) : false;
		}

		public override bool Equals(Object obj)
		{
			return (obj is LRUPodcast ? Equals(obj as LRUPodcast) : false);
		}

		public override int GetHashCode()
		{
			// Uses the id itself as hash, consistent with Equals.
			return podcastId;
		}
	}

	/// LRU Podcast und Last Played Collections
	internal class LRUPodcastCollection : SyncCollection<LRUPodcast>
	{
		/// <summary>
		/// Passes null for the payload comparer, so the base class gets no custom equality for
		/// merges.
		/// </summary>
		public LRUPodcastCollection(ITormeraLogin tormeraLogin, string path, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback):
			base(eCollection.lrupodcasts, new LRUPodcastMetadata(), tormeraLogin, path, uuid, authenticationFailedCallback, certificationFailedCallback, /*comparePayloads*/ null)
		{
		}

		/// <summary>
		/// LRUs bzw. LRPs werden nie editiert, deshalb werden hier einfach alle Payloads als geändert betrachtet.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected override bool IsModified(WboSyncItem<LRUPodcast> item)
		{
			// Always true, so every item is treated as changed and uploaded whenever the
			// collection is written.
			return true;
		}
	}

	internal class LRUPodcastMetadata: PayloadMetadata<LRUPodcast>
	{
		protected override string _GenerateId(LRUPodcast lruPodcast)
		{
			// The id is the podcast number as text, e.g. 42 gives "42", which makes the record id
			// stable across devices.
			return lruPodcast.podcastId.ToString();
		}

		protected override bool _IsDeleted(LRUPodcast lruPodcast)
		{
			// An id of 0 is the deleted marker; _SetDeleted does not set it, so deletion must be
			// expressed by the caller putting 0 in the payload.
			return lruPodcast.podcastId == 0;
		}

		protected override void _SetDeleted(LRUPodcast lruPodcast)
		{
		}

		protected override string _GroupByProperty(LRUPodcast lruPodcast)
		{
			return String.Empty;
		}

		protected override PropertyInfo _GroupByPropertyInfo(LRUPodcast lruPodcast)
		{
			return null;
		}

		/// <summary>
		/// Does nothing because the id is always recomputed from podcastId.
		/// </summary>
		protected override void _SetSyncId(LRUPodcast lruPodcast, string id)
		{
		}
	}

	public class LRUStation : IEquatable<LRUStation>
	{

		public int StreamId { get; set; }
		public int StationId { get; set; }

		public bool Equals(LRUStation obj)
		{
			// Equality needs both StreamId and StationId to match.
			return obj != null ? (StreamId.Equals(obj.StreamId) && StationId.Equals(obj.StationId)) : false;
		}

		public override bool Equals(Object obj)
		{
			return (obj is LRUStation ? Equals(obj as LRUStation) : false);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Combines both ids; for StreamId 2 and StationId 5 it gives (2 * 397) ^ 5 = 794 ^
				// 5 = 799, and unchecked lets large ids wrap instead of throwing.
				return (StreamId * 397) ^ (StationId);
			}
		}
	}

	internal class LRUStationCollection : SyncCollection<LRUStation>
	{
		public LRUStationCollection(ITormeraLogin tormeraLogin, string path, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback)
			: 
			base(eCollection.lrustations, new LRUStationMetadata(), tormeraLogin, path, uuid, authenticationFailedCallback, certificationFailedCallback, /*comparePayloads*/ null)
		{
		}

		protected override bool IsModified(WboSyncItem<LRUStation> item)
		{
			return true;
		}
	}

	internal class LRUStationMetadata : PayloadMetadata<LRUStation>
	{
		protected override string _GenerateId(LRUStation lruStation)
		{
			// For StreamId 2 and StationId 5 the record id is "2-5".
			return String.Format("{0}-{1}", lruStation.StreamId, lruStation.StationId);
		}

		protected override bool _IsDeleted(LRUStation lruStation)
		{
			// Only the pair -1, -1 counts as deleted; a single -1 does not.
			return lruStation.StreamId == -1 && lruStation.StationId == -1;
		}

		protected override void _SetDeleted(LRUStation station)
		{
		}

		protected override string _GroupByProperty(LRUStation station)
		{
			return String.Empty;
		}

		protected override PropertyInfo _GroupByPropertyInfo(LRUStation station)
		{
			return null;
		}

		protected override void _SetSyncId(LRUStation station, string id)
		{
		}
	}
}
