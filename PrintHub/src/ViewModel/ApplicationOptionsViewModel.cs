/*
 * Backs the application options screen: most setting properties read and write the shared
 * persisted settings object, log the old and new value, and only some of them raise change
 * notification. The update checks run the updater query on a worker thread and feed the result
 * into LastUpdateState, whose setter derives UpdatesAvailable and UpdateCheckFailed from it. The
 * support report flow asks for a zip location, writes the report there and opens the containing
 * folder. Setting changes stay in memory until CommitChanges saves them, and LaunchUpdater calls
 * CommitChanges before handing over to the updater.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Win32;
using ElreVel.Logging;
using ElreVel.UI.WPF;
using ElreVel.UI.WPF.Command;
using ElreVel.UI.WPF.MVVM;
using PrintHub.Model;
using PrintHub.Model.Instructions;
using PrintHub.Properties;

namespace PrintHub.ViewModel
{
   public class ApplicationOptionsViewModel : ViewModelBase
   {
      /// <summary>
      /// Chains to the main constructor with a default TemplatedInteractionService, so both
      /// constructors run the same setup.
      /// </summary>
      public ApplicationOptionsViewModel()
         : this(new TemplatedInteractionService())
      {
      }

      private readonly ITrace _trace = TracerST.Instance;
      /// <summary>
      /// Holds the enum's default value until the constructor or an update check assigns a state
      /// through the LastUpdateState setter.
      /// </summary>
      private UpdateState _lastUpdateState;
      private bool _updatesAvailable;

      public List<CurrencyInfo> CurrencySymbols { get; } = CurrencyInfo.GetCurrencies();

      public ApplicationOptionsViewModel(IInteractionService interaction)
      {
         Interaction = interaction;

         // Filled once here, and GetCultures probes every culture the runtime knows, so languages
         // added later are not picked up by this instance.
         Languages = GetCultures();
         // Both check commands and the launch command can execute only while
         // Model.Updater.UpdaterInstalled is true.
         CheckUpdatesCommand = new AwaitableDelegateCommand(CheckForUpdates, () => Model.Updater.UpdaterInstalled);
         CheckAlphaUpdatesCommand = new AwaitableDelegateCommand(CheckAlphaUpdates, () => Model.Updater.UpdaterInstalled);
         LaunchUpdaterCommand = new RelayCommand(obj => LaunchUpdater(), obj => Model.Updater.UpdaterInstalled);
         GenerateSupportReportCommand = new RelayCommand(obj => GenerateSupportReport());
         // Assigned through the setter so that both derived flags are cleared along with the
         // state.
         if (!Model.Updater.UpdaterInstalled)
            LastUpdateState = UpdateState.UpdaterMissing;
      }

      public IAsyncCommand CheckAlphaUpdatesCommand { get; }

      public IAsyncCommand CheckUpdatesCommand { get; }

      public ICommand LaunchUpdaterCommand { get; }

      public ICommand GenerateSupportReportCommand { get; }

      private IInteractionService Interaction { get; }

      private void GenerateSupportReport()
      {
         // The folder used last time is created if it is missing, so the dialog can open in it.
         var initialDirectory = Settings.SaveLocations.SupportReportLocation;
         if (!Directory.Exists(initialDirectory))
         {
            Directory.CreateDirectory(initialDirectory);
         }
         FileDialog fileDialog = new SaveFileDialog
         {
            InitialDirectory = initialDirectory,
            FileName = "SupportReport",
            Filter = "Zip (*.zip)|*.zip",
            AddExtension = true
         };
         // The busy cursor stays on while the dialog is open, and it is reset below whether the
         // user saves or cancels.
         Interaction.CursorBusy();
         if (fileDialog.ShowDialog() == true)
         {
            // GenerateReport also stores the chosen folder as the new SupportReportLocation and
            // switches the cursor itself.
            GenerateReport(Path.GetDirectoryName(fileDialog.FileName), Path.GetFileName(fileDialog.FileName));

            // Passing a directory path to Process.Start opens that folder in the shell, so the
            // user lands next to the new zip.
            Process.Start(Path.GetDirectoryName(fileDialog.FileName));
         }
         Interaction.CursorNormal();
      }


      public bool CheckForBetaUpdates
      {
         get { return Settings.BetaUpdates; }
         set
         {
            if (CheckForBetaUpdates != value)
            {
               _trace.Info($"[CHANGE] Check For Beta Updates - old: {CheckForBetaUpdates} new: {value}");
               // Only switching beta updates on asks for confirmation; switching off is applied at
               // once. If the user declines, the setting keeps its old value and no notification
               // is raised.
               if (value && !Interaction.ShowConfirmBox(Resources.BetaConfirmShort, Resources.BetaConfirm))
                  return;

               Settings.BetaUpdates = value;
               OnPropertyChanged();
            }
         }
      }

      /// <summary>
      /// Like DaysBetweenUpdates, GeneratePrinterXML and LaunchMinimizedFromPrint, this setter
      /// writes the setting and logs it but raises no property change.
      /// </summary>
      public bool CloseAfterPrintComplete
      {
         get { return Settings.ShutDownAfterPrinting; }
         set
         {
            if (CloseAfterPrintComplete != value)
            {
               _trace.Info($"[CHANGE] Close After Print - old: {CloseAfterPrintComplete} new: {value}");

               Settings.ShutDownAfterPrinting = value;
            }
         }
      }

      public int DaysBetweenUpdates
      {
         // Reads only the whole days of the stored span, for example 36 hours reads as 1, while
         // the setter always stores whole days.
         get { return Settings.UpdateCheckSpan.Days; }
         set
         {
            if (DaysBetweenUpdates != value)
            {
               _trace.Info($"[CHANGE] Days Between Updates - old: {DaysBetweenUpdates} new: {value}");
               
               Settings.UpdateCheckSpan = TimeSpan.FromDays(value);
            }
         }
      }

      public bool GeneratePrinterXML
      {
         get { return Settings.GeneratePrinterStatusXML; }
         set
         {
            if (GeneratePrinterXML != value)
            {
               _trace.Info($"[CHANGE] Generate Printer XML - old: {GeneratePrinterXML}. new: {value}.");
               Settings.GeneratePrinterStatusXML = value;
            }
         }
      }

      public IList<CultureInfo> Languages { get; }

      public UpdateState LastUpdateState
      {
         get { return _lastUpdateState; }
         set
         {
            if (LastUpdateState != value)
            {
               _trace.Info($"[CHANGE] Last Update State - old: {LastUpdateState} new: {value}");

               _lastUpdateState = value;
               // Maps each state to the two flags: only UpdatesFound sets UpdatesAvailable, and
               // only UpdateFailed sets UpdateCheckFailed. An unknown value throws after the
               // backing field has already been assigned.
               switch (LastUpdateState)
               {
                  case UpdateState.None:
                  case UpdateState.Checking:
                  case UpdateState.CheckingAlpha:
                  case UpdateState.NoUpdates:
                  case UpdateState.UpdaterMissing:
                     UpdatesAvailable = false;
                     UpdateCheckFailed = false;
                     break;
                  case UpdateState.UpdateFailed:
                     UpdatesAvailable = false;
                     UpdateCheckFailed = true;
                     break;
                  case UpdateState.UpdatesFound:
                     UpdatesAvailable = true;
                     UpdateCheckFailed = false;
                     break;
                  default:
                     throw new ArgumentOutOfRangeException();
               }
               // Raised after both flags are set, so a listener reading them on this notification
               // sees values that match the new state.
               OnPropertyChanged();
            }
         }
      }
      public bool LaunchMinimizedFromPrint
      {
         get { return Settings.LaunchMinimizedDuringPrint; }
         set
         {
            if (LaunchMinimizedFromPrint != value)
            {
               _trace.Info($"[CHANGE] Launch Minimized During Web - old: {LaunchMinimizedFromPrint} new: {value}");

               Settings.LaunchMinimizedDuringPrint = value;
            }
         }
      }

      /// <summary>
      /// Has no setter; its notification is raised by the UpdatesAvailable setter.
      /// </summary>
      public bool NoUpdatesAvailable => !UpdatesAvailable;

      public CurrencyInfo SelectedCurrency
      {
         // Each read builds a new CurrencyInfo from the stored culture name, which is why the
         // setter compares with Equals.
         get { return new CurrencyInfo(new CultureInfo(Settings.Default.UICurrencyCulture)); }
         set
         {
            if (!SelectedCurrency.Equals(value))
            {
               _trace.Info("[CHANGE] UI Currency - old: " + SelectedCurrency.CurrencySymbol + " new: " + value.CurrencySymbol);

               Settings.Default.UICurrencyCulture = value.AssociatedCulture.Name;
               OnPropertyChanged();
            }
         }
      }

      public CultureInfo SelectedLanguage
      {
         get { return new CultureInfo(Settings.Language); }
         set
         {
            if (SelectedLanguage != value)
            {
               _trace.Info("[CHANGE] Selected Language - old: " + Settings.Language + " new: " + value.Name);

               Settings.Language = value.Name;
               OnPropertyChanged();
            }
         }
      }
      public Version SoftwareVersion => Assembly.GetExecutingAssembly().GetName().Version;

      /// <summary>
      /// An auto-property, so it raises no change notification when LastUpdateState changes it.
      /// </summary>
      public bool UpdateCheckFailed { get; set; }

      public bool UpdatesAvailable
      {
         get { return _updatesAvailable; }
         set
         {
            if (UpdatesAvailable != value)
            {
               _trace.Info($"[CHANGE] Updates Available - old: {UpdatesAvailable} new: {value}");

               _updatesAvailable = value;
               OnPropertyChanged();
               OnPropertyChanged(nameof(NoUpdatesAvailable));
            }
         }
      }

      /// <summary>
      /// Every setting goes through this shared default instance, so values written here are
      /// visible to the rest of the program before they are saved.
      /// </summary>
      private Properties.Settings Settings => Properties.Settings.Default;
      /// <summary>
      /// Set by each update check and later passed to LaunchUpdater, so launching uses the channel
      /// of the most recent check.
      /// </summary>
      private VersionPriority VersionToCheck { get; set; }

      public async Task CheckAlphaUpdates()
      {
         _trace.Info("[CHECK] Checking for alpha updates");
         Interaction.CursorBusy();
         // The checking state clears both flags while the query is running.
         LastUpdateState = UpdateState.CheckingAlpha;
         VersionToCheck = VersionPriority.Alpha;
         // The query runs on a worker thread with a fixed "en-US" culture, and its result is
         // assigned to LastUpdateState from that thread.
         await Task.Run(() => LastUpdateState = Model.Updater.CheckForUpdates(VersionToCheck, "en-US"));
         Interaction.CursorNormal();
      }

      public async Task CheckForUpdates()
      {
         _trace.Info("[CHECK] Checking for updates");
         Interaction.CursorBusy();
         LastUpdateState = UpdateState.Checking;
         // Uses the beta channel when beta updates are enabled and the release channel otherwise.
         VersionToCheck = CheckForBetaUpdates ? VersionPriority.Beta : VersionPriority.Release;
         await Task.Run(() => LastUpdateState = Model.Updater.CheckForUpdates(VersionToCheck, "en-US"));
         Interaction.CursorNormal();
      }

      public void CommitChanges()
      {
         _trace.Info("[SAVE] Commit Changes. Saving Properties.Settings.");

         Settings.Save();
      }

      public void GenerateReport(string directory, string fileName)
      {
         _trace.Info("[Save] Support report to: " + directory + "\\" + fileName);

         // The folder is remembered in settings but is only persisted when CommitChanges runs.
         Settings.SaveLocations.SupportReportLocation = directory;
         Interaction.CursorBusy();
         // Passes null as the last argument, where a crash report passes its own view model.
         SupportReport.SaveReport(directory, fileName, DateTime.Now, null);
         Interaction.CursorNormal();
      }

      public IList<CultureInfo> GetCultures()
      {
         _trace.Info("[GET] Supported Cultures...");
         var rm = new ResourceManager(typeof(Resources));
         var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
         var list = new List<CultureInfo>();
         foreach (var culture in cultures)
         {
            // Skips the invariant culture, whose name is empty.
            if (culture.Name == "") continue;
            try
            {
               // With tryParents false, a culture counts only if it has its own resource set, so a
               // specific culture that would only fall back to its parent is left out.
               if (rm.GetResourceSet(culture, true, false) != null)
               {
                  list.Add(culture);
               }
            }
            catch (MissingManifestResourceException e)
            {
               // A culture without resources is logged at verbose level and skipped, so the scan
               // carries on.
               _trace.SendMessage(ExceptionMessage.Handled(e, "No resources found."), ElreVel.Logging.TraceLevel.Verbose);
            }
         }
         _trace.Info("[GETRESULT] Support Cultures List: " + string.Join(Environment.NewLine, list));
         return list;
      }

      public void LaunchUpdater()
      {
         // Settings are saved first, then the updater gets the last checked channel and the
         // current thread's culture name instead of the fixed "en-US".
         CommitChanges();
         Model.Updater.LaunchUpdater(VersionToCheck, System.Threading.Thread.CurrentThread.CurrentCulture.Name);
      }
   }
}
