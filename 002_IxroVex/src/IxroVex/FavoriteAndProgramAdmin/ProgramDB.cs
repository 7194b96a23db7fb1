namespace IxroVex.FavoriteAndProgramAdmin
{
    /// <summary>
    /// Favourites and programs of the broadcast tabs.
    /// </summary>
    public static class ProgramDB
    {
        /// <summary>
        /// What the favourite button at the bottom of a broadcast tab offers.
        /// </summary>
        public enum BottomFavoriteState
        {
            FAVORING,
            UNFAVORING
        }
    }
}
