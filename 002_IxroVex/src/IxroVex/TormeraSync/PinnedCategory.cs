/*
 * Syncs pinned categories for podcasts and radio, each a path of breadcrumb items. Both
 * collections use PinnedCategoryMetadata, which names a record by an MD5 hash of the last
 * breadcrumb's context, so pinning the same target twice maps to the same record. Categories are
 * never marked deleted, and every item is treated as modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using ManagedInterfaces;
using BelsaTra.Utils;

namespace IxroVex.TormeraSync
{
	/// PinnedCategory Metadata und Collection
	public class PinnedCategory : IEquatable<PinnedCategory>
	{
		public PinnedCategory()
		{
			content = new List<BreadcrumbItem>();
		}

		/// <summary>
		/// Starts as an empty list, filled with the breadcrumb path.
		/// </summary>
		public List<BreadcrumbItem> content { get; set; }

		public bool Equals(PinnedCategory obj)
		{
			// Order matters: the same breadcrumbs in another order are not equal.
			return obj != null && content.SequenceEqual(obj.content);
		}

		public override bool Equals(Object obj)
		{
			return (obj is PinnedCategory ? Equals(obj as PinnedCategory) : false);
		}

		public override int GetHashCode()
		{
			// Folds item hashes as hash * 397 ^ item; for item hashes 1 and 2 it gives 0 * 397 ^ 1
			// = 1, then 1 * 397 ^ 2 = 399.
			return content.Aggregate(0, (hashCode, item) => hashCode * 397 ^ item.GetHashCode());
		}
	}

	internal class PinnedCategoryMetadata: PayloadMetadata<PinnedCategory>
	{
		protected override string _GenerateId(PinnedCategory pinnedCategory)
		{
			// content must hold at least one item, since Last throws on an empty list; only the
			// final breadcrumb decides the id.
			return GenUtils.CalculateMD5Hash(pinnedCategory.content.Last().context);
		}

		protected override bool _IsDeleted(PinnedCategory pinnedCategory)
		{
			// Categories are never reported as deleted, so _SetDeleted has nothing to do.
			return false;
		}

		protected override void _SetDeleted(PinnedCategory pinnedCategory)
		{
		}

		protected override string _GroupByProperty(PinnedCategory pinnedCategory)
		{
			return String.Empty;
		}

		protected override PropertyInfo _GroupByPropertyInfo(PinnedCategory pinnedCategory)
		{
			return null;
		}

		/// <summary>
		/// Does nothing because the id is always recomputed from the content.
		/// </summary>
		protected override void _SetSyncId(PinnedCategory pinnedCategory, string id)
		{
		}
	}

	internal class PinnedPodcastCategoryCollection : SyncCollection<PinnedCategory>
	{
		/// <summary>
		/// Same payload and metadata as the radio collection; only the server collection differs.
		/// </summary>
		public PinnedPodcastCategoryCollection(ITormeraLogin tormeraLogin, string path, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback):
			base(eCollection.pinnedpodcasts, new PinnedCategoryMetadata(), tormeraLogin, path, uuid, authenticationFailedCallback, certificationFailedCallback, /*comparePayloads*/ null)
		{
		}
		
		protected override bool IsModified(WboSyncItem<PinnedCategory> item)
		{
			// Always true, so every pinned category is uploaded again on each write.
			return true;
		}
	}

	internal class PinnedRadioCategoryCollection : SyncCollection<PinnedCategory>
	{
		public PinnedRadioCategoryCollection(ITormeraLogin tormeraLogin, string path, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback) :
			base(eCollection.pinnedradio, new PinnedCategoryMetadata(), tormeraLogin, path, uuid, authenticationFailedCallback, certificationFailedCallback, /*comparePayloads*/ null)
		{
		}

		protected override bool IsModified(WboSyncItem<PinnedCategory> item)
		{
			return true;
		}
	}
}
