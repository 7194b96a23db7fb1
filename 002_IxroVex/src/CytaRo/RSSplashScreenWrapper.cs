using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxroVex;

namespace CytaRo
{
	/// <summary>
	/// The start-up splash: a borderless window with the splash image and two lines of text.
	/// </summary>
	public class RSSplashScreenWrapper : IRSSplashScreen
	{
		private Window window;
		private TextBlock text;
		private TextBlock subText;
		private uint idMessageToBroadcast;

		public void splashCreate(string imagePath, bool showSplashScreen)
		{
			text = new TextBlock() { FontSize = 16, Margin = new Thickness(12, 12, 12, 0) };
			subText = new TextBlock() { Margin = new Thickness(12, 4, 12, 12) };
			StackPanel panel = new StackPanel();
			if (System.IO.File.Exists(imagePath))
				panel.Children.Add(new Image() { Source = new BitmapImage(new Uri(imagePath)), Stretch = Stretch.None });
			panel.Children.Add(text);
			panel.Children.Add(subText);
			window = new Window() { WindowStyle = WindowStyle.None, ResizeMode = ResizeMode.NoResize, SizeToContent = SizeToContent.WidthAndHeight,
									WindowStartupLocation = WindowStartupLocation.CenterScreen, ShowInTaskbar = false, Topmost = true, Content = panel };
			if (showSplashScreen)
				window.Show();
		}

		/// <summary>
		/// False when there was no splash screen.
		/// </summary>
		public bool splashDestroy()
		{
			if (window == null)
				return false;
			window.Close();
			window = null;
			return true;
		}

		/// <summary>
		/// The window message other programs are sent when the splash goes (kept for the caller).
		/// </summary>
		public void setIdMessageToBroadcast(uint id)
		{
			idMessageToBroadcast = id;
		}

		public void splashText(string newText)
		{
			if (text != null)
				text.Text = newText;
		}

		public void splashSubText(string newText)
		{
			if (subText != null)
				subText.Text = newText;
		}
	}
}
