/*
 * Gathers everything one media tab binds to. The constructor creates the UI-state, import/export,
 * filters and view-options models plus ten list or tree models, sets their column and icon flags,
 * and links the filters and UI state to each other. Devices, progress, copy progress and common
 * filters arrive later through the set methods and stay null until then. Setting NewsArtist to a
 * new name looks up the artist's id and fills TwitterUrl and FacebookUrl from StaticInfoAPI.
 */
using System;
using ManagedInterfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BelsaTra.ArtistBrowser;
using NewArtistBrowser;
using IxroVex.TormeraServerAPI;

namespace MOP
{
  public class MoTabViewModel : BindableObject, INewsRefresh
  {
    protected MoDeviceViewModel firstDeviceViewModel;
    protected MoDeviceViewModel secondDeviceViewModel;

    protected Boolean isNormalView;

    /// <summary>
    /// These four are created with the tab and never replaced; their getters return these same
    /// instances.
    /// </summary>
    protected MoUIStateViewModel uiStateViewModel = new MoUIStateViewModel();
    protected MoImportExportViewModel importExportViewModel = new MoImportExportViewModel();
		protected MoFiltersViewModel filtersViewModel = new MoFiltersViewModel();
    protected MoViewOptionsViewModel viewOptionsViewModel = new MoViewOptionsViewModel(); 

    /// <summary>
    /// Nine of these are list models built with the shared uiStateViewModel; the sub-directory tree
    /// is built without it.
    /// </summary>
    protected UVListViewModel genresViewData;
		protected UVListViewModel artistsViewData;
    protected UVListViewModel maeCategoriesViewData;
    protected UVListViewModel albumsViewData;
    protected UVListViewModel rootDirsViewData;
    protected UVTreeViewModel subDirsViewData;
    protected UVListViewModel ownFilesViewData;
    protected UVListViewModel foreignFilesViewData;
    protected UVListViewModel allFilesViewData;
		protected UVListViewModel duplicateFilesViewData;

		/// <summary>
		/// Stays null until setProgressViewModel is called; copyProgressViewModel likewise waits
		/// for setCopyProgressViewModel.
		/// </summary>
		protected MoProgressViewModel progressViewModel;
    protected MoCopyProgressViewModel copyProgressViewModel;

    protected String infoFilesStatus = String.Empty;

    protected ObservableCollection<SearchProposalItem> searchProposalList = new ObservableCollection<SearchProposalItem>();

    protected ArtistBrowserUserControlDataModel moVABData = new ArtistBrowserUserControlDataModel();

    protected String twitterUrl = String.Empty;
		protected String facebookUrl = String.Empty;

    /// <summary>
    /// Setting this through NewsArtist triggers the URL refresh.
    /// </summary>
    protected String newsArtist = String.Empty;
    
    public MoTabViewModel()
    {
      // The list models receive uiStateViewModel, so it must already exist; the field initializer
      // creates it before this body runs.
      genresViewData = new UVListViewModel(MoView.Genres, uiStateViewModel);
      artistsViewData = new UVListViewModel(MoView.Artists, uiStateViewModel);
      maeCategoriesViewData = new UVListViewModel(MoView.MaeCategories, uiStateViewModel);
      albumsViewData = new UVListViewModel(MoView.Albums, uiStateViewModel);
      rootDirsViewData = new UVListViewModel(MoView.RootDirs, uiStateViewModel);
      subDirsViewData = new UVTreeViewModel(MoView.SubDirs);
      ownFilesViewData = new UVListViewModel(MoView.OwnFiles, uiStateViewModel);
      foreignFilesViewData = new UVListViewModel(MoView.ForeignFiles, uiStateViewModel);
      allFilesViewData = new UVListViewModel(MoView.AllFiles, uiStateViewModel);
      duplicateFilesViewData = new UVListViewModel(MoView.DuplicateFiles, uiStateViewModel);

      // Genres, artists, albums and categories show no icons on normal or header items. Those four
      // plus root dirs show no title suffix, and only albums, own files and foreign files get an
      // info column.
      GenresViewData.HasNormalItemsIcons = false;
      ArtistsViewData.HasNormalItemsIcons = false;
      AlbumsViewData.HasNormalItemsIcons = false;
      MaeCategoriesViewData.HasNormalItemsIcons = false;


      GenresViewData.HasHeaderItemsIcons = false;
      ArtistsViewData.HasHeaderItemsIcons = false;
      AlbumsViewData.HasHeaderItemsIcons = false;
      MaeCategoriesViewData.HasHeaderItemsIcons = false;

      GenresViewData.HasTitleSuffixInfo = false;
      ArtistsViewData.HasTitleSuffixInfo = false;
      RootDirsViewData.HasTitleSuffixInfo = false;
      AlbumsViewData.HasTitleSuffixInfo = false;
      MaeCategoriesViewData.HasTitleSuffixInfo = false;

      AlbumsViewData.HasInfoColumn = true;
      OwnFilesViewData.HasInfoColumn = true;
      ForeignFilesViewData.HasInfoColumn = true;

      // The link runs both ways: UIState reaches the filters and view options, and the filters
      // read MoTab back from UIState. Without the last line, reading a duplicate property on
      // Filters would throw a NullReferenceException.
      uiStateViewModel.Filters = filtersViewModel;
      uiStateViewModel.ViewOptions = viewOptionsViewModel;

      filtersViewModel.UIState = uiStateViewModel;
    }

    /// <summary>
    /// Stores the references as given; FirstDevice and SecondDevice return null until this is
    /// called.
    /// </summary>
    public void setDevicesViewModels(MoDeviceViewModel firstDeviceViewModel, MoDeviceViewModel secondDeviceViewModel)
    {
      this.firstDeviceViewModel = firstDeviceViewModel;
      this.secondDeviceViewModel = secondDeviceViewModel;
    }

    public MoDeviceViewModel FirstDevice
    {
      get { return firstDeviceViewModel; }
    }

    public MoDeviceViewModel SecondDevice
    {
      get { return secondDeviceViewModel; }
    }

    public Boolean IsNormalView
    {
      get { return isNormalView; }
      set { SetAndNotify(ref isNormalView, value, "IsNormalView"); }
    }

    public MoUIStateViewModel UIState
    {
      get { return uiStateViewModel; }
    }

    public MoImportExportViewModel ImportExport
    {
      get { return importExportViewModel; }
    }

    public MoFiltersViewModel Filters
    {
      get { return filtersViewModel; }
    }

    public MoViewOptionsViewModel ViewOptions
    {
      get { return viewOptionsViewModel; }
    }

    public UVListViewModel GenresViewData
    {
      get { return genresViewData; }
    }

    public UVListViewModel ArtistsViewData
    {
      get { return artistsViewData; }
    }


    public UVListViewModel MaeCategoriesViewData
    {
      get { return maeCategoriesViewData; }
    }

    public UVListViewModel AlbumsViewData
    {
      get { return albumsViewData; }
    }

    public UVListViewModel RootDirsViewData
    {
      get { return rootDirsViewData; }
    }

    public UVTreeViewModel SubDirsViewData
    {
      get { return subDirsViewData; }
    }

    public UVListViewModel OwnFilesViewData
    {
      get { return ownFilesViewData; }
    }

    public UVListViewModel ForeignFilesViewData
    {
      get { return foreignFilesViewData; }
    }

    public UVListViewModel AllFilesViewData
    {
      get { return allFilesViewData; }
    }

    public UVListViewModel DuplicateFilesViewData
    {
      get { return duplicateFilesViewData; }
    }

    public String InfoFilesStatus
    {
      get { return infoFilesStatus; }
      set { SetAndNotify(ref infoFilesStatus, value, "InfoFilesStatus"); }
    }

    public MoProgressViewModel Progress
    {
      get { return progressViewModel; }
    }

    public void setProgressViewModel(MoProgressViewModel progressViewModel)
    {
      this.progressViewModel = progressViewModel;
    }


    public MoCopyProgressViewModel CopyProgress
    {
      get { return copyProgressViewModel; }
    }

    public void setCopyProgressViewModel(MoCopyProgressViewModel copyProgressViewModel)
    {
      this.copyProgressViewModel = copyProgressViewModel;
    }

    /// <summary>
    /// Links both directions: the filters read HideDuplicates from the common model, and the common
    /// model gets a reference back to these filters. It must run before
    /// Filters.IsHideDuplicatesAllowed is read on the music tab. Passing null sets
    /// Filters.MopCommonFilters to null, then throws on the second line.
    /// </summary>
    public void setMopCommonFiltersViewModel(MopCommonFiltersViewModel mopCommonFiltersViewModel)
    {
      Filters.MopCommonFilters = mopCommonFiltersViewModel;
      mopCommonFiltersViewModel.Filters = Filters;
    }

    public ObservableCollection<SearchProposalItem> SearchProposalList
    {
      get { return searchProposalList; }
    }

    public ArtistBrowserUserControlDataModel MoVABData
    {
      get { return moVABData; }
    }

    /// <summary>
    /// The setters are private, so only RefreshNewsURLs changes TwitterUrl and FacebookUrl.
    /// </summary>
    public String TwitterUrl
    {
      get { return twitterUrl; }
      private set { SetAndNotify(ref twitterUrl, value, "TwitterUrl"); }
    }

		public String FacebookUrl
		{
			get { return facebookUrl; }
			private set { SetAndNotify(ref facebookUrl, value, "FacebookUrl"); }
		}

    public String NewsArtist
    {
      get { return newsArtist; }
      set 
      {
        // The refresh runs only when SetAndNotify reports a change, so setting the same artist
        // again does no lookup.
        if (SetAndNotify(ref newsArtist, value, "NewsArtist"))
        {
				  RefreshNewsURLs();
        }
      }
    }

		public void RefreshNewsURLs()
		{
      // If the artist is empty or no id is found, both URLs keep their previous values instead of
      // being cleared. For example, switching from a known artist to an unknown one leaves the
      // known artist's links in place.
      if (!String.IsNullOrEmpty(NewsArtist))
        {
          String UID = ArtistsDataProvider.InstanceUsedByAllOthersExceptMO.getArtistUIDbyName(NewsArtist);
          
          if (!String.IsNullOrEmpty(UID)) 
          {
          // The pair's Key is taken as the Twitter URL and its Value as the Facebook URL; each is
          // assigned through its notifying setter.
          KeyValuePair<String, String> newsURLs = StaticInfoAPI.GetArtistTwitterAndFacebook(UID);
          TwitterUrl = newsURLs.Key;
          FacebookUrl = newsURLs.Value;
          }
      }
			}
		}
	}
