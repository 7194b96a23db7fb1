using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BelsaTra.RSControls;
using BelsaTra.Utils;
using ManagedInterfaces;

namespace Dialog_API
{
	/// <summary>
	/// The custom dialog of the Dialog API: a web page with a header (caption, close button) and a
	/// footer (licence entry) the dialog description shows or hides. Placed by the dialog manager
	/// once loaded; a timed stay closes it by itself.
	/// </summary>
	public class GenericDialogAPIWnd : WPFWindow, IGenericDialogAPIWnd
	{
		private readonly DialogSize size;
		private readonly DialogPos pos;
		private readonly bool isFrameless;
		private readonly TextBlock caption = new TextBlock { Margin = new Thickness(8, 4, 8, 4), FontWeight = FontWeights.Bold };
		private readonly Button closeButton = new Button { Content = "X", Margin = new Thickness(4), Padding = new Thickness(8, 0, 8, 0) };
		private readonly Button licenseButton = new Button { Content = "Enter licence", Margin = new Thickness(4), Padding = new Thickness(8, 0, 8, 0) };
		private readonly DockPanel header = new DockPanel();
		private readonly StackPanel footer = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
		private readonly WebBrowser browser = new WebBrowser();
		private readonly DispatcherTimer stayTimer = new DispatcherTimer();
		private ILicenseManager licenseManager;
		private ITormeraConfig config;
		private DialogTimingStay stay;

		public GenericDialogAPIWnd(DialogSize size, DialogPos pos, bool isFrameless)
		{
			this.size = size;
			this.pos = pos;
			this.isFrameless = isFrameless;
			Width = 640;
			Height = 480;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;

			DockPanel.SetDock(closeButton, Dock.Right);
			header.Children.Add(closeButton);
			header.Children.Add(caption);
			footer.Children.Add(licenseButton);
			DockPanel.SetDock(header, Dock.Top);
			DockPanel.SetDock(footer, Dock.Bottom);
			DockPanel root = new DockPanel();
			root.Children.Add(header);
			root.Children.Add(footer);
			root.Children.Add(browser);
			Content = root;

			closeButton.Click += (s, e) => Close();
			licenseButton.Click += (s, e) =>
			{
				// Closed first, so the licence dialog never shows over this one.
				Close();
				if (licenseManager != null)
				{
					licenseManager.openEditLicenseDlg(null);
				}
			};
			stayTimer.Tick += (s, e) => Close();
			Loaded += (s, e) =>
			{
				DialogAPI.Instance.DoProprietaryWindowPositioning(this, this.size, this.pos, this.isFrameless);
				StartStay();
			};
			Closed += (s, e) =>
			{
				stayTimer.Stop();
				UserActivityDetector.Instance.OnUserActivity -= OnUserActivity;
			};
		}

		public Window GetTheWindow()
		{
			return this;
		}

		public void SetCaption(string caption)
		{
			Title = caption;
			this.caption.Text = caption;
		}

		public void SetCloseButtonText(string text)
		{
			closeButton.Content = text;
		}

		public void SetChildVisibilities(Visibility header, Visibility footer)
		{
			this.header.Visibility = header;
			this.footer.Visibility = footer;
		}

		public void SetWebBrowserURL(Uri url)
		{
			browser.Navigate(url);
		}

		public void SetLicenseManager(ILicenseManager licenseManager)
		{
			this.licenseManager = licenseManager;
		}

		public void SetConfig(ITormeraConfig config)
		{
			this.config = config;
		}

		public void SetDialogTiming(DialogTimingStay stay)
		{
			this.stay = stay;
		}

		/// <summary>
		/// countdown: closes duration seconds after showing; countdown_after_activity: the countdown
		/// starts at the user's first input; countdown_after_inactivity: each input starts it anew,
		/// so it closes once the user has been idle that long. forever (or no timing) stays.
		/// </summary>
		private void StartStay()
		{
			if (stay == null || stay.duration <= 0 || stay.type == (int)eDialogTimingStay_Type.forever)
			{
				return;
			}
			stayTimer.Interval = TimeSpan.FromSeconds(stay.duration);
			if (stay.type == (int)eDialogTimingStay_Type.countdown)
			{
				stayTimer.Start();
			}
			else
			{
				UserActivityDetector.Instance.OnUserActivity += OnUserActivity;
			}
		}

		private void OnUserActivity()
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if (stay.type == (int)eDialogTimingStay_Type.countdown_after_activity)
				{
					UserActivityDetector.Instance.OnUserActivity -= OnUserActivity;
				}
				stayTimer.Stop();
				stayTimer.Start();
			}));
		}
	}
}
