using System;
using System.Diagnostics;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using IxroVex.JobLimits;
using log4net;
using ManagedConfig;
using ManagedInterfaces;
using Microsoft.Win32;

namespace Wishlist
{
	/// <summary>
	/// The wishes tab's logic with its dialogs, the community upload and the local fulfilment.
	/// It selects the wishlist used last once the lists are loaded.
	/// </summary>
	public class WishesTabBusinessLogic : WishesTabBusinessLogicBase
	{
		const string FileFilter = "Wishlist (*.xml)|*.xml|All files (*.*)|*.*";
		static ILog logger = LogManager.GetLogger("Wishlists");

		public WishesTabBusinessLogic(ITormeraInterfaces ai, WishesTabDataModel dm, WishesList wishesList, WishlistJobLimitsDataModel jldm, string defaultWishlistName)
			: base(ai, dm, wishesList, jldm, defaultWishlistName)
		{
			uploadedWishlistName = defaultWishlistName;
			tryToSelectWishlistFromRegistryOrFirstOne();
		}

		public override void OpenCommunityUrl()
		{
			Process.Start(CMusicFinderConfig.Instance.WishCommunityUrl);
		}

		/// <summary>
		/// No search plugins come with this build, so there are none to count or select.
		/// </summary>
		public override void getPluginsNumber(out int allPlugins, out int checkedPlugins)
		{
			allPlugins = 0;
			checkedPlugins = 0;
		}

		public override void selectAllPlugins()
		{
		}

		/// <summary>
		/// Counts start afresh; then the radio hunt and the web load start as the user enabled
		/// them. True when either runs.
		/// </summary>
		protected override bool startMusicFinder_OLD_LOCAL_IMPLEMENTATION()
		{
			if (DataModel.isFulfillingInProgress_OLD_IMPLEMENTATION())
				return false;

			resetCurrentWishlist();
			bool hunting = CMusicFinderConfig.Instance.RadioWishHunting && start_WishHunting();
			bool loading = IsWebWishHuntingEnabledByUser() && start_Autoload();
			return hunting || loading;
		}

		/// <summary>
		/// Posts the file to the community address; a failure is logged.
		/// </summary>
		protected override bool uploadWishesFileToCommunity(string filePath)
		{
			try
			{
				using (var client = new WebClient())
					client.UploadFile(CMusicFinderConfig.Instance.WishCommunityUrl, filePath);
				return true;
			}
			catch (Exception e)
			{
				logger.Error("Cannot upload wishlist file: " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Asks for a name; null when the user cancels.
		/// </summary>
		protected override string provideWishlistName(string dialogTitle)
		{
			var name = new TextBox { Margin = new Thickness(8), MinWidth = 240 };
			var ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
			var panel = new StackPanel();
			panel.Children.Add(name);
			panel.Children.Add(ok);
			var dialog = new Window { Title = dialogTitle, Content = panel, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow };
			ok.Click += (sender, e) => dialog.DialogResult = true;
			name.Focus();
			return dialog.ShowDialog() == true ? name.Text.Trim() : null;
		}

		/// <summary>
		/// The chosen path, or null when the user cancels.
		/// </summary>
		public override string openSaveWishlistAsDialog(string wishlistName)
		{
			var dialog = new SaveFileDialog { FileName = wishlistName, DefaultExt = ".xml", Filter = FileFilter };
			return dialog.ShowDialog() == true ? dialog.FileName : null;
		}

		/// <summary>
		/// Imports the chosen file as a new wishlist, which is then selected.
		/// </summary>
		public override void openWishlistFromLocalStorage()
		{
			var dialog = new OpenFileDialog { Filter = FileFilter };
			if (dialog.ShowDialog() == true)
				importWishlistFromFile(dialog.FileName, null, true, false);
		}
	}
}
