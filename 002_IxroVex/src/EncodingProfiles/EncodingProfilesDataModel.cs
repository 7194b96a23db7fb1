using ManagedInterfaces;

namespace EncodingProfiles
{
    /// <summary>
    /// Which output formats the encoding profiles offer: audio while audio recordings are wanted,
    /// video while music videos are.
    /// </summary>
    public class EncodingProfilesDataModel : BindableObject
    {
        private bool audioFormatEnabled = true;
        private bool videoFormatEnabled;

        public bool AudioFormatEnabled
        {
            get { return audioFormatEnabled; }
            set { SetAndNotify(ref audioFormatEnabled, value); }
        }

        public bool VideoFormatEnabled
        {
            get { return videoFormatEnabled; }
            set { SetAndNotify(ref videoFormatEnabled, value); }
        }
    }
}
