using System.Collections.Generic;

namespace MOPComponent
{
    /// <summary>
    /// A named playlist of the music collection: the file paths in playing order.
    /// </summary>
    public class MoPlaylist
    {
        public string Name { get; set; }
        public List<string> Files { get; set; }

        public MoPlaylist()
        {
            Files = new List<string>();
        }
    }
}
