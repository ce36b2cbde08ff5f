/*
 * Describes the models the manager can find. Each registration carries the driver it matches,
 * vendor and product ids, and a list of subtypes, and the generic form adds a constructor
 * delegate. Find searches the subtypes depth first before checking its own driver name, so the
 * deepest matching registration answers. The manager then calls Create on the registration that
 * Find returned.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinterLibrary
{
    /// <summary>
    /// Printer vendors whose models the hub knows.
    /// </summary>
    public enum Vendor
    {
        Torlafen,
        Infiniti
    }

    /// <summary>
    /// A vendor or product identifier of a registered model.
    /// </summary>
    public class RegistryId
    {
        private readonly string _value;

        private RegistryId(string value)
        {
            _value = value;
        }

        public static RegistryId FromString(string value)
        {
            return new RegistryId(value);
        }

        public static RegistryId FromVendor(Vendor vendor)
        {
            // The id text is the enum member's name, so Vendor.Torlafen gives "Torlafen".
            return new RegistryId(vendor.ToString());
        }

        public override string ToString()
        {
            return _value;
        }
    }

    /// <summary>
    /// The Windows driver a model is installed with.
    /// </summary>
    public class DriverInfo
    {
        /// <summary>
        /// The ini file is optional and stays null when a model is given none.
        /// </summary>
        public DriverInfo(string driverName, string driverDll, string iniFile = null)
        {
            DriverName = driverName;
            DriverDll = driverDll;
            IniFile = iniFile;
        }

        public string DriverDll { get; }
        public string DriverName { get; }
        public string IniFile { get; }
    }

    public delegate T PrinterConstructor<T>(string printerName, IPrinterConnection connection) where T : ITorlafenPrinter;

    /// <summary>
    /// A model the manager can find: installed printers whose driver matches are built as this
    /// model, unless one of its subtypes matches first.
    /// </summary>
    public abstract class PrinterRegistration
    {
        private readonly List<PrinterRegistration> _subTypes = new List<PrinterRegistration>();

        protected PrinterRegistration(DriverInfo driver, RegistryId vendorId, RegistryId productId)
        {
            Driver = driver;
            VendorId = vendorId;
            ProductId = productId;
        }

        public DriverInfo Driver { get; }
        public RegistryId ProductId { get; }
        public RegistryId VendorId { get; }

        /// <summary>
        /// The duplicate check is by reference, as in PrinterManager.Register.
        /// </summary>
        public void AddSubType(PrinterRegistration subType)
        {
            if (!_subTypes.Contains(subType))
                _subTypes.Add(subType);
        }

        /// <summary>
        /// Driver names are compared with ordinal, case-sensitive string equality. For example,
        /// suppose the LX500 registration had RX500(true) as a subtype. A printer on "Color Label
        /// 500 RFID" would match that subtype and be built as an RX500. A printer on "Color Label
        /// 500" would fall through to the LX500 registration itself. A null result means neither
        /// this registration nor any subtype matches.
        /// </summary>
        internal PrinterRegistration Find(string driverName)
        {
            return _subTypes.Select(s => s.Find(driverName)).FirstOrDefault(s => s != null)
                   ?? (Driver.DriverName == driverName ? this : null);
        }

        internal abstract ITorlafenPrinter Create(string printerName, IPrinterConnection connection);
    }

    public class PrinterRegistration<T> : PrinterRegistration where T : ITorlafenPrinter
    {
        private readonly PrinterConstructor<T> _constructor;

        public PrinterRegistration(PrinterConstructor<T> constructor, DriverInfo driver, RegistryId vendorId, RegistryId productId)
            : base(driver, vendorId, productId)
        {
            _constructor = constructor;
        }

        /// <summary>
        /// Builds the printer through the delegate given at registration; nothing else is checked
        /// here.
        /// </summary>
        internal override ITorlafenPrinter Create(string printerName, IPrinterConnection connection)
        {
            return _constructor(printerName, connection);
        }
    }
}
