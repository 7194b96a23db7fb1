namespace ManagedConfig
{
	/// <summary>
	/// Settings of the music television tab. The tab reads no setting of its own yet, so the section registers none.
	/// </summary>
	public class MusicTelevisionConfig
	{
		public static MusicTelevisionConfig Instance { get; private set; }

		static MusicTelevisionConfig()
		{
			MusicTelevisionConfig.Instance = new MusicTelevisionConfig();
		}

		public void RegisterConfigValues()
		{
		}
	}
}
