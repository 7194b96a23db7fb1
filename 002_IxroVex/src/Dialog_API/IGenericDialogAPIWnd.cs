using System;
using System.Windows;
using ManagedInterfaces;

namespace Dialog_API
{
	/// <summary>
	/// The window that shows a custom dialog's web page, with an optional header (caption, close
	/// button) and footer (licence entry).
	/// </summary>
	public interface IGenericDialogAPIWnd
	{
		Window GetTheWindow();

		void SetCaption(string caption);

		void SetCloseButtonText(string text);

		void SetChildVisibilities(Visibility header, Visibility footer);

		void SetWebBrowserURL(Uri url);

		void SetLicenseManager(ILicenseManager licenseManager);

		void SetConfig(ITormeraConfig config);

		/// <summary>
		/// How long the window stays open (null: until the user closes it).
		/// </summary>
		void SetDialogTiming(DialogTimingStay stay);
	}
}
