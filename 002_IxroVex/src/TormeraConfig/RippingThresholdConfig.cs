/*
 * Registers six integer thresholds for the bandwidth check while ripping under one key prefix.
 * Each is exposed as a read-only property that reads the store on every access, so a changed
 * setting takes effect on the next read.
 */
using BelsaTra.BaseServicesNet;
using ManagedInterfaces;

namespace TormeraConfig
{
	/// <summary>
	/// Thresholds of the bandwidth check while ripping (percentages; UnitTime in ms, UnitTimeRel in
	/// seconds shared by the running servers).
	/// </summary>
	public class RippingThresholdConfig : IRippingThresholdConfig
	{
		/// <summary>
		/// Each key is this prefix plus the property's name, for example
		/// MACHINE.AutoRip.Threshold.UnitTime. Registration and getter must use the same suffix to
		/// reach the same entry.
		/// </summary>
		private const string prefix = "MACHINE.AutoRip.Threshold.";

		public RippingThresholdConfig()
		{
			Config.Instance.Register(prefix + "BadLimit", 50);
			Config.Instance.Register(prefix + "BadLimitThresholdRel", 90);
			Config.Instance.Register(prefix + "GoodLimit", 20);
			Config.Instance.Register(prefix + "GoodLimitThresholdRel", 100);
			Config.Instance.Register(prefix + "UnitTime", 5000);
			Config.Instance.Register(prefix + "UnitTimeRel", 30);
		}

		public int BadLimit { get { return Config.Instance.GetInt(prefix + "BadLimit"); } }

		public int BadLimitThresholdRel { get { return Config.Instance.GetInt(prefix + "BadLimitThresholdRel"); } }

		public int GoodLimit { get { return Config.Instance.GetInt(prefix + "GoodLimit"); } }

		public int GoodLimitThresholdRel { get { return Config.Instance.GetInt(prefix + "GoodLimitThresholdRel"); } }

		public int UnitTime { get { return Config.Instance.GetInt(prefix + "UnitTime"); } }

		public int UnitTimeRel { get { return Config.Instance.GetInt(prefix + "UnitTimeRel"); } }
	}
}
