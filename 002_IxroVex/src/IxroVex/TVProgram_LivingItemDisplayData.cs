namespace IxroVex
{
    /// <summary>
    /// A TV programme episode in the item display or the player; it plays from PlayableUrl.
    /// </summary>
    public class TVProgram_LivingItemDisplayData : LivingItemDisplayData
    {
        public TVProgram_LivingItemDisplayData(string episodeBroadcastUID, string originResource, string path, string navigationUrl)
            : base(episodeBroadcastUID, originResource, path, navigationUrl)
        {
            hasVideoContent = true;
        }

        public string PlayableEpisodeUID
        {
            get { return LivingItemBroadcastUID; }
        }

        public string PlayableUrl
        {
            get { return sourceURL; }
            set { sourceURL = value; }
        }

        public string ChannelName { get; set; }
    }
}
