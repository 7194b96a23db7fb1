using System;
using BelsaTra.Utils;
using Microsoft.Win32;

namespace Utils
{
	/// <summary>
	/// Looks for settings an older generation of the program left in the registry
	/// (Software\BelsaTra\Tormera_&lt;generation&gt; of the user or of the machine).
	/// </summary>
	public static class PreviousVersionHelper
	{
		public static bool IsThere_Any_TormeraVersionInstalled()
		{
			string current = "Tormera_" + GenUtils.GetVelraTixGeneration();
			foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
			{
				try
				{
					using (RegistryKey company = root.OpenSubKey(@"Software\BelsaTra"))
					{
						if (company == null)
							continue;
						foreach (string name in company.GetSubKeyNames())
						{
							if (name.StartsWith("Tormera", StringComparison.OrdinalIgnoreCase) && !name.Equals(current, StringComparison.OrdinalIgnoreCase))
								return true;
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Instance().WriteLog(LogLevels.ERROR, "PreviousVersionHelper: " + ex.Message);
				}
			}
			return false;
		}
	}
}
