namespace ManagedConfig
{
	/// <summary>
	/// Settings of the news tab. The tab reads no setting of its own yet, so the section registers none.
	/// </summary>
	public class NewsTabConfig
	{
		public static NewsTabConfig Instance { get; private set; }

		static NewsTabConfig()
		{
			NewsTabConfig.Instance = new NewsTabConfig();
		}

		public void RegisterConfigValues()
		{
		}
	}
}
