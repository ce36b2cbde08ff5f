using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace ElreVel.Logging
{
    /// <summary>
    ///     Handles the logging
    /// </summary>
    /// <remarks>
    ///     Already has AutoFlush turned on
    ///     We just derive to overcome some limitations in the Delimited Trace listener
    /// </remarks>
    public class MyTraceListener : DelimitedListTraceListener
    {
        /// <summary>
        /// The two strings are concatenated directly, so sLogPath must end with a directory
        /// separator or the file lands beside the folder.
        /// </summary>
        public MyTraceListener(string sLogPath, string sFile, bool zipArchive = true) : base(sLogPath + sFile)
        {
            // constructor with super class
            LogPath = sLogPath;
            LogFile = sLogPath + sFile;
            ZipArchive = zipArchive;
        }

        private string LogFile { get; }

        private string LogPath { get; }

        private bool ZipArchive { get; }

        /// <summary>
        /// Compared against the file length divided by 1024, so the default allows about 2 MB
        /// before archiving.
        /// </summary>
        public int MaxLength { get; set; } = 2048; // in KB

        private object LogLock { get; } = new object();

        /// <summary>
        ///     TraceEvent override so we can establish the formatting we want
        /// </summary>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id,
            string message)
        {
            // Writeline(string) doesn't include the date, but all the trace events do
            WriteLine(string.Format("{0:MM/dd HH:mm:ss.fffffff}; {1};{2};{3}; {4}", DateTime.Now, source,
                eventType.ToString(), id, message));
        }

        /// <summary>
        ///     Write a line to the log trace file
        /// </summary>
        /// <param name="message">Message to write to log</param>
        public override void WriteLine(string message)
        {
            // The size check, archive and write must happen as one step, or two threads could both
            // archive the same file or write into it mid-truncate.
            lock (LogLock)
            {
                var logFile = new FileInfo(LogFile);

                if (!logFile.Exists)
                {
                    // A missing file would make Length throw, so an empty one is created first and
                    // Refresh reloads the cached size.
                    logFile.Create().Close();
                    logFile.Refresh();
                }

                // Integer division: a 2,098,175-byte file gives 2048 and is not yet archived;
                // 2,098,176 bytes gives 2049 and is.
                if (logFile.Length/1024 > MaxLength)
                {
                    // The listener's writer is closed so the file can be read and truncated; the
                    // following base.WriteLine reopens it.
                    Close();
                    ArchiveLogFile(logFile);
                }

                try
                {
                    // A failed write is swallowed so logging never throws into the caller.
                    base.WriteLine(message);
                }
                catch (Exception)
                {
                    // ignored
                }
            } // locked
        }

        /// <summary>
        ///     Archive the log file and clear it
        /// </summary>
        /// <param name="logFile">Log file to archive</param>
        private void ArchiveLogFile(FileInfo logFile)
        {
            try
            {
                // Slashes and colons cannot appear in file names, so the invariant date such as
                // 05/14/2024 10:03:07 becomes 05-14-2024 10;03;07.
                var datePart = DateTime.Now.ToString(CultureInfo.InvariantCulture).Replace('/', '-').Replace(':', ';');
                var archiveName = LogPath + datePart;
                if (ZipArchive)
                {
                    archiveName += ".zip";

                    // The name has one-second resolution; a second rollover within the same second
                    // keeps the existing zip, and the log is neither archived nor truncated.
                    if (File.Exists(archiveName))
                    {
                        return;
                    }

                    using (var zip = ZipFile.Open(archiveName, ZipArchiveMode.Create))
                    {
                        zip.CreateEntryFromFile(logFile.FullName, "PrintHub.log");
                    }
                }
                else
                {
                    // Without zipping, the log is copied under the archive name; a copy that
                    // fails leaves the log untruncated.
                    archiveName += ".log";
                    File.Copy(logFile.FullName, archiveName);
                }

                // Clear out the current log, but do not delete it, because we will have 
                // two streams open, one for reading and one for writing. Another more subtle
                // approach would be to create another stream and move the contents over
                // leaving the tail, bit that is overkill
                logFile.Open(FileMode.Truncate, FileAccess.Write, FileShare.Read).Close();
            }
            catch (UnauthorizedAccessException)
            {
                // Do nothing - primarilly to stop crash on deleting/moving the logfile
            }
            catch (IOException)
            {
                // Do nothing - primarilly to stop crash on deleting/moving the logfile    
            }
        }
    }
}
