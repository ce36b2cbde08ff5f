namespace PrintHub.Model
{
    using System.Diagnostics;
    using System.IO;
    using PrintHub.ViewModel;
    using ElreVel.Logging;
    using System;
    using System.Windows;

    /// <summary>
    /// Updater logic
    /// </summary>
    public static class Updater
    {
        /// <summary>
        /// Gets or sets the trace handler
        /// </summary>
        public static ITrace Trace = TracerST.Instance;

        /// <summary>
        /// Gets a value indicating whether the updater is installed
        /// </summary>
        public static bool UpdaterInstalled
        {
            get { return File.Exists(UpdaterLocation); }
        }

        /// <summary>
        /// Gets the location of the updater exe path
        /// </summary>
        public static string UpdaterLocation
        {
            // Resolved against the folder of the executable, not the current working directory.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\Torlafen Updater\TorlafenUpdater.exe"); }
        }

        /// <summary>
        /// Checks if there are any updates for a specific priority version
        /// </summary>
        /// <returns>
        /// The state of the updater.
        /// </returns>
        public static UpdateState CheckForUpdates(VersionPriority priority, string language)
        {
            if (!UpdaterInstalled)
            {
                throw new InvalidOperationException("Updater is not installed on this machine");
            }

            Trace.Info("[START] Starting Updater application.");
            // The priority is put into the command line through its ToString, so an enum value
            // appears by name; the language is appended unquoted, so a value with spaces splits
            // into more arguments.
            using var res = Process.Start(UpdaterLocation, "-quick version=" + priority + " language=" + language);
            if (res != null)
            {
                // Blocks the calling thread until the updater exits, so calling this on the UI
                // thread freezes the window for the whole check.
                res.WaitForExit();
                Trace.Info(string.Format("[RESULT] Updater Process returned with ExitCode: {0}", res.ExitCode));
                switch (res.ExitCode)
                {
                    // Exit code 0 counts as failure here, not success; only 1 and 2 carry a
                    // meaning, and any other code is also treated as failure.
                    case 0:
                        return UpdateState.UpdateFailed;
                    case 1:
                        return UpdateState.NoUpdates;
                    case 2:
                        return UpdateState.UpdatesFound;
                    default:
                        return UpdateState.UpdateFailed;
                }
            }
            else
            {
                // Process.Start returns null when no new process was started, and this is reported
                // as a failed check rather than thrown.
                return UpdateState.UpdateFailed;
            }
        }

        /// <summary>
        /// Launches the updater application
        /// </summary>
        public static void LaunchUpdater(VersionPriority priority, string language)
        {
            if (!UpdaterInstalled)
            {
                throw new InvalidOperationException("Updater is not installed on this machine");
            }

            Trace.Info("[END] Shutdown Application to Launch Updater.");
            // Shutdown only requests the end of the application, so the code below still runs and
            // starts the updater afterwards.
            Application.Current.Shutdown();

            var start = new ProcessStartInfo
                            {
                                FileName = UpdaterLocation,
                                Arguments = "version=" + priority + " language=" + language,
                                Verb = "runas"
                            };

            var updateRunner = new Process { StartInfo = start };
            Trace.Info("[START] Start Update Application.");
            updateRunner.Start();
        }
    }
}
