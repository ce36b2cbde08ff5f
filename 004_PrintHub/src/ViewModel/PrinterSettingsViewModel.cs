using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ElreVel.Logging;
using Torlafen.Print.Modules;
using PrintHub.Model;
using Torlafen.Print;

namespace PrintHub.ViewModel
{
    /// <summary>
    /// Settings view over one printer. Optional features are found by type tests, so a printer
    /// without them reads as false, null or empty, and their commands do nothing.
    /// </summary>
    public class PrinterSettingsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private readonly ActionAggregator<int> _pages;
        private readonly ActionAggregator<int> _spits;
        private int? _tempUsb;

        private readonly ITrace _trace = TracerST.Instance;

        /// <summary>
        /// Sets no printer, so any member that reads CurrentPrinter or the aggregators needs the
        /// other constructor.
        /// </summary>
        public PrinterSettingsViewModel()
        {

        }
        public PrinterSettingsViewModel(IHavePrintHead printer)
        {
            _trace = TracerST.Instance;
            CurrentPrinter = printer;
            _spits = new ActionAggregator<int>(CurrentPrinter.PrintHead.SetSecondsBetweenMaintenanceSpits);
            _pages = new ActionAggregator<int>(CurrentPrinter.PrintHead.SetPagesBetweenMaintenanceWipes);
            CurrentPrinter.StatusChanged += CurrentPrinter_StatusChanged;
        }
        public bool CantSendCommands => !CurrentPrinter.CanSendCommands;
        public IHavePrintHead CurrentPrinter { get; }
        public SystemStatus CurrentState => CurrentPrinter.CurrentState;
        public SystemStatusWrapper CurrentStateUI => new SystemStatusWrapper(CurrentPrinter.CurrentState);


        public string DeviceSerialNumber => CurrentPrinter.DeviceInfo.GetDeviceSerialNumber();
        public string DriverName => CurrentPrinter.Driver.DriverName;
        public Version DriverVersion => CurrentPrinter.Driver.GetDriverVersion();
        public bool LoopCreation
        {
            get => CurrentPrinter is IHaveContinuousFeed printer && printer.ContinuousFeed.EnableLoopCreation;
            set
            {
                if (CurrentPrinter is IHaveContinuousFeed printer)
                {
                    printer.ContinuousFeed.SetEnableLoopCreation(value);
                }

            }
        }
        public int MaintenancePages
        {
            // A pending edit held in the aggregator wins over the value read from the print head.
            get => _pages.LastValue ?? CurrentPrinter.PrintHead.PagesBetweenMaintenanceWipes;
            set
            {
                // Comparing with the shown value stops an unchanged entry from being logged or
                // stored again.
                if (MaintenancePages != value)
                {
                    _trace.Info($"Settings Maintenace Pages Value - old: {MaintenancePages} new: {value}");
                    _pages.LastValue = value;
                }
            }
        }

        public int MaintenanceSpits
        {
            get => _spits.LastValue ?? CurrentPrinter.PrintHead.SecondsBetweenMaintenanceSpits;
            set
            {
                if (MaintenanceSpits != value)
                {
                    _trace.Info($"Settings MaintenanceSpits Value - old: {MaintenanceSpits} new: {value}");
                    _spits.LastValue = value;
                }
            }
        }

        /// <summary>
        /// Checks the pending value, not the one on the device. It must be in range and not already
        /// in use.
        /// </summary>
        public bool NewUsbValid => CurrentPrinter.UsbSerialNumber.ValueInRange(UsbSerialNumber)
                                   && !CurrentPrinter.UsbSerialNumber.ValueInUse(UsbSerialNumber);
        public string PGA => CurrentPrinter.CoreFirmware.PgaVersion.ToString();
        public DateTime PrinterFirmwareDate => CurrentPrinter.CoreFirmware.FirmwareDate;

        public string PrinterFirmwareDateOnly => CurrentPrinter.CoreFirmware.FirmwareDate.ToShortDateString();
        public Version PrinterFirmwareVersion => CurrentPrinter.CoreFirmware.FirmwareVersion;
        /// <summary>
        /// Only the minor part is padded, so version 3.5 shows as "3.05".
        /// </summary>
        public string PrinterFirmwareVersionFormatted => $"{CurrentPrinter.CoreFirmware.FirmwareVersion.Major}.{CurrentPrinter.CoreFirmware.FirmwareVersion.Minor:D2}";
        public Version SoftwareVersion => Assembly.GetExecutingAssembly().GetName().Version;
        public Version STM32Version => (CurrentPrinter as IHaveInterfaceChip)?.InterfaceFirmware.FirmwareVersion;
        /// <summary>
        /// Both parts are padded, so 1.2 shows as "01.02". The text is empty when there is no
        /// interface chip.
        /// </summary>
        public string STM32VersionFormatted => CurrentPrinter is IHaveInterfaceChip ch 
            ? $"{ch.InterfaceFirmware.FirmwareVersion.Major:D2}.{ch.InterfaceFirmware.FirmwareVersion.Minor:D2}"
            : "";
        public bool SuppressAlignmentFlag
        {
            get => CurrentPrinter.PrintHead.SuppressAlignmentWarning;
            set
            {
                if (CurrentPrinter.PrintHead.SuppressAlignmentWarning != value)
                {
                    _trace.Info($"Setting suppress Alignment flag - old: {CurrentPrinter.PrintHead.SuppressAlignmentWarning} new: {value}");
                    CurrentPrinter.PrintHead.SetSuppressAlignmentWarning(value, false);
                }
            }
        }
        public int UsbSerialNumber
        {
            // The typed value stays local until SetUsbSerialNumber writes it to the printer.
            get => _tempUsb ?? CurrentPrinter.UsbSerialNumber.CurrentValue;
            set
            {
                if (UsbSerialNumber != value)
                {
                    _trace.Info($"Setting Temporary USB value - old: {UsbSerialNumber} new: {value}");
                    _tempUsb = value;
                    OnPropertyChanged("UsbSerialNumber");
                    // NewUsbValid depends on UsbSerialNumber, so its binding has to be refreshed
                    // too.
                    OnPropertyChanged("NewUsbValid");
                }
            }
        }

        public void GenerateUsb()
        {
            // Assigning through the property logs the change and refreshes the validity check.
            UsbSerialNumber = CurrentPrinter.UsbSerialNumber.GenerateNewValue();
            _trace.Info($"New USB generated {UsbSerialNumber}");
        }
        public void ResetFactoryDefaults()
        {
            _trace.Info($"{CurrentPrinter.PrinterName}: Resetting factory defaults");
            CurrentPrinter.DeviceInfo.ResetToFactoryDefaults();
        }
        public void SetUsbSerialNumber()
        {
            // CurrentValue is read before the write, so the log shows the old number.
            _trace.Info($"{CurrentPrinter.PrinterName}: Setting serial number from {CurrentPrinter.UsbSerialNumber.CurrentValue} to {UsbSerialNumber}");
            CurrentPrinter.UsbSerialNumber.SetUsbSerialNumber(UsbSerialNumber);
            // Dropping the pending value makes the getter read the printer again.
            _tempUsb = null;
        }

        public override string ToString()
        {
            return "Printer Settings";
        }

        private void CurrentPrinter_StatusChanged(object sender, EventArgs e)
        {
            // Skipped while the user is editing, so a status refresh does not replace the value
            // being typed.
            if (!_pages.IsEditing)
                OnPropertyChanged("MaintenancePages");
            if (!_spits.IsEditing)
                OnPropertyChanged("MaintenanceSpits");
            OnPropertyChanged("CurrentState");
            OnPropertyChanged("CurrentStateUI");
            OnPropertyChanged("CantSendCommands");
            OnPropertyChanged("SuppressAlignmentFlag");
            OnPropertyChanged("LoopCreation");
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Does nothing when the printer has no stock feed.
        /// </summary>
        public void CalibratePaperOut()
        {
            (CurrentPrinter as IHaveStockFeed)?.StockFeed.CalibratePaperOut();
        }

        public bool HasPaper()
        {
            // Any one of these errors counts as no paper. An empty error list means paper is
            // loaded.
            if (CurrentPrinter.ErrorList.Contains(PrinterError.TransportReadyPositionMismatch) 
                || CurrentPrinter.ErrorList.Contains(PrinterError.MediaOutDetected) 
                || CurrentPrinter.ErrorList.Contains(PrinterError.StockDriveUnexpectedMediaOut))
                return false;
            return true;
        }
    }
}
