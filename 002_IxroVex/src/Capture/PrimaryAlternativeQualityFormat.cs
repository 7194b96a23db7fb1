/*
 * Wraps one format entry parsed from JSON. ParseJson deserializes the text with fastJSON into the
 * nested JsonObject, and the constructor keeps both the raw text and the object. The constructor
 * then derives the stream type from format_note and an upper-cased file extension from ext. IsMp4,
 * IsHd and IsDefault read straight from the parsed object.
 */
using System;
using System.Linq;

namespace Capture
{
    public class PrimaryAlternativeQualityFormat
    {
        public string JsonText { get; protected set; }
        public JsonObject JsonObj { get; protected set; }
        public int FormatNumber { get; protected set; }
        public string FileExtension { get; protected set; }
        public FormatType Type { get; protected set; }

        public bool IsMp4()
        {
            // Case-insensitive substring test, so ext values such as "mp4" or "M4A" pass and
            // "webm" does not.
            return JsonObj.ext.ToLower().Contains("mp4") ||
                   JsonObj.ext.ToLower().Contains("m4a");
        }

        public bool IsHd()
        {
            return JsonObj.height >= 720;
        }

        public bool IsDefault()
        {
            return JsonObj.is_default;
        }

        private FormatType GetFormatType()
        {
            // A null note counts as a combined audio and video stream. So does any note that
            // contains neither "dash audio" nor "dash video", compared case-insensitively.
            if (JsonObj.format_note == null) return FormatType.AudioVideo;

            if (JsonObj.format_note.ToLower().Contains("dash audio"))
                return FormatType.AudioOnly;

            if (JsonObj.format_note.ToLower().Contains("dash video"))
                return FormatType.VideoOnly;

            return FormatType.AudioVideo;
        }

        private string GetFileExtension()
        {
            // For example "mp4" becomes "MP4".
            return JsonObj.ext.ToUpper();
        }

        public class JsonObject
        {
            public bool is_default { get; set; }
            public string ext { get; set; }
            public int width { get; set; }
            public int height { get; set; }
            public string format_note { get; set; }
            public string acodec { get; set; }
            public string vcodec { get; set; }
            public int audio_bitrate { get; set; }
            public string container { get; set; }

            public JsonObject()
            {
                // In a newly built object the string fields start empty rather than null.
                ext = String.Empty;
                format_note = String.Empty;
                acodec = String.Empty;
                vcodec = String.Empty;
                container = String.Empty;
            }
        }

        public enum FormatType
        {
            None = -1,
            AudioVideo = 0,
            AudioOnly = 1,
            VideoOnly = 2
        }

        public static PrimaryAlternativeQualityFormat ParseJson(string jsonText, int formatNumber)
        {
            var result = fastJSON.JSON.Instance.ToObject<JsonObject>(jsonText);
            if (result == null) return null;
            return new PrimaryAlternativeQualityFormat(jsonText, result, formatNumber);
        }

        public PrimaryAlternativeQualityFormat(string jsonText, JsonObject jsonObj, int formatNumber)
        {
            JsonText = jsonText;
            // JsonObj must be assigned before GetFormatType and GetFileExtension run, because both
            // read it.
            JsonObj = jsonObj;
            Type = GetFormatType();
            FormatNumber = formatNumber;
            FileExtension = GetFileExtension();
        }
    }
}
