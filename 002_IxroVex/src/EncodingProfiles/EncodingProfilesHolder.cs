namespace EncodingProfiles
{
    /// <summary>
    /// Holds the one encoding-profiles data model that the settings pages and the profile dialog share.
    /// </summary>
    public static class EncodingProfilesHolder
    {
        private static readonly EncodingProfilesDataModel encodingProfilesDataModel = new EncodingProfilesDataModel();

        public static EncodingProfilesDataModel EncodingProfilesDataModel
        {
            get { return encodingProfilesDataModel; }
        }
    }
}
