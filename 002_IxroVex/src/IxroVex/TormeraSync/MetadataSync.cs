/*
 * Syncs naming rules, each holding its rule as an Xml string and identified only by a sync id it
 * carries itself. NamingRuleMetadata reads and writes that id and never treats a rule as deleted,
 * so NamingRulesCollection stores one record per id.
 */
using System;
using System.Reflection;

using ManagedInterfaces;

namespace IxroVex.TormeraSync
{
	/// NamingRule Metadata und Collection
	public class NamingRule
	{
		public void setSyncID(string syncID)
		{
			this.syncID = syncID;
		}

		public string getSyncID()
		{
			return this.syncID;
		}

		/// <summary>
		/// Starts empty, so two rules without an id compare equal and share a hash.
		/// </summary>
		private string syncID = string.Empty;

		public string Xml { get; set; }

		/// <summary>
		/// Both NamingRules Ids are the same, they are equal.
		/// </summary>
		public override bool Equals(Object obj)
		{
			NamingRule other = obj as NamingRule;
			// Equality depends only on syncID; two rules with different Xml but the same id are
			// equal.
			return other != null ? syncID.Equals(other.syncID) : false;
		}

		public override int GetHashCode()
		{
			return syncID.GetHashCode();
		}
	}

	internal class NamingRuleMetadata: PayloadMetadata<NamingRule>
	{
		protected override string _GenerateId(NamingRule rule)
		{
			// Returns the stored id instead of creating one, so a rule that has none yet yields an
			// empty string.
			return rule.getSyncID();
		}

		protected override bool _IsDeleted(NamingRule rule)
		{
			// Rules are never reported as deleted.
			return false;
		}

		protected override void _SetDeleted(NamingRule rule)
		{
			// Inkludieren wir nicht signed ins JSON, damit auch vorhandene Alt-NamingRules richtig zwischen neue NamingRule mergen können.
		}

		protected override string _GroupByProperty(NamingRule rule)
		{
			return String.Empty;
		}

		protected override PropertyInfo _GroupByPropertyInfo(NamingRule rule)
		{
			return null;
		}

		protected override void _SetSyncId(NamingRule rule, string id)
		{
			// Writes the id the collection assigns back into the rule.
			rule.setSyncID(id);
		}
	}

	internal class NamingRulesCollection : SyncCollection<NamingRule>
	{
		public NamingRulesCollection(ITormeraLogin tormeraLogin, string storagePath, string uuid, TormeraSync.AuthenticationFailedDelegate authenticationFailedCallback, CertificationValidationFailedDelegate certificationFailedCallback)
			: 
			base(eCollection.namingrules, new NamingRuleMetadata(), tormeraLogin, storagePath, uuid, authenticationFailedCallback, certificationFailedCallback, /*comparePayloads*/ null)
		{
		}
	}
}
