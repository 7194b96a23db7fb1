using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelsaTra.ArtistBrowser;
using IxroVex.TormeraServerAPI;
using jData.media;
using SearchMusic;
using Wishlist;

namespace CytaRo.Views
{
	/// <summary>
	/// The music search tab's view: the proposals for the typed text come from the server; the
	/// chosen one (or a chosen chart) is searched, and the selected results are played, recorded or
	/// wished through the search business logic. Top artists are shown per genre.
	/// </summary>
	public partial class SearchView : ResourceDictionary
	{
		private const int ProposalsShown = 10;
		private const int TopChartsShown = 5;

		public SearchView()
		{
			InitializeComponent();
		}

		private static SearchMusicBusinessLogic searchOf(object control)
		{
			return ViewContext.Of<SearchMusicBusinessLogic>(control);
		}

		private static List<SearchResultData> selectedResults(object button)
		{
			return ((ListBox)((FrameworkElement)button).Tag).SelectedItems.OfType<SearchResultData>().ToList();
		}

		/// <summary>
		/// Artists, tracks and compilations matching the text, of the kinds the search asks for.
		/// </summary>
		private void Find_Click(object sender, RoutedEventArgs e)
		{
			Button find = (Button)sender;
			string text = ((TextBox)find.Tag).Text.Trim();
			if (text.Length == 0)
				return;
			SearchProposalResults found = ArtistBrowserAPI.getProposalsByName(text, ProposalsShown, searchOf(sender).getRequiredSearchProposalsTypes());
			List<SearchProposalItem> proposals = new List<SearchProposalItem>();
			if (found != null)
			{
				proposals.AddRange((found.artists ?? new List<Artist>()).Select(artist => (SearchProposalItem)new ArtistProposal(artist)));
				proposals.AddRange((found.tracks ?? new List<Track>()).Select(track => string.IsNullOrEmpty(track.artist) ? (SearchProposalItem)new TrackProposal(track) : new ArtistTrackProposal(track)));
				proposals.AddRange((found.compilations ?? new List<Compilation>()).Select(compilation => (SearchProposalItem)new CompilationProposal(compilation)));
			}
			((ListBox)find.CommandParameter).ItemsSource = proposals;
		}

		/// <summary>
		/// Searches the proposal in the given tab, unless the licence does not allow it.
		/// </summary>
		private static void searchFor(SearchMusicBusinessLogic search, SearchProposalItem proposal, SearchTabType tab)
		{
			if (search == null || proposal == null || !search.isSearchAllowed(proposal))
				return;
			search.DataModel.SelectedTab = tab;
			search.DataModel.CurrentSearchProposal = proposal;
			search.DataModel.addCurrentProposalItemToHistory();
			search.startNewSearch();
		}

		private void Proposals_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			searchFor(searchOf(sender), e.AddedItems.Count == 1 ? e.AddedItems[0] as SearchProposalItem : null, SearchTabType.Search);
		}

		/// <summary>
		/// This year's charts, ending in a tile that opens the charts list (the charts tab).
		/// </summary>
		private void TopCharts_Loaded(object sender, RoutedEventArgs e)
		{
			SearchMusicBusinessLogic search = searchOf(sender);
			if (search == null || search.DataModel.TopCharts_MoreBtn != null)
				return;
			search.DataModel.MusicTasteOptionAndRecentnessOptionDM.Build_Recentness_TopChart("This year", null);
			search.DataModel.MaxNrItems_TopChart_List = TopChartsShown;
			search.DataModel.TopCharts_MoreBtn = new SearchArtistGUIData_MoreButton("More charts", SearchTabType.Charts, search.Click_More_TopCharts);
			search.SetTabSwitchAction(search.InitTopCharts);
			search.getTopChartsForSimpleView();
		}

		private void More_Click(object sender, RoutedEventArgs e)
		{
			((SearchArtistGUIData_MoreButton)((FrameworkElement)sender).DataContext).OnClick();
		}

		/// <summary>
		/// A chart of the overview or of the charts list: its compilation is searched in the charts
		/// tab.
		/// </summary>
		private void Chart_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			object chosen = e.AddedItems.Count == 1 ? e.AddedItems[0] : null;
			SearchAlbumData chart = chosen is SearchArtistGUIData_TopCharts ? ((SearchArtistGUIData_TopCharts)chosen).SearchAlbum : chosen as SearchAlbumData;
			if (chart != null && chart.CompilationData != null)
				searchFor(searchOf(sender), new CompilationProposal(chart.CompilationData), SearchTabType.Charts);
		}

		/// <summary>
		/// The genres the server knows; choosing one shows its top artists.
		/// </summary>
		private void Genres_Loaded(object sender, RoutedEventArgs e)
		{
			ComboBox genres = (ComboBox)sender;
			if (genres.ItemsSource != null)
				return;
			GenreResultSet found = ArtistBrowserAPI.getAllGenres(null);
			if (found != null && found.data != null)
				genres.ItemsSource = found.data.Select(genre => new GenreItem { GenreUID = genre.genreUID, GenreDisplayName = genre.genre }).ToList();
		}

		private void Genre_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SearchMusicBusinessLogic search = searchOf(sender);
			GenreItem genre = ((ComboBox)sender).SelectedItem as GenreItem;
			if (search != null && genre != null)
				search.onTopArtistsGenreChanged(genre);
		}

		private void StopSearch_Click(object sender, RoutedEventArgs e)
		{
			searchOf(sender).StopSearch(false);
		}

		private void Results_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SearchMusicBusinessLogic search = searchOf(sender);
			if (search != null)
				search.DataModel.setCurrentSelectedWishableItems(((ListBox)sender).SelectedItems.OfType<IWishableItem>().ToList(), false);
		}

		private void PlayResult_Click(object sender, RoutedEventArgs e)
		{
			SearchResultData result = selectedResults(sender).FirstOrDefault();
			if (result != null)
				searchOf(sender).playSearchResult(result);
		}

		private void RecordResults_Click(object sender, RoutedEventArgs e)
		{
			List<SearchResultData> results = selectedResults(sender);
			if (results.Count > 0)
				searchOf(sender).Record(results);
		}

		private void StopRecordResults_Click(object sender, RoutedEventArgs e)
		{
			searchOf(sender).StopRecord(selectedResults(sender));
		}

		private void Wish_Click(object sender, RoutedEventArgs e)
		{
			searchOf(sender).triggerWishesInCurrentSelection();
		}

		private void ShowAll_Click(object sender, RoutedEventArgs e)
		{
			ShowAllResultsOfGroupItem showAll = (ShowAllResultsOfGroupItem)((FrameworkElement)sender).DataContext;
			showAll.ShowAll(showAll.ListItemData.itemID);
		}
	}
}
