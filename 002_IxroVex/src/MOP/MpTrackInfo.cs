/*
 * Describes a track's display text as a list of styled fragments. Each MpFormatTrackInfo pairs a
 * piece of text with a style tag, and MpTrackInfo holds the list and notifies when it is replaced.
 */
using System.Collections.Generic;
using ManagedInterfaces;

namespace MOP
{
    public class MpTrackInfo : BindableObject
    {
        private List<MpFormatTrackInfo> mpTrackInfoList;
        /// <summary>
        /// Only replacing the whole list raises a notification; adding to or removing from the
        /// existing List raises none.
        /// </summary>
        public List<MpFormatTrackInfo> MpTrackInfoList
        {
            get { return mpTrackInfoList; }

            set
            {
                if (mpTrackInfoList != value)
                {
                    mpTrackInfoList = value;

                    Notify("MpTrackInfoList");
                }
            }
        }
    }

    public class MpFormatTrackInfo
    {
        public enum MpTextTypeStyle
        {
            StyleNormal, // first and second list: fft 

            // first list
            TrackNumberTitle_Number,
            TrackNumberTitle_Title,
            ArtistTitle_Artist,
            ArtistTitle_Title,
            TitleArtistAlbum_Title,
            TitleArtistAlbum_ArtistAlbum,
            Title_Title,
            Suffix,
        }

        /// <summary>
        /// The parameter names equal the property names, so "this." is what makes these assign the
        /// properties.
        /// </summary>
        public MpFormatTrackInfo(string Text, MpFormatTrackInfo.MpTextTypeStyle TextTypeStyle)
        {
            this.Text = Text;
            this.TextTypeStyle = TextTypeStyle;
        }

        public string Text { get; set; }
        public MpFormatTrackInfo.MpTextTypeStyle TextTypeStyle { get; set; }
    }
}
