using System;
using System.Diagnostics;
using System.IO;

namespace BelsaTra.Utils
{
	/// <summary>
	/// Starts the one-click update the dialog server offers: the updater installed beside the
	/// program takes over once the program has closed.
	/// </summary>
	public class EasyUpdateHelper
	{
		public static EasyUpdateHelper Instance { get; } = new EasyUpdateHelper();

		private const string UpdaterFileName = "TormeraUpdate.exe";

		/// <summary>
		/// False when the updater is missing or does not start; the caller closes the program on true.
		/// </summary>
		public bool RunUpdate()
		{
			string updater = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpdaterFileName);
			if (!File.Exists(updater))
			{
				Logger.Instance().WriteLog(LogLevels.l_ERR, "EasyUpdate: " + updater + " not found.");
				return false;
			}
			try
			{
				return Process.Start(updater) != null;
			}
			catch (Exception ex)
			{
				Logger.Instance().WriteLog(LogLevels.l_ERR, "EasyUpdate failed to start: " + ex.Message);
				return false;
			}
		}
	}
}
