/*
 * A plain holder for the four strings describing a channel to add. Each starts as an empty string
 * rather than null, and the setters neither check values nor raise change notifications.
 */
namespace MusicTelevision
{
    public class NewChannel
    {
        /// <summary>
        /// Builds a channel with all four fields empty.
        /// </summary>
        public NewChannel() { }

        private string name = string.Empty;
        private string url = string.Empty;
        private string genre = string.Empty;
        private string countryCode = string.Empty;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public string Genre
        {
            get { return genre; }
            set { genre = value; }
        }

        public string CountryCode
        {
            get { return countryCode; }
            set { countryCode = value; }
        }
    }
}
