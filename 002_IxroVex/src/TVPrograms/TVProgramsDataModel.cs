/*
 * Holds the state of a TV program view for binding: the selected item, whether a program details
 * view is open, the left-side filter list, the filter and sort order, and a video-capture model.
 * Several read-only properties are derived from the selection and the details-view state, so the
 * setters of those sources also announce the derived names. The two-column view flag lives in the
 * TVProgramsConfig singleton rather than in a field.
 */
using jData.broadcast.tv;
using jData;
using jabber.protocol.client;
using ManagedInterfaces;
using System;
using System.Collections.Generic;

using Country = jData.broadcast.tv.Country;

namespace TVPrograms
{
    //-----------------------------------------------------------------------------------------------
    public class TVProgramsDataModel : IxroVex.BroadcastViewDataModel
    {
        //-------------------------------------------------------------------------------------------
        public enum FavoritesButtonStateType
        {
            /// <summary>
            /// Names the action the favorites button offers: FavoritesButtonState gives Unfavor for
            /// an item that is already a favorite and Favor otherwise.
            /// </summary>
            Favor = 0,
            Unfavor,
        }

        //-------------------------------------------------------------------------------------------
        private Capture.ICaptureVideoDataModel videoCaptureDataModel;
        private bool isProgramDetailsView = false;
        private String programDetailsViewHeadline = String.Empty;
        /// <summary>
        /// Starts true, so an opened details view shows Unfavor until a caller sets the real
        /// favorite state.
        /// </summary>
        private bool programDetailsView_IsFavorite = true;
	    private object selectedTVItem;
        private TVProgramItem lastProgramSelectedByUser;

        private List<TVProgramsLeftViewItem> leftViewItems = new List<TVProgramsLeftViewItem>();

        private LeftViewFilterType currentLeftViewFilter;
        private ItemsOrderType currentItemOrderType;

        //-------------------------------------------------------------------------------------------
	    public TVProgramsDataModel()
	    {
            // Starts false; the shown code only stores this flag for other code to read.
            IsLeftViewSelectionChangeHandlingAllowed = false;
	    }

        //-------------------------------------------------------------------------------------------
        public Capture.ICaptureVideoDataModel VideoCaptureDataModel
        {
            set { SetAndNotify(ref videoCaptureDataModel, value, "VideoCaptureDataModel"); }
            get { return videoCaptureDataModel; }
        }


        //-------------------------------------------------------------------------------------------
        public virtual bool IsTwoColumnsViewOn
        {
            set
            {
                // Reads and writes the config singleton directly, so the value is shared with
                // other users of that config and the notification fires only on a real change.
                if (ManagedConfig.TVProgramsConfig.Instance.ShowTwoColumnsView != value)
                {
                    ManagedConfig.TVProgramsConfig.Instance.ShowTwoColumnsView = value;
                    Notify("IsTwoColumnsViewOn");
                }
            }
            get { return ManagedConfig.TVProgramsConfig.Instance.ShowTwoColumnsView; }
        }

        //-------------------------------------------------------------------------------------------
        public bool IsProgramDetailsView
        {
            // Opening or closing the details view changes where both favorites properties take
            // their values from, so they are announced with it.
            set { SetAndNotify(ref isProgramDetailsView, value, "IsProgramDetailsView",
                "IsFavoritesButtonEnabled", "FavoritesButtonState"); }
            get { return isProgramDetailsView; }
        }

        //-------------------------------------------------------------------------------------------
        public String ProgramDetailsView_Headline
        {
            set { SetAndNotify(ref programDetailsViewHeadline, value, "ProgramDetailsView_Headline"); }
            get { return programDetailsViewHeadline; }
        }

        //-------------------------------------------------------------------------------------------
        public bool ProgramDetailsView_IsFavorite
        {
            set { SetAndNotify(ref programDetailsView_IsFavorite, value, "ProgramDetailsView_IsFavorite", "FavoritesButtonState"); }
            get { return programDetailsView_IsFavorite; }
        }

        //-----------------------------------------------------------------------------------------------
	    public int ProgramDetailsView_ItemId
        {
            set;
            get;
        }

        //-------------------------------------------------------------------------------------------
        public object SelectedTVItem
        {
            set
            {
                // Reference comparison; assigning the same object again raises nothing.
                if (selectedTVItem != value)
                {
                    selectedTVItem = value;
                    Notify("SelectedTVItem");
                    Notify("IsFavoritesButtonEnabled");

                    // Only programs that are not single episodes become lastProgramSelectedByUser;
                    // selecting a single episode or another kind of item keeps the previous
                    // program.
                    if (selectedTVItem is TVProgramItem && !(selectedTVItem as TVProgramItem).IsSingleEpisode)
                    {
                        lastProgramSelectedByUser = selectedTVItem as TVProgramItem;
                        Notify("FavoritesButtonState");
                    }
                    Notify("IsRecordThroughBrowserEnabled");
                }
            }

            get { return selectedTVItem; }
        }

        //-----------------------------------------------------------------------------------------------
        public TVProgramItem LastProgramSelectedByUser
        {
            get { return lastProgramSelectedByUser; }
        }

        //-------------------------------------------------------------------------------------------
        public bool IsFavoritesButtonEnabled
        {
            get
            {
                // Enabled in the details view, or for a selected program that is not a single
                // episode.
                return IsProgramDetailsView ||
                    (SelectedTVItem is TVProgramItem && !(SelectedTVItem as TVProgramItem).IsSingleEpisode);
            }
        }

        //-----------------------------------------------------------------------------------------------
        public FavoritesButtonStateType FavoritesButtonState
        {
            get
            {
                bool isFavorite = false;
                if (IsProgramDetailsView)
                {
                    isFavorite = ProgramDetailsView_IsFavorite;
                }
                else
                {
                    var program = SelectedTVItem as TVProgramItem;
                    // Outside the details view, a non-program selection, a program that is not a
                    // favorite, or a single episode all give Favor.
                    isFavorite = program != null && program.IsFavorite && !program.IsSingleEpisode;
                }
                return isFavorite ? FavoritesButtonStateType.Unfavor : FavoritesButtonStateType.Favor;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public LeftViewFilterType CurrentLeftViewFilter
        {
            set { SetAndNotify<LeftViewFilterType>(ref currentLeftViewFilter, value, "CurrentLeftViewFilter"); }
            get { return currentLeftViewFilter; }
        }

        //-----------------------------------------------------------------------------------------------
        public List<TVProgramsLeftViewItem> LeftViewItems
        {
            set
            {
                // Notifies even for the same list, since a List<T> does not report its own
                // changes; callers replace the list to refresh the view.
                leftViewItems = value;
                Notify("LeftViewItems");
            }
            get { return leftViewItems; }
        }


        //-----------------------------------------------------------------------------------------------
        public bool IsLeftViewSelectionChangeHandlingAllowed { set; get;}

        //-----------------------------------------------------------------------------------------------
        public ItemsOrderType CurrentItemOrderType
        {
            set { SetAndNotify(ref currentItemOrderType, value, "CurrentItemOrderType"); }
            get { return currentItemOrderType; }
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsRecordThroughBrowserEnabled
        {
            get
            {
                // Any non-null selection enables it, whatever its type.
                if (SelectedTVItem != null)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
