/*
 * Describes one selectable download quality, built either from a single combined format or from an
 * audio-only format paired with a video-only one. It exposes the size, file extension and default
 * flag that the quality is shown with.
 */
using System.Collections.Generic;

namespace Capture
{
    public class AlternativeQualityFormat 
    {
        public int VideoWidth { get; protected set; }
        public int VideoHeight { get; protected set; }
        public string FileExtension { get; protected set; }
        /// <summary>
        /// A height of 720 or more counts as HD, so 1280x720 is HD and 854x480 is not.
        /// </summary>
        public bool IsHd { get { return VideoHeight >= 720; } }
        public bool IsDefault { get; protected set; }

        public List<PrimaryAlternativeQualityFormat> PrimaryFormatList { get; protected set; }

        public AlternativeQualityFormat(PrimaryAlternativeQualityFormat format)
        {
            PrimaryFormatList = new List<PrimaryAlternativeQualityFormat>();
            PrimaryFormatList.Add(format);
            VideoWidth = format.JsonObj.width;
            VideoHeight = format.JsonObj.height;
            FileExtension = format.FileExtension;
            IsDefault = format.IsDefault();
        }

        /// <summary>
        /// Size, extension and default flag come from the video part only. The audio part is still
        /// kept in PrimaryFormatList, stored ahead of the video part.
        /// </summary>
        public AlternativeQualityFormat(PrimaryAlternativeQualityFormat audioOnlyFormat,
                                        PrimaryAlternativeQualityFormat videoOnlyFormat)
        {
            PrimaryFormatList = new List<PrimaryAlternativeQualityFormat>();
            PrimaryFormatList.Add(audioOnlyFormat);
            PrimaryFormatList.Add(videoOnlyFormat);
            VideoWidth = videoOnlyFormat.JsonObj.width;
            VideoHeight = videoOnlyFormat.JsonObj.height;
            FileExtension = videoOnlyFormat.FileExtension;
            IsDefault = videoOnlyFormat.IsDefault();
        }
    }
}
