/*
 * Reports whether an automatic update check is due: never for Elvelix builds, otherwise only when
 * the updater is installed and more than the configured span has passed.
 */
using ElreVel.UI.WPF.MVVM;
using PrintHub.Model;
using PrintHub.Properties;
using System;

namespace PrintHub.ViewModel
{
	public class UpdateCheck : ICheckUpdates
	{
		public bool ShouldCheckForUpdates
		{
			get
			{
				// Elvelix builds never check for updates automatically.
				if(App.Oem == PrintHubOem.Elvelix)
				{
					return false;
				}
				else
				{
					DateTime lastUpdateCheck = Settings.Default.LastUpdateCheck;
					TimeSpan updateCheckSpan = Settings.Default.UpdateCheckSpan;
					return DateTime.Now - lastUpdateCheck > updateCheckSpan && Updater.UpdaterInstalled;
				}
			}
		}
	}
}
