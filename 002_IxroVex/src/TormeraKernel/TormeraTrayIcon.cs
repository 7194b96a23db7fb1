using System;
using System.Drawing;
using System.Windows.Forms;
using IxroVex;
using ManagedInterfaces;

namespace TormeraKernel
{
	/// <summary>
	/// The program's icon in the notification area while the window is minimised there; a click
	/// brings the window back.
	/// </summary>
	public class TormeraTrayIcon : ITormeraTrayIcon
	{
		private readonly NotifyIcon notifyIcon = new NotifyIcon();

		public TormeraTrayIcon()
		{
			notifyIcon.Text = "Tormera";
			notifyIcon.Icon = Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly()?.Location ?? Application.ExecutablePath);
			notifyIcon.Click += (s, e) =>
			{
				Hide();
				MainWndCommands.Instance.Activate();
			};
		}

		public void Show()
		{
			notifyIcon.Visible = true;
		}

		public void Hide()
		{
			notifyIcon.Visible = false;
		}
	}
}
