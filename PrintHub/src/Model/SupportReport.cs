/*
 * Builds a support zip at directory/fileName holding every .log file in LogFolder, if that folder
 * exists, then Settings.txt with the report time and each setting sorted by name, then Crash.txt
 * when a crash is given. LogFolder must be set first, as App does at startup, or the zip holds no
 * logs.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PrintHub.Properties;
using PrintHub.ViewModel;

namespace PrintHub.Model
{
    /// <summary>
    /// Writes a zip for support: the log files, the settings and, after a crash, what happened.
    /// </summary>
    public static class SupportReport
    {
        /// <summary>
        /// The folder of the program's log files, set when the trace is set up.
        /// </summary>
        public static string LogFolder { get; set; }

        public static void SaveReport(string directory, string fileName, DateTime time, CrashReportViewModel crash)
        {
            var path = Path.Combine(directory, fileName);
            // A report saved over an existing one replaces it.
            File.Delete(path);
            // Create mode makes the file with CreateNew and throws if it already exists, which is
            // why the delete comes first.
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                if (LogFolder != null && Directory.Exists(LogFolder))
                {
                    foreach (var log in Directory.GetFiles(LogFolder, "*.log"))
                    {
                        // FileShare.ReadWrite lets a log be copied while the trace still holds it
                        // open for writing.
                        using (var source = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var entry = zip.CreateEntry(Path.GetFileName(log)).Open())
                            source.CopyTo(entry);
                    }
                }

                var settings = new StringBuilder($"Report time: {time:O}{Environment.NewLine}");
                foreach (var property in Settings.Default.Properties.Cast<SettingsProperty>().OrderBy(p => p.Name))
                    settings.AppendLine($"{property.Name}: {Settings.Default[property.Name]}");
                WriteEntry(zip, "Settings.txt", settings.ToString());

                if (crash != null)
                {
                    WriteEntry(zip, "Crash.txt", $"Time: {crash.CrashTime:O}{Environment.NewLine}Message: {crash.Message}{Environment.NewLine}" +
                                                 $"Steps: {crash.Steps}{Environment.NewLine}StackTrace: {crash.StackTrace}");
                }
            }
        }

        private static void WriteEntry(ZipArchive zip, string name, string text)
        {
            // In Create mode only one entry may be open at a time. Disposing the writer flushes
            // the text and closes the entry before the next one is made.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                writer.Write(text);
        }
    }
}
