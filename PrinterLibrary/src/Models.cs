using PrinterLibrary.Modules;

namespace PrinterLibrary
{
    // The code names these models but holds no command set or parser of their own; like the
    // Elvelix iColor 200 each reuses LX910 behaviour with its own name and driver.

    public class IP60 : LX910
    {
        public IP60(string printerName, IPrinterConnection connection) : base(printerName, connection)
        {
        }

        public static DriverInfo DefaultDriver => new DriverInfo("Color Label IP60", "PT_IP60_d.dll", "pt_ip60.ini");

        public override string CodeName => "IP60";

        public override DriverInfo Driver => DefaultDriver;
    }

    public class LX500 : LX910, ILX500Printer
    {
        public LX500(string printerName, IPrinterConnection connection) : base(printerName, connection)
        {
        }

        public static DriverInfo DefaultDriver => new DriverInfo("Color Label 500", "PT_500_d.dll", "pt_lp500.ini");

        public override string CodeName => "LX500";

        public override DriverInfo Driver => DefaultDriver;
    }

    /// <summary>
    /// The LX500 with an RFID encoder.
    /// </summary>
    public class RX500 : LX500, IHaveRfid
    {
        public RX500(string printerName, IPrinterConnection connection) : base(printerName, connection)
        {
            RfidModule = new RfidModule(null, connection);
        }

        public static new DriverInfo DefaultDriver => new DriverInfo("Color Label 500 RFID", "PT_500_d.dll", "pt_lp500.ini");

        public override string CodeName => "RX500";

        public override DriverInfo Driver => DefaultDriver;

        public IRfidModule RfidModule { get; }
    }

    /// <summary>
    /// LX500 models share the LX910's surface.
    /// </summary>
    public interface ILX500Printer : ITorlafenPrinter
    {
    }

    /// <summary>
    /// The models this hub registers for its own OEM.
    /// </summary>
    public static class TorlafenRegistry
    {
        private static readonly RegistryId TorlafenVendor = RegistryId.FromVendor(Vendor.Torlafen);

        /// <summary>
        /// The product id all these models share with the LX910 (its PID).
        /// </summary>
        private static readonly RegistryId LabelProduct = RegistryId.FromString("0037");

        public static PrinterRegistration<IP60> IP60 { get; } = new PrinterRegistration<IP60>((name, connection) => new IP60(name, connection), PrinterLibrary.IP60.DefaultDriver, TorlafenVendor, LabelProduct);

        public static PrinterRegistration<LX500> LX500 { get; } = new PrinterRegistration<LX500>((name, connection) => new LX500(name, connection), PrinterLibrary.LX500.DefaultDriver, TorlafenVendor, LabelProduct);

        public static PrinterRegistration<LX910> LX910 { get; } = new PrinterRegistration<LX910>((name, connection) => new LX910(name, connection), new DriverInfo(PrinterLibrary.LX910.LX910DriverName, PrinterLibrary.LX910.LX910PrinterDriverDll, PrinterLibrary.LX910.LX910DriverIniFile), TorlafenVendor, LabelProduct);

        private static readonly PrinterRegistration<RX500> RX500ByRfidDriver = new PrinterRegistration<RX500>((name, connection) => new RX500(name, connection), PrinterLibrary.RX500.DefaultDriver, TorlafenVendor, LabelProduct);

        private static readonly PrinterRegistration<RX500> RX500ByLX500Driver = new PrinterRegistration<RX500>((name, connection) => new RX500(name, connection), PrinterLibrary.LX500.DefaultDriver, TorlafenVendor, LabelProduct);

        /// <summary>
        /// The RX500, found by its RFID driver, or by the LX500 driver it can also be installed
        /// with when rfidDriver is false. Each argument has one registration, so adding it as a
        /// subtype again changes nothing.
        /// </summary>
        public static PrinterRegistration<RX500> RX500(bool rfidDriver)
        {
            return rfidDriver ? RX500ByRfidDriver : RX500ByLX500Driver;
        }
    }
}
