namespace ManagedInterfaces
{
	/// <summary>
	/// The tabs of the main window; WISHES is another name for TBS_WISHES.
	/// </summary>
	public enum ETabButtonsSelection
	{
		TBS_WISHES,
		TBS_RADIO,
		TBS_PODCAST,
		TBS_CONVERTER,
		TBS_PLAY,
		TBS_PLAYING,
		TBS_SEARCH,
		TBS_TVPROGRAM,
		TBS_DVD,
		MOBrowse,
		MOConvert,
		MORecord,
		MyPlaylist,
		ProgramInfo,
		Autotranscode,
		WISHES = TBS_WISHES
	}
}
