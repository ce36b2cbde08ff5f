using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ElreVel.Logging;
using ElreVel.Torlafen_URI;
using PrinterLibrary;
using PrintHub.Model;
using PrintHub.Properties;
using PrintHub.ViewModel;

namespace PrintHub
{
    /// <summary>
    /// The program: sets up the log, opens the printer list and reports crashes.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        public static string DataFolder => ComputerLocations.TorlafenApplicationData("PrintHub");

        public static PrintHubOem Oem => Settings.Default.Oem;

        /// <summary>
        /// The user's choice to close the hub once a print it was started for is done.
        /// </summary>
        public static bool ShutDownAfterPrinting => Settings.Default.ShutDownAfterPrinting;

        public static ITrace Trace { get; } = TracerST.Instance;

        /// <summary>
        /// Runs one hub: a second launch hands over to the first.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            new SingleInstanceController().Run(args);
        }

        /// <summary>
        /// Brings the main window forward.
        /// </summary>
        public void Activate()
        {
            Dispatcher.Invoke(() =>
            {
                if (MainWindow == null) return;
                if (MainWindow.WindowState == WindowState.Minimized)
                    MainWindow.WindowState = WindowState.Normal;
                MainWindow.Activate();
            });
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var logFolder = DataFolder + "\\Logs\\";
            Trace.SetupTraceSource("PrintHub", logFolder, "PrintHub.log");
            SupportReport.LogFolder = logFolder;
            DispatcherUnhandledException += OnUnhandledException;

            var mode = e.Args.Select(a => Enum.TryParse(a.TrimStart('/', '-'), true, out StartupMode m) ? m : StartupMode.Normal)
                .FirstOrDefault(m => m != StartupMode.Normal);
            Trace.Info($"Starting PrintHub. Mode: {mode}");
            var bootedFromPrinting = mode == StartupMode.Print || mode == StartupMode.PrintFailNoCartridge;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.Language);
            // The view model turns on RFID encoding in the driver of each RFID printer it finds,
            // which is all the RegisterIniValues mode is for.
            var viewModel = new PrinterCollectionViewModel(PrinterManager.Instance, Oem, bootedFromPrinting, Settings.Default.LaunchMinimizedDuringPrint);
            if (mode == StartupMode.RegisterIniValues)
            {
                Shutdown();
                return;
            }

            viewModel.OnlineOnly = Settings.Default.OnlineOnly;
            var window = new PrinterCollectionview { DataContext = viewModel };
            Settings.Default.WindowConfig.ApplyTo(window);
            window.Loaded += (sender, args) => viewModel.BeginCommand.Execute(null);
            window.Closed += (sender, args) =>
            {
                viewModel.StopPollingStatus();
                Settings.Default.Save();
            };
            MainWindow = window;
            window.Show();
        }

        /// <summary>
        /// Saves a crash report beside the logs before the program ends.
        /// </summary>
        private void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Trace.LogException(e.Exception);
            var crashFolder = DataFolder + "\\Crash";
            Directory.CreateDirectory(crashFolder);
            new CrashReportViewModel(e.Exception, crashFolder).SaveReport();
            MessageBox.Show($"PrintHub has stopped: {e.Exception.Message}\nA crash report was saved in {crashFolder}.", "PrintHub");
        }
    }
}
