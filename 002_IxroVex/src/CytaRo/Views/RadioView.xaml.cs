using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxroVex.AutoRipContext;

namespace CytaRo.Views
{
	/// <summary>
	/// The radio tab's view. Browsing goes through RTBusinessLogic.Navigate; the station commands
	/// go to its RipperManager and Favorites, the recording job to its JobLimits, planned recordings
	/// to its RecordingTimers.
	/// </summary>
	public partial class RadioView : ResourceDictionary
	{
		private const string HomePath = "/broadcast/radio/browse/HomeView";
		/// <summary>The view shown last, shown again after a favourites change.</summary>
		private string basePath = HomePath, navigationUrl = string.Empty;

		public RadioView()
		{
			InitializeComponent();
		}

		private static RTBusinessLogic radioOf(object control)
		{
			return ViewContext.Of<RTBusinessLogic>(control);
		}

		private static List<RTListItem> selectedStations(RTBusinessLogic radio)
		{
			return radio.DataModel.RipDataContext.SelectedItemsForCurrentList.OfType<RTListServerItem>().Cast<RTListItem>().ToList();
		}

		private void navigate(RTBusinessLogic radio, string path, string url)
		{
			if (radio.Navigate(path, url) != null)
			{
				basePath = path;
				navigationUrl = url;
			}
		}

		private void refresh(RTBusinessLogic radio)
		{
			navigate(radio, basePath, navigationUrl);
		}

		/// <summary>
		/// The first time the tab shows, the data model may update its buttons and the home view loads.
		/// </summary>
		private void Radio_Loaded(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			if (radio == null || radio.DataModel.IsMainInit)
				return;
			radio.DataModel.IsMainInit = true;
			navigate(radio, HomePath, string.Empty);
		}

		private void Home_Click(object sender, RoutedEventArgs e)
		{
			navigate(radioOf(sender), HomePath, string.Empty);
		}

		private void NavigateTo_Click(object sender, RoutedEventArgs e)
		{
			RTListItem item = ((FrameworkElement)sender).DataContext as RTListItem;
			if (item != null && item.NavigationUrl != null)
				navigate(radioOf(sender), item.ViewPath ?? basePath, item.NavigationUrl);
		}

		/// <summary>
		/// A label chosen in the list (on Home a genre, a country, a favourite list, the Banned list)
		/// opens its view as NavigateTo_Click does; the stations chosen are what the buttons act on.
		/// </summary>
		private void Stations_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			if (radio == null)
				return;
			RTListLabelItem label = e.AddedItems.Count == 1 ? e.AddedItems[0] as RTListLabelItem : null;
			if (label != null && label.NavigationUrl != null)
			{
				navigate(radio, label.ViewPath ?? basePath, label.NavigationUrl);
				return;
			}
			radio.DataModel.RipDataContext.SetSelectedItems(((ListBox)sender).Items, e.RemovedItems, e.AddedItems);
			radio.ListSelectionChanged();
		}

		private void Listen_Click(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			RTListServerItem station = radio.DataModel.RipDataContext.CurrentSelectedServerItem;
			if (station != null)
				radio.RipperManager.StartPlay(station.StreamItem);
		}

		private void StopListening_Click(object sender, RoutedEventArgs e)
		{
			radioOf(sender).RipperManager.StopPlay();
		}

		private void Record_Click(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			foreach (RTListServerItem station in selectedStations(radio))
				radio.RipperManager.StartItemManual(station.StreamItem, false);
		}

		private void StopRecording_Click(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			foreach (RTListServerItem station in selectedStations(radio))
				radio.RipperManager.StopDownloading(station.StreamItem.StreamUID);
		}

		/// <summary>
		/// Hands the selected stations to a favourites or ban call and shows the view again.
		/// </summary>
		private void onSelectedStations(object sender, Action<RadioFavoritesBusinessLogic, List<RTListItem>> call)
		{
			RTBusinessLogic radio = radioOf(sender);
			call(radio.Favorites, selectedStations(radio));
			refresh(radio);
		}

		private void AddFavorite_Click(object sender, RoutedEventArgs e)
		{
			onSelectedStations(sender, (favorites, stations) => favorites.AddStationsToActiveFavList(stations));
		}

		private void RemoveFavorite_Click(object sender, RoutedEventArgs e)
		{
			onSelectedStations(sender, (favorites, stations) => favorites.RemoveStationsFromActiveList(stations));
		}

		private void Ban_Click(object sender, RoutedEventArgs e)
		{
			onSelectedStations(sender, (favorites, stations) => favorites.AddStationsBlackList(stations));
		}

		private void Unban_Click(object sender, RoutedEventArgs e)
		{
			onSelectedStations(sender, (favorites, stations) => favorites.RemoveStationsFromBlackList(stations));
		}

		private void NewFavList_Click(object sender, RoutedEventArgs e)
		{
			string name = ((FrameworkElement)sender).Tag as string;
			if (!string.IsNullOrEmpty(name))
			{
				radioOf(sender).Favorites.AddFavoriteList(name);
				refresh(radioOf(sender));
			}
		}

		private void ActivateFavList_Click(object sender, RoutedEventArgs e)
		{
			string name = ((FrameworkElement)sender).Tag as string;
			if (!string.IsNullOrEmpty(name))
			{
				radioOf(sender).Favorites.SetActiveFavoriteList(name);
				refresh(radioOf(sender));
			}
		}

		private void DeleteFavList_Click(object sender, RoutedEventArgs e)
		{
			string name = ((FrameworkElement)sender).Tag as string;
			if (!string.IsNullOrEmpty(name))
			{
				radioOf(sender).Favorites.DeleteFavoriteList(name);
				refresh(radioOf(sender));
			}
		}

		/// <summary>
		/// Renames the list named in the first box to the name in the second.
		/// </summary>
		private void RenameFavList_Click(object sender, RoutedEventArgs e)
		{
			Button rename = (Button)sender;
			string name = rename.Tag as string, newName = rename.CommandParameter as string;
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(newName))
			{
				radioOf(sender).Favorites.RenameFavoriteList(name, newName);
				refresh(radioOf(sender));
			}
		}

		/// <summary>
		/// Plans a recording of the selected station between the two times typed (a time of today
		/// or a date and time); the scheduler starts and stops it.
		/// </summary>
		private void PlanRecording_Click(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			RTListServerItem station = radio.DataModel.RipDataContext.CurrentSelectedServerItem;
			Button plan = (Button)sender;
			DateTime start, end;
			if (station != null && DateTime.TryParse(plan.Tag as string, out start) && DateTime.TryParse(plan.CommandParameter as string, out end))
				radio.RecordingTimers.Add(new RecordingTimerJob(station.StreamItem, start, end, station.Name));
		}

		/// <summary>
		/// Records every playable station of the view as the room allows; the job section follows
		/// it as UpdateUIHelperOnStopAutomatic undoes it.
		/// </summary>
		private void StartAutomatic_Click(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			radio.RipperManager.StartAutomatic(radio.DataModel.RipDataContext.TheList.OfType<RTListServerItem>().Where(station => station.IsValidStream).Select(station => station.StreamItem).ToList());
			radio.DataModel.JobLimitDataModel.IsMassRippingActive = true;
			radio.DataModel.JobLimitDataModel.UpdateJobSectionStatus();
		}

		private void StopAutomatic_Click(object sender, RoutedEventArgs e)
		{
			radioOf(sender).RipperManager.StopAutomatic();
		}

		/// <summary>
		/// The job lists exist once the data model has its texts (this dictionary) and has loaded
		/// them; the list of job types is read then.
		/// </summary>
		private void JobTypes_Loaded(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			if (radio == null)
				return;
			JobLimitDataModel jobs = radio.DataModel.JobLimitDataModel;
			if (jobs.JobTypesDisplayList == null)
			{
				JobLimitDataModel.Resources = this;
				jobs.LoadResources(radio.ManagedRadioBussinessLogic);
			}
			ComboBox types = (ComboBox)sender;
			types.ItemsSource = jobs.JobTypesDisplayList;
			types.SelectedItem = jobs.CurrentJobTypeItem;
		}

		// The choices are written only when one is made: a list that changes under a box clears
		// its selection, which must not clear the data model's.
		private void JobType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 1)
				radioOf(sender).DataModel.JobLimitDataModel.CurrentJobTypeItem = (JobItemType)e.AddedItems[0];
		}

		private void JobData_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 1)
				radioOf(sender).DataModel.JobLimitDataModel.CurrentJobDataItem = (JobItemData)e.AddedItems[0];
		}

		private void JobMinute_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count == 1)
				radioOf(sender).DataModel.JobLimitDataModel.CurrentJobDataMinuteItem = (JobItemData)e.AddedItems[0];
		}

		private void StartJob_Click(object sender, RoutedEventArgs e)
		{
			RTBusinessLogic radio = radioOf(sender);
			JobLimitDataModel jobs = radio.DataModel.JobLimitDataModel;
			if (jobs.CurrentJobTypeItem == null || jobs.CurrentJobDataItem == null)
				return;
			jobs.SaveToCfg();
			radio.JobLimits.StartJob();
		}

		private void StopJob_Click(object sender, RoutedEventArgs e)
		{
			radioOf(sender).JobLimits.StopJob();
		}
	}
}
