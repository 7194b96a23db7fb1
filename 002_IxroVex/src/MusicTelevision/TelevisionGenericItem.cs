namespace MusicTelevision
{
    using SolneTor;

    using System;

    /// <summary>
    /// Common interface for TelevisionChannel and TelevisionHeader
    /// </summary>
    public class TelevisionGenericItem : ItemDisplayData, IEquatable<TelevisionGenericItem>
    {
        /// <summary>
        /// Two headers are always equal. A header never equals a channel, and a channel never
        /// equals a null or a header. Channels are equal when both URL and Name match.
        /// </summary>
        public bool Equals(TelevisionGenericItem tgi)
        {
            // check if same type
            if (this is TelevisionHeader)
            {
                return tgi is TelevisionHeader;
            }
            TelevisionChannel tc = this as TelevisionChannel;
            TelevisionChannel tc2 = tgi as TelevisionChannel;
            if ((tc == null) || (tc2 == null))
                return false;

            // second compare name and URL
            return ((tc.URL == tc2.URL) && (tc.Name == tc2.Name));
        }
    }
}
