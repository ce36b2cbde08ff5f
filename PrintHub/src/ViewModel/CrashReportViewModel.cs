/*
 * Holds the state of a crash dialog: the exception, the target folder and a UTC timestamp taken
 * when the view model is constructed. It exposes the message, the stack trace and user-entered
 * Steps for binding. SaveReport writes a zip named after that timestamp into the crash folder and
 * passes this view model to the report writer.
 */
using System;
using ElreVel.UI.WPF;
using ElreVel.Logging;
using PrintHub.Model;

namespace PrintHub.ViewModel
{
   public class CrashReportViewModel : ViewModelBase
   {
      private bool _showReport = false;
      private string _steps = "";

      public CrashReportViewModel(Exception e, string crashFolder)
      {
         CrashException = e;
         CrashFolder = crashFolder;
         // The time is fixed at construction in UTC, so the file name and the report both reflect
         // when the dialog was created, not when it was saved.
         CrashTime = DateTime.Now.ToUniversalTime();
      }

      public Exception CrashException { get; }

      public DateTime CrashTime { get; }

      public string Message => CrashException.Message;

      public bool ShowReport
      {
         get { return _showReport; }
         set
         {
            if (_showReport != value)
            {
               _showReport = value;
               OnPropertyChanged();
            }
         }
      }

      public string StackTrace => CrashException.StackTrace;

      public string Steps
      {
         get { return _steps; }
         set
         {
            if (_steps != value)
            {
               _steps = value;
               OnPropertyChanged();
            }
         }
      }

      private string CrashFolder { get; }

      public void SaveReport()
      {
         // Fields are day, month, year, minute, hour, second, padded. For example 5 Mar 2024
         // 14:07:09 gives Crash_05032024071409.zip, so crashes in different seconds get
         // different names.
         var zipName = String.Format("Crash_{0:D2}{1:D2}{2}{3:D2}{4:D2}{5:D2}.zip", CrashTime.Day, CrashTime.Month, CrashTime.Year, CrashTime.Minute, CrashTime.Hour, CrashTime.Second);
         SupportReport.SaveReport(CrashFolder, zipName, CrashTime, this);
      }
   }
}
