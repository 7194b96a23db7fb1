/*
 * Holds the filter choices bound to a media view: search text, four enum-backed filter groups, two
 * file-visibility flags and per-tab duplicate-cleanup settings. Each enum group is exposed both as
 * the enum and as one Boolean per enum value, so radio buttons can bind to the Booleans while code
 * reads the enum. Every Boolean setter funnels into its enum setter, which raises notifications
 * for the enum and for all of that group's Booleans. The duplicate properties read UIState.MoTab
 * on every access, so UIState (and MopCommonFilters for the music tab) must be assigned before
 * they are read. onTabChanged must be called after a tab switch so bindings re-read them.
 */
using System;
using ManagedInterfaces;

namespace MOP
{
public class MoFiltersViewModel : BindableObject
	{
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    protected String filterText = String.Empty;
		protected EFilterTextType filterTextType;

    protected EShowAudioVideoType showAudioVideoType;
    protected EShowTormeraMyMusicType showTormeraMyMusic;
    protected EShowReviewedType showReviewed;
    protected EShowPurchasedRecordedType showPurchasedAndRecorded;
    protected Boolean showHiddenFiles;
    protected Boolean showNonMediaFiles;
    /// <summary>
    /// The duplicate-cleanup flags are kept per tab. Only the music tab has an all-duplicates flag,
    /// and it starts true; the reviewed-files flags for the music and files tabs both start false.
    /// </summary>
    protected Boolean cleanDuplicatesShowAllDuplicatesMusicTab = true;
    protected Boolean cleanDuplicatesShowReviewedFilesMusicTab = false;
    protected Boolean cleanDuplicatesShowReviewedFilesFilesTab = false;

    /// <summary>
    /// Read by the duplicate properties to pick which tab's flag applies; MoTabViewModel's
    /// constructor assigns it.
    /// </summary>
    public MoUIStateViewModel UIState { get; set; }
    /// <summary>
    /// Supplies HideDuplicates for the music tab; setMopCommonFiltersViewModel links it in both
    /// directions.
    /// </summary>
    public MopCommonFiltersViewModel MopCommonFilters { get; set; }

    /// <summary>
    /// The duplicate properties store nothing of their own and depend on the current tab. A tab
    /// switch must therefore re-raise their notifications, or bound controls keep showing the
    /// previous tab's values.
    /// </summary>
    public void onTabChanged()
    {
      updateDuplicatesFilters();
    }


		public EFilterTextType FilterTextType
		{
      get { return filterTextType; }
      set { SetAndNotify(ref filterTextType, value, "FilterTextType"); }
		}
	public String FilterText
	{
      get { return filterText; }
      set { SetAndNotify(ref filterText, value, "FilterText"); }
    }
    public EShowAudioVideoType ShowAudioVideoType
    {
      get { return showAudioVideoType; }
      set
      {
        // Comparing first means assigning the current value raises no events.
        if (showAudioVideoType != value)
        {
          showAudioVideoType = value;
          // All four option Booleans are notified, not just the new one, so the option that was
          // true re-reads as false and its radio button clears.
          Notify("ShowAudioVideoType");
          Notify("ShowAudioVideoAllOption");
          Notify("ShowAudioOnlyOption");
          Notify("ShowVideoOnlyOption");
          Notify("ShowNonAudioVideoOnlyOption");
        }
      }
    }

    public Boolean ShowAudioVideoAllOption
    {
      get { return showAudioVideoType == EShowAudioVideoType.ShowAll; }
      set
      {
        // Setting false is ignored, because in a radio group a button is cleared by another being
        // set. For example, ShowAudioOnlyOption = true while the type is ShowAll sets
        // ShowAudioVideoType to ShowAudioOnly; the resulting notifications make
        // ShowAudioVideoAllOption read false.
        if (value)
        {
          ShowAudioVideoType = EShowAudioVideoType.ShowAll;
        }
      }
    }
    public Boolean ShowAudioOnlyOption
    {
      get { return showAudioVideoType == EShowAudioVideoType.ShowAudioOnly; }
      set
      {
        if (value)
        {
          ShowAudioVideoType = EShowAudioVideoType.ShowAudioOnly;
        }
      }
    }
    public Boolean ShowVideoOnlyOption
    {
      get { return showAudioVideoType == EShowAudioVideoType.ShowVideoOnly; }
      set
      {
        if (value)
        {
          ShowAudioVideoType = EShowAudioVideoType.ShowVideoOnly;
        }
      }
    }
    public Boolean ShowNonAudioVideoOnlyOption
    {
      get { return showAudioVideoType == EShowAudioVideoType.ShowNonAudioVideoOnly; }
      set
      {
        if (value)
        {
          ShowAudioVideoType = EShowAudioVideoType.ShowNonAudioVideoOnly;
        }
      }
    }

    public EShowTormeraMyMusicType ShowTormeraMyMusic
    {
      get { return showTormeraMyMusic; }
      set
      {
        // Same change check and fan-out as ShowAudioVideoType, covering the three Tormera/MyMusic
        // options.
        if (showTormeraMyMusic != value)
        {
          showTormeraMyMusic = value;
          Notify("ShowTormeraMyMusic");
          Notify("ShowTormeraMyMusicAllOption");
          Notify("ShowTormeraOnlyOption");
          Notify("ShowMyMusicOnlyOption");
        }
      }
    }

    public Boolean ShowTormeraMyMusicAllOption
    {
      get { return showTormeraMyMusic == EShowTormeraMyMusicType.ShowAll; }
      set
      {
        if (value)
        {
          ShowTormeraMyMusic = EShowTormeraMyMusicType.ShowAll;
        }
      }
    }
    public Boolean ShowTormeraOnlyOption
    {
      get { return showTormeraMyMusic == EShowTormeraMyMusicType.ShowTormeraOnly; }
      set
      {
        if (value)
        {
          ShowTormeraMyMusic = EShowTormeraMyMusicType.ShowTormeraOnly;
        }
      }
    }
    public Boolean ShowMyMusicOnlyOption
    {
      get { return showTormeraMyMusic == EShowTormeraMyMusicType.ShowMyMusicOnly; }
      set
      {
        if (value)
        {
          ShowTormeraMyMusic = EShowTormeraMyMusicType.ShowMyMusicOnly;
        }
      }
    }

    public EShowReviewedType ShowReviewed
    {
      get { return showReviewed; }
      set
      {
        // Same pattern for the three reviewed-state options.
        if (showReviewed != value)
        {
          showReviewed = value;
          Notify("ShowReviewed");
          Notify("ShowReviewedAllOption");
          Notify("ShowReviewedOnlyOption");
          Notify("ShowNotReviewedOnlyOption");
        }
      }
    }

    public Boolean ShowReviewedAllOption
    {
      get { return showReviewed == EShowReviewedType.ShowAll; }
      set
      {
        if (value)
        {
          ShowReviewed = EShowReviewedType.ShowAll;
        }
      }
    }
    public Boolean ShowReviewedOnlyOption
    {
      get { return showReviewed == EShowReviewedType.ShowReviewedOnly; }
      set
      {
        if (value)
        {
          ShowReviewed = EShowReviewedType.ShowReviewedOnly;
        }
      }
    }
    public Boolean ShowNotReviewedOnlyOption
    {
      get { return showReviewed == EShowReviewedType.ShowNotReviewedOnly; }
      set
      {
        if (value)
        {
          ShowReviewed = EShowReviewedType.ShowNotReviewedOnly;
        }
      }
    }

    public EShowPurchasedRecordedType ShowPurchasedAndRecorded
    {
      get { return showPurchasedAndRecorded; }
      set
      {
        // The four option notifications follow only when SetAndNotify's Boolean result reports a
        // change. The enum's own name is passed to SetAndNotify itself.
        if (SetAndNotify(ref showPurchasedAndRecorded, value, "ShowPurchasedAndRecorded"))
        {
          Notify("ShowPurchasedAndRecordedAllOption");
          Notify("ShowPurchasedOnlyOption");
          Notify("ShowNotPurchasedAndRecordedOnlyOption");
          Notify("ShowNotPurchasedAndNotRecordedOnlyOption");
        }
      }
    }

    public Boolean ShowPurchasedAndRecordedAllOption
    {
      get { return showPurchasedAndRecorded == EShowPurchasedRecordedType.ShowAll; }
      set
      {
        if (value)
        {
          ShowPurchasedAndRecorded = EShowPurchasedRecordedType.ShowAll;
        }
      }
    }
    public Boolean ShowPurchasedOnlyOption
    {
      get { return showPurchasedAndRecorded == EShowPurchasedRecordedType.ShowPurchasedOnly; }
      set
      {
        if (value)
        {
          ShowPurchasedAndRecorded = EShowPurchasedRecordedType.ShowPurchasedOnly;
        }
      }
    }
    public Boolean ShowNotPurchasedAndRecordedOnlyOption
    {
      get { return showPurchasedAndRecorded == EShowPurchasedRecordedType.ShowNotPurchasedAndRecordedOnly; }
      set
      {
        if (value)
        {
          ShowPurchasedAndRecorded = EShowPurchasedRecordedType.ShowNotPurchasedAndRecordedOnly;
        }
      }
    }
    public Boolean ShowNotPurchasedAndNotRecordedOnlyOption
    {
      get { return showPurchasedAndRecorded == EShowPurchasedRecordedType.ShowNotPurchasedAndNotRecordedOnly; }
      set
      {
        if (value)
        {
          ShowPurchasedAndRecorded = EShowPurchasedRecordedType.ShowNotPurchasedAndNotRecordedOnly;
        }
      }
    }

    public Boolean ShowHiddenFiles 
    {
    get {return showHiddenFiles;}
    set { SetAndNotify(ref showHiddenFiles, value, "ShowHiddenFiles"); }
    }
    public Boolean ShowNonMediaFiles
    {
    get {return showNonMediaFiles;}
    set { SetAndNotify(ref showNonMediaFiles, value, "ShowNonMediaFiles"); }
    }

    public Boolean IsHideDuplicatesAllowed
    {
      get
      {
        // Only the music tab can allow hiding duplicates, and only when the shared common filter's
        // HideDuplicates is set. The movies and files tabs, and any other MoTab value through
        // default, return false.
        switch (UIState.MoTab)
        {
          case MoTab.TabMusic:
            return MopCommonFilters.HideDuplicates;
          case MoTab.TabMoviesAndEntertainment:
            return false;
          case MoTab.TabFiles:
            return false;
          default:
            return false;
        }
      }
    }
    
    public Boolean CleanDuplicatesShowAllDuplicates
    {
      get
      {
        // Only the music tab has a stored value; every other tab reads false.
        switch (UIState.MoTab)
        {
          case MoTab.TabMusic:
            return cleanDuplicatesShowAllDuplicatesMusicTab;
          case MoTab.TabMoviesAndEntertainment:
            return false;
          case MoTab.TabFiles:
            return false;
          default:
            return false;
        }
      }
      set
      {
        // On the movies and files tabs the value is discarded, and the getter keeps returning
        // false.
        switch (UIState.MoTab)
        {
          case MoTab.TabMusic:
            cleanDuplicatesShowAllDuplicatesMusicTab = value;
            break;
          case MoTab.TabMoviesAndEntertainment:
            break;
          case MoTab.TabFiles:
            break;
        }
        // The notifications are raised even when nothing was stored, so a control that tried to
        // change the value re-reads false.
        updateDuplicatesFilters();
      }
    }

    public Boolean CleanDuplicatesShowReviewedFiles
    {
      get
      {
        // The music and files tabs each keep their own flag, so a value set while on the files tab
        // is not seen on the music tab. The movies tab always reads false.
        switch (UIState.MoTab)
        {
          case MoTab.TabMusic:
            return cleanDuplicatesShowReviewedFilesMusicTab;
          case MoTab.TabMoviesAndEntertainment:
            return false;
          case MoTab.TabFiles:
            return cleanDuplicatesShowReviewedFilesFilesTab;
          default:
            return false;
        }
      }
      set
      {
        // As with CleanDuplicatesShowAllDuplicates, the movies tab drops the value but still gets
        // the notifications below.
        switch (UIState.MoTab)
        {
          case MoTab.TabMusic:
            cleanDuplicatesShowReviewedFilesMusicTab = value;
            break;
          case MoTab.TabMoviesAndEntertainment:
            break;
          case MoTab.TabFiles:
            cleanDuplicatesShowReviewedFilesFilesTab = value;
            break;
        }
        updateDuplicatesFilters();
      }
    }

    /// <summary>
    /// Raises the three tab-dependent notifications. It is called after either duplicate setter and
    /// on every tab change.
    /// </summary>
    public void updateDuplicatesFilters()
    {
      Notify("IsHideDuplicatesAllowed");
      Notify("CleanDuplicatesShowAllDuplicates");
      Notify("CleanDuplicatesShowReviewedFiles");
    }

	}

}
