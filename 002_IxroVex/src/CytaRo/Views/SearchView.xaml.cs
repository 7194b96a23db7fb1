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
	/// chosen one is searched, and the selected results are played, recorded or wished through
	/// the search business logic.
	/// </summary>
	public partial class SearchView : ResourceDictionary
	{
		private const int ProposalsShown = 10;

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

		private void Proposals_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SearchMusicBusinessLogic search = searchOf(sender);
			SearchProposalItem proposal = e.AddedItems.Count == 1 ? e.AddedItems[0] as SearchProposalItem : null;
			if (search == null || proposal == null || !search.isSearchAllowed(proposal))
				return;
			search.DataModel.CurrentSearchProposal = proposal;
			search.DataModel.addCurrentProposalItemToHistory();
			search.startNewSearch();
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
