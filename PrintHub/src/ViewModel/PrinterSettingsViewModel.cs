/*
 * Exposes one printer's settings and status for data binding. Most properties read straight from
 * the printer on each access, while the maintenance intervals and the USB serial number hold
 * edited values locally. The printer's StatusChanged event drives PropertyChanged notifications
 * for the status-dependent properties. A new USB serial number is staged through UsbSerialNumber,
 * either typed in or produced by GenerateUsb, and checked via NewUsbValid. It is written only when
 * SetUsbSerialNumber is called, which then drops the staged value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ElreVel.Logging;
using PrinterLibrary.Modules;
using PrintHub.Model;
using PrinterLibrary;

namespace PrintHub.ViewModel
{
    public class PrinterSettingsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each aggregator is built around the matching cartridge setter; its LastValue, when set,
        /// overrides the cartridge's reported value in the getters below.
        /// </summary>
        private readonly ActionAggregator<int> _pages;
        private readonly ActionAggregator<int> _spits;
        /// <summary>
        /// Pending USB serial number, typed or generated but not yet written; null means the
        /// printer's own number is shown.
        /// </summary>
        private int? _tempUsb;

        private readonly ITrace _trace = TracerST.Instance;

        public PrinterSettingsViewModel()
        {

        }
        public PrinterSettingsViewModel(ITorlafenPrinter printer)
        {
            _trace = TracerST.Instance;
            CurrentPrinter = printer;
            _spits = new ActionAggregator<int>(CurrentPrinter.Cartridge.SetSecondsBetweenMaintenanceSpits);
            _pages = new ActionAggregator<int>(CurrentPrinter.Cartridge.SetPagesBetweenMaintenanceWipes);
            // This subscription is what keeps the status-dependent bindings current; see
            // CurrentPrinter_StatusChanged.
            CurrentPrinter.StatusChanged += CurrentPrinter_StatusChanged;
        }
        public bool CantSendCommands => !CurrentPrinter.CanSendCommands;
        public ITorlafenPrinter CurrentPrinter { get; }
        public SystemStatus CurrentState => CurrentPrinter.CurrentState;
        /// <summary>
        /// A new wrapper is built from the printer's state on every read.
        /// </summary>
        public SystemStatusUI CurrentStateUI => new SystemStatusUI(CurrentPrinter.CurrentState);


        public string DeviceSerialNumber => CurrentPrinter.DeviceInfo.GetDeviceSerialNumber();
        public string DriverName => CurrentPrinter.DriverName;
        public Version DriverVersion => CurrentPrinter.DriverVersion;
        public bool LoopCreation
        {
            // Reads as false on any printer that is not an LX910, and the setter then does
            // nothing.
            get => CurrentPrinter is LX910 printer && printer.LoopFeed.EnableLoopCreation;
            set
            {
                if (CurrentPrinter is LX910 printer)
                {
                    printer.LoopFeed.SetEnableLoopCreation(value);
                }

            }
        }
        public int MaintenancePages
        {
            // An edited value held by the aggregator wins over the cartridge's reported interval.
            get => _pages.LastValue ?? CurrentPrinter.Cartridge.PagesBetweenMaintenanceWipes;
            set
            {
                // The comparison is against the effective value, so re-entering the shown number
                // neither logs nor touches the aggregator; no PropertyChanged is raised here.
                if (MaintenancePages != value)
                {
                    _trace.Info($"Settings Maintenace Pages Value - old: {MaintenancePages} new: {value}");
                    _pages.LastValue = value;
                }
            }
        }

        public int MaintenanceSpits
        {
            get => _spits.LastValue ?? CurrentPrinter.Cartridge.SecondsBetweenMaintenanceSpits;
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
        /// True only when the staged or current number is within the printer's accepted range and
        /// not already in use.
        /// </summary>
        public bool NewUsbValid => CurrentPrinter.USBSerialValueInRange(UsbSerialNumber)
                                   && !CurrentPrinter.SerialNumberInUse(UsbSerialNumber);
        public string PGA => CurrentPrinter.HC11.PgaVersion.ToString();
        public DateTime PrinterFirmwareDate => CurrentPrinter.HC11.FirmwareDate;

        public string PrinterFirmwareDateOnly => CurrentPrinter.HC11.FirmwareDate.ToShortDateString();
        public Version PrinterFirmwareVersion => CurrentPrinter.HC11.FirmwareVersion;
        /// <summary>
        /// Minor is zero-padded, so firmware 3.7 shows as "3.07".
        /// </summary>
        public string PrinterFirmwareVersionFormatted => $"{CurrentPrinter.HC11.FirmwareVersion.Major}.{CurrentPrinter.HC11.FirmwareVersion.Minor:D2}";
        public Version SoftwareVersion => Assembly.GetExecutingAssembly().GetName().Version;
        public Version STM32Version => (CurrentPrinter as IHaveSTM32)?.STM32.FirmwareVersion;
        /// <summary>
        /// Both parts are padded to two digits, so 1.5 gives "01.05"; printers without an STM32
        /// give an empty string.
        /// </summary>
        public string STM32VersionFormatted => CurrentPrinter is IHaveSTM32 ch 
            ? $"{ch.STM32.FirmwareVersion.Major:D2}.{ch.STM32.FirmwareVersion.Minor:D2}"
            : "";
        public bool SuppressAlignmentFlag
        {
            get => CurrentPrinter.Cartridge.SuppressAlignmentNeeded;
            set
            {
                if (CurrentPrinter.Cartridge.SuppressAlignmentNeeded != value)
                {
                    _trace.Info($"Setting suppress Alignment flag - old: {CurrentPrinter.Cartridge.SuppressAlignmentNeeded} new: {value}");
                    CurrentPrinter.Cartridge.SetSuppressAlignmentNeeded(value);
                }
            }
        }
        public int UsbSerialNumber
        {
            // Falls back to parsing the printer's string: "0042" yields 42, and a non-numeric
            // value yields 0.
            get => _tempUsb ?? (int.TryParse(CurrentPrinter.USBSerialNumber, out var usb) ? usb : 0);
            set
            {
                if (UsbSerialNumber != value)
                {
                    _trace.Info($"Setting Temporary USB value - old: {UsbSerialNumber} new: {value}");
                    _tempUsb = value;
                    OnPropertyChanged("UsbSerialNumber");
                    // NewUsbValid is derived from this value, so views must re-read it too.
                    OnPropertyChanged("NewUsbValid");
                }
            }
        }

        public void GenerateUsb()
        {
            // Assigned through the property so the change is logged and both notifications fire;
            // nothing reaches the printer until SetUsbSerialNumber.
            UsbSerialNumber = CurrentPrinter.GenerateNewSerialNumber();
            _trace.Info($"New USB generated {UsbSerialNumber}");
        }
        public void ResetFactoryDefaults()
        {
            _trace.Info($"{CurrentPrinter.PrinterName}: Resetting factory defaults");
            CurrentPrinter.DeviceInfo.ResetToFactoryDefaults();
        }
        public void SetUsbSerialNumber()
        {
            // USBSerialNumber is read before the write, so the log shows the old number.
            _trace.Info($"{CurrentPrinter.PrinterName}: Setting serial number from {CurrentPrinter.USBSerialNumber} to {UsbSerialNumber}");
            CurrentPrinter.SetUsbSerialNumber(UsbSerialNumber);
            // Dropping the staged value makes the getter report the printer's number again.
            _tempUsb = null;
        }

        public override string ToString()
        {
            return "Printer Settings";
        }

        private void CurrentPrinter_StatusChanged(object sender, EventArgs e)
        {
            // While an aggregator reports an edit in progress, its property is not refreshed, so a
            // status update does not make bound views re-read it mid-edit.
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
        /// Sends the label feed its paper-out sensor calibration.
        /// </summary>
        public void CalibratePaperOut()
        {
            CurrentPrinter.LabelFeed.CalibratePaperOut();
        }

        public bool HasPaper()
        {
            // Any one of these three errors counts as having no paper.
            if (CurrentPrinter.ErrorList.Contains(PrinterError.PaperOut) 
                || CurrentPrinter.ErrorList.Contains(PrinterError.EndOfRoll) 
                || CurrentPrinter.ErrorList.Contains(PrinterError.TofEdgeSensingError))
                return false;
            return true;
        }
    }
}
