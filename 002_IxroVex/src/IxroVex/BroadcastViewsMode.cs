using ManagedInterfaces;

namespace IxroVex
{
	/// <summary>
	/// The view mode of the broadcast lists (radio, podcasts, TV), kept with the common settings.
	/// </summary>
	public class BroadcastViewsMode
	{
		public static BroadcastViewsMode Instance { get; } = new BroadcastViewsMode();

		private ICommonConfig commonConfig;

		public void setConfig(ICommonConfig commonConfig)
		{
			this.commonConfig = commonConfig;
		}
	}
}
