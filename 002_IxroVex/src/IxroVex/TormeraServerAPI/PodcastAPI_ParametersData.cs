namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// View state collected from the podcast GUI and turned into query parameters for the podcast
    /// browse endpoints.
    /// </summary>
    public class PodcastAPI_ParametersData
    {
        public string basePath = string.Empty;
        public PodcastMediaType mediaType = PodcastMediaType.all;
        public string query;
        public int tilesColumnCount = 1;
        /// <summary>
        /// Set while the left side is shown; tilesColumnCount already counts without it.
        /// </summary>
        public bool useLeftFilterData;
        public string resource = PodcastAPI.ResourceName;
    }
}
