/*
 * Opens fixed shop web pages for ordering supplies: each of four commands calls a private method
 * that passes a hard-coded address to the IStartProcess given to the view model. The parameterless
 * constructor uses ProcessStarter, which hands the address to System.Diagnostics.Process.Start and
 * wraps the result in ProcessWrapper; another IStartProcess can be passed to the second
 * constructor.
 */
namespace PrintHub.ViewModel {
    using System.Windows.Input;
    using ElreVel.UI.WPF.Command;

    public class ProcessStarter : IStartProcess {
        public IProcess Start(string fileName) {
            // Process.Start can return null when no new process is started, so the wrapper may
            // hold null.
            return new ProcessWrapper(System.Diagnostics.Process.Start(fileName));
        }
    }

    public class ProcessWrapper : IProcess {
        public ProcessWrapper(System.Diagnostics.Process process){
            BackingProcess = process;
        }

        public System.Diagnostics.Process BackingProcess { get; }
    }

    public class OrderPartsViewModel : ElreVel.UI.WPF.ViewModelBase {
        public OrderPartsViewModel()
            : this(new ProcessStarter()) { }
        public OrderPartsViewModel(IStartProcess process) {
            // Rejecting null here keeps every command from failing later on a missing starter.
            ProcessStart = process ?? throw new System.ArgumentNullException(nameof(process));
            // The command parameter is ignored, so each command opens only its own page.
            OpenUsaLinkCommand = new RelayCommand((obj) => OpenUsaLink());
            OpenEuropeLinkCommand = new RelayCommand((obj) => OpenEuropeLink());
            OpenAustraliaLinkCommand = new RelayCommand((obj) => OpenAustraliaLink());
            OpenElvelixLinkCommand = new RelayCommand((obj) => OpenElvelixLink());
        }

        public ICommand OpenUsaLinkCommand { get; }
        public ICommand OpenAustraliaLinkCommand { get; }
        public ICommand OpenEuropeLinkCommand { get; }
        public ICommand OpenElvelixLinkCommand { get; }
        private IStartProcess ProcessStart { get; }

        /// <summary>
        /// The new modifier hides the base class member of this name and returns the
        /// application-wide App.Oem instead.
        /// </summary>
        public new PrintHubOem Oem => App.Oem;

        private void OpenElvelixLink() {
            // The returned IProcess is discarded.
            ProcessStart.Start("https://www.partner-shop.example/");
        }

        private void OpenEuropeLink() {
            ProcessStart.Start("http://eu-distributor.example/europe/supplies.html");
        }

        private void OpenAustraliaLink() {
            ProcessStart.Start("https://store.au-distributor.example");
        }

        private void OpenUsaLink() {
            ProcessStart.Start("https://www.maker-store.example/all-supplies.html");
        }
    }
}
