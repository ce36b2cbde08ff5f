/*
 * Keeps the list of printers found by the manager, mirrors it into per-printer view models, polls
 * status and refreshes the list on two timers, tracks which printers have errors and which error
 * is on screen, and can shut the application down once printing ends. The constructor registers
 * printer models for the OEM, fills the backing collection and builds the message loop. Start, run
 * through BeginCommand, attaches the timer handlers and begins polling, so the timers do nothing
 * before it runs. Both poll paths serialize on one lock, and changes to UI-bound collections and
 * selections are marshaled through the application dispatcher.
 */
using ElreVel;
using ElreVel.Collections;
using ElreVel.Logging;
using ElreVel.UI.WPF;
using ElreVel.UI.WPF.Command;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrinterLibrary.Modules;
using PrintHub.Model;
using PrintHub.Model.Communication;
using PrintHub.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Threading;

namespace PrintHub.ViewModel
{
	public class PrinterCollectionViewModel : ViewModelBase
	{
		private readonly bool IsDisposing;
		private PrinterViewModel _activePrinter;
		private bool _hasStartedPrinting;
		private PrinterErrorUI _selectedError;
		private PrinterViewModel _selectedPrinter;
		private bool? _shouldShutDownAfterPrinting;
		private bool _showUpdates;
		private WindowState _windowState;
		/// <summary>
		/// Read in the finally blocks of the poll methods to decide whether a timer restarts.
		/// StopPollingStatus and LaunchUpdater clear it, so a tick already running does not restart
		/// its timer.
		/// </summary>
		private bool _timersEnabled = true;

		public IInteractionService Interaction
		{
			get;
			set;
		}

		public ITrace Trace
		{
			get;
		} = TracerST.Instance;

		public RelayCommand BeginCommand
		{
			get;
		}

		public RelayCommand LaunchUpdaterCommand
		{
			get;
		}

		public ElreVel.Collections.SynchronizedList<PrinterViewModel> AvailablePrinters
		{
			get;
		}

		public ObservableCollection<PrinterViewModel> ErrorPrinters
		{
			get;
		}

		public IManagePrinters Manager
		{
			get;
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on thread-pool threads, so this lock keeps a list
		/// refresh and a status update from running at the same time on the shared backing
		/// collection.
		/// </summary>
		private readonly object _printerLock = new object();
		/// <summary>
		/// The list refresh runs every 2000 ms and the status poll every 1000 ms, each counted from
		/// when its previous run finishes, because each poll stops its timer while it works.
		/// </summary>
		private readonly Timer _refreshTimer = new Timer(2000.0);
		private readonly Timer _statusTimer = new Timer(1000.0);
		private TorlafenPrinterCollection BackingPrinters
		{
			get;
			set;
		}

		public MessageLoop MessageLoop
		{
			get;
		}

		public PrinterViewModel ActivePrinter
		{
			get
			{
				return this._activePrinter;
			}
			set
			{
				if(this._activePrinter != value)
				{
					Trace.Info("Active printer changing - old: " + (this._activePrinter?.PrinterName) + " new: " + value?.PrinterName);
					this._activePrinter = value;
					this.OnPropertyChanged("ActivePrinter");
				}
			}
		}

		/// <summary>
		/// Printers in the Unknown state count as idle, and an empty collection gives true.
		/// </summary>
		public bool AllIdle
		{
			get
			{
				return this.BackingPrinters.All((ITorlafenPrinter p) => p.CurrentState == SystemStatus.Idle || p.CurrentState == SystemStatus.Unknown);
			}
		}

		public bool BootedFromPrinting
		{
			get;
			set;
		}

		/// <summary>
		/// Gives null when there is no current Application. Callers then skip the work they would
		/// have dispatched.
		/// </summary>
		public Dispatcher Dispatcher
		{
			get
			{
				if(this.IsDisposing)
				{
					this.Trace.Info("We are using a dispatcher while disposing...");
					return null;
				}
				else
				{
					return Application.Current?.Dispatcher;
				}
			}
		}

		public bool HasStartedPrinting
		{
			get
			{
				return this._hasStartedPrinting;
			}
			set
			{
				this._hasStartedPrinting = value;
				this.OnPropertyChanged("HasStartedPrinting");
			}
		}

		/// <summary>
		/// True when any printer is neither Idle nor Unknown, or when any printer still has jobs in
		/// its local queue, even if all are idle.
		/// </summary>
		public bool IsAnyPrinterPrinting
		{
			get
			{
				return !this.AllIdle || this.BackingPrinters.Any((ITorlafenPrinter p) => p.LocalQueue.IsJobsInQueue);
			}
		}

		public bool ManyErrorPrinters
		{
			get
			{
				return this.ErrorPrinters.Count > 1;
			}
		}

		public bool ManyErrors
		{
			get
			{
				return this.SelectedErrorPrinter != null && this.SelectedErrorPrinter.PrinterErrors.Count > 1;
			}
		}

		public bool OnlineOnly
		{
			get
			{
				return this.BackingPrinters.OnlineOnly;
			}
			// The new value is written to Settings without saving, and the list is refreshed at
			// once so the filter takes effect before the next refresh tick.
			set
			{
				if(this.BackingPrinters.OnlineOnly != value)
				{
					this.Trace.Info(string.Format("Filtering Printer list [OnlineOnly] {0}", value));
					this.BackingPrinters.OnlineOnly = value;
					Settings.Default.OnlineOnly = value;
					this.RefreshPrinters();
					this.OnPropertyChanged("OnlineOnly");
				}
			}
		}

		public Timer RefreshTimer
		{
			get
			{
				return this._refreshTimer;
			}
		}

		public ICheckUpdates UpdateChecker
		{
			get;
			set;
		}

		public PrinterErrorUI SelectedError
		{
			get
			{
				return this._selectedError;
			}
			set
			{
				if(this._selectedError != value)
				{
					Trace.Info("Changing Selected Error to " + value?.Title + ". Priority: " + value?.Priority);
					this._selectedError = value;
					this.OnPropertyChanged("SelectedError");
				}
			}
		}

		/// <summary>
		/// Null when no error printer is selected. Errors whose priority is Ignored are left out.
		/// </summary>
		public IEnumerable<PrinterErrorUI> SelectedErrorEnumeration
		{
			get
			{
				return this.SelectedErrorPrinter?.PrinterErrors.Where((PrinterErrorUI e) => e.Priority > ErrorPriority.Ignored);
			}
		}

		public PrinterViewModel SelectedErrorPrinter
		{
			get
			{
				return this._selectedPrinter;
			}
			// Going from no selection to a printer restores a minimized window and brings it to
			// the front by setting Topmost on and then off. The first error above Ignored is then
			// selected, falling back to the first error. If the printer has no errors,
			// SelectedError keeps its old value.
			set
			{
				if(this._selectedPrinter != value)
				{
					this.Trace.Info($"Changing Selected Error Printer to {value?.PrinterName} with {value?.PrinterErrors?.Count} Errors");
					if(this._selectedPrinter == null)
					{
						if(this.WindowState == WindowState.Minimized)
						{
							this.WindowState = WindowState.Normal;
						}
						Window win = Application.Current.MainWindow;
						win.Activate();
						win.Topmost = true;
						win.Topmost = false;
						win.Focus();
					}
					this._selectedPrinter = value;
					this.OnPropertyChanged("SelectedErrorPrinter");
					if(this._selectedPrinter == null)
					{
						this.SelectedError = null;
					}
					else
					{
						if(this._selectedPrinter.PrinterErrors.Count > 0)
						{
							this.SelectedError = (this._selectedPrinter.PrinterErrors.FirstOrDefault((PrinterErrorUI e) => e.Priority > ErrorPriority.Ignored) ?? this.SelectedErrorPrinter.PrinterErrors[0]);
						}
					}
				}
			}
		}

		public bool ShouldLaunchMinimized
		{
			get
			{
				return this.BootedFromPrinting && Settings.Default.LaunchMinimizedDuringPrint;
			}
		}

		/// <summary>
		/// An explicit value overrides the derived one. For example, booted from printing, printing
		/// started and the App flag set gives true, but once ShouldCloseAfterPrint sets false it
		/// stays false.
		/// </summary>
		public bool ShouldShutDownAfterPrinting
		{
			get
			{
				return this._shouldShutDownAfterPrinting ?? (this.BootedFromPrinting && this.HasStartedPrinting && App.ShutDownAfterPrinting);
			}
			set
			{
				this._shouldShutDownAfterPrinting = value;
				this.OnPropertyChanged("ShouldShutDownAfterPrinting");
			}
		}

		public bool ShowError
		{
			get
			{
				return this.ErrorPrinters.Count > 0;
			}
		}

		public bool ShowUpdates
		{
			get
			{
				return this._showUpdates;
			}
			set
			{
				if(this._showUpdates != value)
				{
					this.Trace.Info(string.Format("Toggle Show Updates: {0}", value));
					this._showUpdates = value;
					this.OnPropertyChanged("ShowUpdates");
				}
			}
		}

		public Timer StatusTimer
		{
			get
			{
				return this._statusTimer;
			}
		}

		public WindowState WindowState
		{
			get
			{
				return this._windowState;
			}
			// The window is brought to the front whenever the new state is not Minimized, and also
			// when Normal is set again while already Normal. Setting Minimized never touches the
			// main window.
			set
			{
				bool bringToFront = false;
				if(this.WindowState != value)
				{
					this.Trace.Info(string.Format("[CHANGE] Window State - old: {0}, new: {1}", this.WindowState, value));
					this._windowState = value;
					this.OnPropertyChanged("WindowState");
					if(this._windowState != WindowState.Minimized)
					{
						bringToFront = true;
					}
				}
				else
				{
					if(this.WindowState == WindowState.Normal)
					{
						bringToFront = true;
					}
				}
				if(bringToFront)
				{
					this.Trace.Info("Bring topmost briefly and set focus");
					Window win = Application.Current.MainWindow;
					win.Activate();
					win.Topmost = true;
					win.Topmost = false;
					win.Focus();
				}
			}
		}

		public PrinterCollectionViewModel(IManagePrinters manager) : this(manager, new UpdateCheck())
		{
		}

		/// <summary>
		/// The chained constructor sets UpdateChecker to a new UpdateCheck first, and this body
		/// then replaces it with the supplied checker.
		/// </summary>
		public PrinterCollectionViewModel(IManagePrinters manager, ICheckUpdates updateChecker) : this(manager, PrintHubOem.Torlafen, false, false)
		{
			this.UpdateChecker = updateChecker;
		}

		/// <summary>
		/// Printer models are registered before RefreshPrinters so the manager can recognize them,
		/// and RefreshPrinters must run before the message loop is built because it first assigns
		/// BackingPrinters. An OEM other than Torlafen or Elvelix registers nothing.
		/// </summary>
		public PrinterCollectionViewModel(IManagePrinters manager, PrintHubOem oem, bool bootedFromPrinting, bool launchMinimized)
		{
			this.AvailablePrinters = new SynchronizedList<PrinterViewModel>();
			this.ErrorPrinters = new ObservableCollection<PrinterViewModel>();
			this.Interaction = new TemplatedInteractionService();
			this.UpdateChecker = new UpdateCheck();
			this.Manager = manager;
			this.BootedFromPrinting = bootedFromPrinting;
			if(this.BootedFromPrinting && launchMinimized)
			{
				Trace.Info(string.Format("Launching PrintHub Minimized. Booted From Print: {0}, ", this.BootedFromPrinting) + string.Format("LaunchMinimized: {0}", launchMinimized));
				this.WindowState = WindowState.Minimized;
			}
			this.LaunchUpdaterCommand = new RelayCommand(delegate(object obj)
			{
				this.LaunchUpdater();
			}, (object obj) => Updater.UpdaterInstalled && this.AllIdle);
			this.BeginCommand = new RelayCommand(this.Start);
			if(oem != PrintHubOem.Torlafen)
			{
				if(oem == PrintHubOem.Elvelix)
				{
					this.Manager.Register(new PrinterRegistration<PrinterCollectionViewModel.IColor200>(new PrinterConstructor<PrinterCollectionViewModel.IColor200>(PrinterCollectionViewModel.IColor200.Constructor), PrinterCollectionViewModel.IColor200.DefaultDriver, RegistryId.FromVendor(Vendor.Infiniti), RegistryId.FromString("0042")));
				}
			}
			else
			{
				// The RX500 is attached as a subtype of the LX500 before the LX500 registration is
				// handed to the manager.
				TorlafenRegistry.LX500.AddSubType(TorlafenRegistry.RX500(true));
				this.Manager.Register(TorlafenRegistry.IP60);
				this.Manager.Register(TorlafenRegistry.LX910);
				this.Manager.Register(TorlafenRegistry.LX500);
			}
			this.RefreshPrinters();
			this.MessageLoop = new MessageLoop(this.BackingPrinters, this.Interaction);
			// Every RFID-capable printer found at startup has RFID encoding switched on in its ini
			// settings if it was off.
			foreach(ITorlafenPrinter printer in this.BackingPrinters)
			{
				if(printer is IHaveRfid && !printer.GetIniValue(IniValue.RfidEncodingEnabled))
				{
					printer.SetIniValue(IniValue.RfidEncodingEnabled, true);
				}
			}
		}

		/// <summary>
		/// For an IP60, alignment suppression is cleared and a filter-change reminder is shown once
		/// the cartridge change count reaches the last reminder count plus the frequency. For
		/// example, last 10 and frequency 5 prompts at 15 and stores 15. Any exception is logged
		/// and not rethrown.
		/// </summary>
		public void CheckForUpdates()
		{
			try
			{
				this.Trace.Info("Check for updates...");
				if(this._activePrinter?.AssociatedPrinter is IP60)
				{
					this._activePrinter.AssociatedPrinter.Cartridge.SetSuppressAlignmentNeeded(false);
				}
				if(this._activePrinter?.AssociatedPrinter is IP60 && this._activePrinter.AssociatedPrinter.Cartridge.NumCartridgeChanges >= Settings.Default.LastFilterChangeAt + Settings.Default.FilterChangeFrequency)
				{
					this.Interaction.ShowMessageBox(InstructionResource.FilterChangeTitle, InstructionResource.FilterChangeIP60);
					Settings.Default.LastFilterChangeAt = this._activePrinter.AssociatedPrinter.Cartridge.NumCartridgeChanges;
					Settings.Default.Save();
				}
				UpdateState updateState = Updater.CheckForUpdates(Settings.Default.BetaUpdates ? VersionPriority.Beta : VersionPriority.Release, "en-US");
				this.Trace.Info("Updater returned: " + updateState.ToString());
				// When updates are found, a minimized window is restored so the update bar is
				// seen. The check time is stored whatever the result.
				this.ShowUpdates = (updateState == UpdateState.UpdatesFound);
				if(this.ShowUpdates)
				{
					if(this.WindowState == WindowState.Minimized)
					{
						this.WindowState = WindowState.Normal;
					}
				}
				Settings.Default.LastUpdateCheck = DateTime.Now;
				Settings.Default.Save();
			}
			catch(Exception e)
			{
				this.Trace.SendMessage(ExceptionMessage.Handled(e, "Failed to check for updates."), TraceLevel.Error);
			}
		}

		public void DismissError()
		{
			// The dismissed error stays in the list with the Ignored priority, and the selection is
			// then recomputed from scratch; with no error selected, only the selection is.
			this.Trace.Info(string.Format("Ignore Error {0}. Current Priority: {1}", this.SelectedError?.Title, this.SelectedError?.Priority));
			if(this.SelectedError != null)
			{
				this.SelectedError.Priority = ErrorPriority.Ignored;
			}
			this.UpdateErrorSelection(true);
		}

		public void DismissUpdates()
		{
			this.Trace.Info("Dismiss Updates bar");
			this.ShowUpdates = false;
		}

		public void StartPollingStatus()
		{
			this.Trace.Info("Begin Polling for status");
			this._timersEnabled = true;
			this._statusTimer.Start();
			this._refreshTimer.Start();
		}

		public void StopPollingStatus()
		{
			this.Trace.Info("Stop Polling for status");
			// Clearing the flag before stopping makes a poll already in progress leave its timer
			// stopped in its finally block.
			this._timersEnabled = false;
			this._statusTimer.Stop();
			this._refreshTimer.Stop();
		}

		/// <summary>
		/// A printer counts as having errors only if at least one error is above Ignored, so
		/// dismissed errors alone do not keep it in ErrorPrinters.
		/// </summary>
		private static bool HasPriorityErrors(PrinterViewModel printer)
		{
			return printer.PrinterErrors.Any((PrinterErrorUI e) => e.Priority > ErrorPriority.Ignored);
		}

		private static bool PrinterHasError(PrinterViewModel printer)
		{
			return printer.PrinterErrors.Any((PrinterErrorUI e) => e.Priority > ErrorPriority.Ignored);
		}

		private void CheckErrorPrinters()
		{
			// The index advances only when nothing is removed, because a removal shifts the next
			// item into slot i. If the dispatcher is null, nothing is removed and the index
			// advances.
			int i = 0;
			while(i < this.ErrorPrinters.Count)
			{
				PrinterViewModel printer = this.ErrorPrinters[i];
				if(!PrinterCollectionViewModel.HasPriorityErrors(printer))
				{
					Dispatcher dispatcher = this.Dispatcher;
					if(dispatcher != null)
					{
						// Invoke runs synchronously, so the removal is visible in Count before the
						// loop checks it again.
						dispatcher.Invoke<bool>(() => this.ErrorPrinters.Remove(printer));
					}
					else
					{
						i++;
					}
				}
				else
				{
					i++;
				}
			}
			// Printers that newly have non-ignored errors are added. The selection moves to a new
			// printer only when the selected one is left with nothing but ignored errors. Without
			// a dispatcher nothing is added.
			foreach(PrinterViewModel printer in this.AvailablePrinters)
			{
				if(PrinterCollectionViewModel.HasPriorityErrors(printer) && !this.ErrorPrinters.Contains(printer))
				{
					Dispatcher dispatcher = this.Dispatcher;
					if(dispatcher != null)
					{
						dispatcher.Invoke(delegate
						{
							this.ErrorPrinters.Add(printer);
							if(this.SelectedErrorPrinter != null && !PrinterCollectionViewModel.PrinterHasError(this.SelectedErrorPrinter) && PrinterCollectionViewModel.PrinterHasError(printer))
							{
								this.SelectedErrorPrinter = printer;
							}
						});
					}
				}
			}
			// Selection is then reconciled without clearing it, and the dependent properties are
			// raised on the UI thread.
			this.UpdateErrorSelection(false);
			this.Interaction.Dispatch(delegate
			{
				this.OnPropertyChanged("SelectedErrorEnumeration");
				this.OnPropertyChanged("ShowError");
				this.OnPropertyChanged("ManyErrorPrinters");
				this.OnPropertyChanged("ManyErrors");
			});
		}

		private void LaunchUpdater()
		{
			this.Trace.Info("Launching Updater");
			// Clearing the flag makes both timers stay stopped after their current tick, and the
			// thread then waits 500 ms before the updater is launched.
			this._timersEnabled = false;
			System.Threading.Thread.Sleep(500);
			Updater.LaunchUpdater(Settings.Default.BetaUpdates ? VersionPriority.Beta : VersionPriority.Release, System.Threading.Thread.CurrentThread.CurrentCulture.Name);
		}

		/// <summary>
		/// The timer is stopped while the refresh runs so ticks do not queue up behind the lock.
		/// Exceptions are logged, and the timer restarts in finally only while polling is enabled.
		/// </summary>
		private void PollRefresh()
		{
			lock(this._printerLock)
			{
				this._refreshTimer.Stop();
				try
				{
					this.RefreshPrinters();
				}
				catch(Exception e)
				{
					this.Trace.SendMessage(ExceptionMessage.Handled(e, "Failed to refresh printer list."), TraceLevel.Error);
				}
				finally
				{
					if(this._timersEnabled)
					{
						this._refreshTimer.Start();
					}
				}
			}
		}

		private void PollStatus()
		{
			lock(this._printerLock)
			{
				this._statusTimer.Stop();
				try
				{
					this.UpdateStatus();
				}
				catch(Exception e)
				{
					this.Trace.SendMessage(ExceptionMessage.Handled(e, "Failed to fully update status."), TraceLevel.Error);
				}
				finally
				{
					if(this._timersEnabled)
					{
						this._statusTimer.Start();
					}
				}
			}
		}

		/// <summary>
		/// The order matters: statuses update first, then error tracking, then HasStartedPrinting,
		/// then the shutdown check that reads it. With OnlineOnly, the view model list is resynced
		/// each tick because the set of online printers can change between refreshes.
		/// </summary>
		public void UpdateStatus()
		{
			this.BackingPrinters.UpdateStatus();
			this.CheckErrorPrinters();
			if(!this.HasStartedPrinting && this.IsAnyPrinterPrinting)
			{
				this.Trace.Info("[CHANGE] Some printer has started the printing process.");
				this.HasStartedPrinting = true;
			}
			this.ShouldCloseAfterPrint();
			if(this.OnlineOnly)
			{
				this.Interaction.Dispatch(this.OnBackingPrintersChanged);
			}
			if(Settings.Default.GeneratePrinterStatusXML)
			{
				string path = Path.Combine(ElreVel.Torlafen_URI.ComputerLocations.TorlafenApplicationData("PrintHub"), "PrinterStatus.xml");
				PrinterLibrary.Statistics.PrinterStatusXMLGenerator.AllPrinterStatusXML(this.BackingPrinters, Environment.MachineName).Save(path);
			}
			this.OnPropertyChanged("AllIdle");
			// AllIdle can change each tick, and the updater command is only enabled when all
			// printers are idle.
			this.LaunchUpdaterCommand.RaiseCanExecuteChanged();
		}

		public bool BlockUpdate
		{
			get;
			set;
		}

		/// <summary>
		/// Does nothing while BlockUpdate is true. The first call adopts the manager's collection,
		/// and later calls merge into that same instance, so the message loop built on it keeps
		/// seeing current printers.
		/// </summary>
		public void RefreshPrinters()
		{
			if(!this.BlockUpdate)
			{
				this.Manager.RefreshPrinterList();
				TorlafenPrinterCollection printers = this.Manager.GetAllPrinters();
				if(this.BackingPrinters == null)
				{
					this.BackingPrinters = printers;
				}
				else
				{
					this.BackingPrinters.RefreshList(printers);
				}
				this.Interaction.Dispatch(this.OnBackingPrintersChanged);
			}
		}

		private void OnBackingPrintersChanged()
		{
			try
			{
				// A view model is created for each new printer, and existing view models are
				// matched back to printers through AssociatedPrinter. Exceptions are logged, not
				// rethrown.
				this.AvailablePrinters.CopyChanges(this.BackingPrinters, (ITorlafenPrinter printer) => new PrinterViewModel(printer, Settings.Default.PrinterStatistics), (PrinterViewModel viewmodel) => viewmodel.AssociatedPrinter);
				this.SelectActivePrinter();
			}
			catch(Exception e)
			{
				this.Trace.SendMessage(ExceptionMessage.Handled(e, "Could not match printer list changes."), TraceLevel.Error);
			}
		}

		private void SelectActivePrinter()
		{
			// The current active printer is kept while it is still listed. Otherwise the first
			// printer with a known status is picked, then the first printer. An empty list leaves
			// ActivePrinter unchanged.
			if(this.ActivePrinter == null || !this.AvailablePrinters.Contains(this.ActivePrinter))
			{
				if(this.AvailablePrinters.Count > 0)
				{
					this.ActivePrinter = (this.AvailablePrinters.FirstOrDefault((PrinterViewModel p) => p.CurrentStateUI.Status != SystemStatus.Unknown) ?? this.AvailablePrinters[0]);
				}
			}
		}

		private void ShouldCloseAfterPrint()
		{
			// Once printing is done, a selected error printer or a visible update bar cancels the
			// shutdown for good by setting the flag false. Otherwise the application shuts down
			// through the dispatcher.
			if(this.ShouldShutDownAfterPrinting)
			{
				if(!this.IsAnyPrinterPrinting)
				{
					if(this.SelectedErrorPrinter != null || this.ShowUpdates)
					{
						this.Trace.Info("[CANCEL] Exit behavior. All printers done printing, but there are displayed updates or a printer is in error condition.");
						this.ShouldShutDownAfterPrinting = false;
					}
					else
					{
						this.Trace.Info(string.Format("All printers done printing. Closing application. Number of Printers: {0}", this.BackingPrinters.Count<ITorlafenPrinter>()));
						this.Dispatcher.Invoke(global::System.Windows.Application.Current.Shutdown);
					}
				}
			}
		}

		/// <summary>
		/// The timer handlers are attached here, so polling started before this runs would tick
		/// with no handler. The message loop starts only if any printer supports RFID.
		/// </summary>
		private void Start(object obj)
		{
			this.Trace.Info("Window loaded. Start interaction logic.");
			this._statusTimer.Elapsed += delegate(object sender, ElapsedEventArgs e)
			{
				this.PollStatus();
			};
			this._refreshTimer.Elapsed += delegate(object sender, ElapsedEventArgs e)
			{
				this.PollRefresh();
			};
			this.StartPollingStatus();
			if(this.BackingPrinters.OfType<IHaveRfid>().Any<IHaveRfid>())
			{
				this.MessageLoop.Start();
			}
			if(this.UpdateChecker.ShouldCheckForUpdates)
			{
				this.CheckForUpdates();
			}
		}

		/// <summary>
		/// With overrideSelection, the selected error printer is cleared first so a new one is
		/// picked from scratch. For example, after an error is dismissed, the first printer with a
		/// non-ignored error is chosen, falling back to the first error printer.
		/// </summary>
		private void UpdateErrorSelection(bool overrideSelection = false)
		{
			if(overrideSelection)
			{
				Dispatcher dispatcher = this.Dispatcher;
				if(dispatcher != null)
				{
					dispatcher.Invoke<PrinterViewModel>(() => this.SelectedErrorPrinter = null);
				}
			}
			if(this.ErrorPrinters.Count > 0)
			{
				if(this.SelectedErrorPrinter == null || !this.ErrorPrinters.Contains(this.SelectedErrorPrinter))
				{
					this.Trace.Info(this.SelectedErrorPrinter?.PrinterName + " does not have errors. Find new error printer");
					Dispatcher dispatcher = this.Dispatcher;
					if(dispatcher != null)
					{
						dispatcher.Invoke(delegate
						{
							this.SelectedErrorPrinter = (this.ErrorPrinters.FirstOrDefault((PrinterViewModel p) => p.PrinterErrors.Any((PrinterErrorUI e) => e.Priority > ErrorPriority.Ignored)) ?? this.ErrorPrinters[0]);
						});
					}
				}
				else
				{
					// When the selected printer still has errors but the selected one is gone, the
					// first error above Ignored is picked, falling back to its first error.
					if(this.SelectedErrorPrinter.PrinterErrors.Count > 0 && (this.SelectedError == null || !this.SelectedErrorPrinter.PrinterErrors.Contains(this.SelectedError)))
					{
						this.Trace.Info(this.SelectedErrorPrinter.PrinterName + " - " + this.SelectedError?.Title + " is no longer a current error. Find new error from this printer.");
						Dispatcher dispatcher = this.Dispatcher;
						if(dispatcher != null)
						{
							dispatcher.Invoke(delegate
							{
								this.SelectedError = (this.SelectedErrorPrinter.PrinterErrors.FirstOrDefault((PrinterErrorUI e) => e.Priority > ErrorPriority.Ignored) ?? this.SelectedErrorPrinter.PrinterErrors[0]);
							});
						}
					}
				}
			}
			else
			{
				// With no error printers left, both selections are cleared together, because
				// setting the printer to null also clears SelectedError.
				if(this.SelectedErrorPrinter != null || this.SelectedError != null)
				{
					this.Trace.Info("There are no errors. Deselect all error tracking");
					Dispatcher dispatcher = this.Dispatcher;
					if(dispatcher != null)
					{
						dispatcher.Invoke<PrinterViewModel>(() => this.SelectedErrorPrinter = null);
					}
				}
			}
		}
		/// <summary>
		/// This model type is registered only for the Elvelix OEM. It reuses LX910 behaviour with
		/// its own name and driver.
		/// </summary>
		public class IColor200 : LX910
		{
			public override string CodeName
			{
				get
				{
					return "iColor 200";
				}
			}

			public static DriverInfo DefaultDriver
			{
				get
				{
					return new DriverInfo("iColor 200 Label", "iColor200_d.dll");
				}
			}

			internal IColor200(string printerName, IPrinterConnection connection) : base(printerName, connection)
			{
			}

			/// <summary>
			/// This static factory is the delegate passed to PrinterRegistration, so the manager
			/// can create instances through the internal constructor.
			/// </summary>
			public static PrinterCollectionViewModel.IColor200 Constructor(string printerName, IPrinterConnection connection)
			{
				return new PrinterCollectionViewModel.IColor200(printerName, connection);
			}

			public override DriverInfo Driver
			{
				get
				{
					return PrinterCollectionViewModel.IColor200.DefaultDriver;
				}
			}
		}
	}
}
