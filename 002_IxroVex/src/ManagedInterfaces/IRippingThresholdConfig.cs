namespace ManagedInterfaces
{
	/// <summary>
	/// Thresholds of the bandwidth check while ripping.
	/// </summary>
	public interface IRippingThresholdConfig
	{
		int BadLimit { get; }

		int BadLimitThresholdRel { get; }

		int GoodLimit { get; }

		int GoodLimitThresholdRel { get; }

		int UnitTime { get; }

		int UnitTimeRel { get; }
	}
}
