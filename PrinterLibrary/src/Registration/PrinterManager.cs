/*
 * Keeps one printer object for each installed printer whose driver matches a registered model.
 * RefreshPrinterList asks the findInstalled delegate for the installed printers and matches each
 * driver name against the registrations in the order they were added. It reuses the object already
 * held under the same printer name, or builds one with a new connection from the connect delegate,
 * and then passes the list to the held collection's RefreshList. A model is found only if its
 * registration was added before the refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrinterLibrary
{
    public interface IManagePrinters
    {
        TorlafenPrinterCollection GetAllPrinters();
        void RefreshPrinterList();
        void Register(PrinterRegistration registration);
    }

    /// <summary>
    /// Finds the installed printers of the registered models and keeps one object per printer.
    /// </summary>
    public class PrinterManager : IManagePrinters
    {
        private readonly Func<string, IPrinterConnection> _connect;
        private readonly Func<IEnumerable<InstalledPrinter>> _findInstalled;
        private readonly TorlafenPrinterCollection _printers = new TorlafenPrinterCollection();
        private readonly List<PrinterRegistration> _registrations = new List<PrinterRegistration>();

        /// <param name="findInstalled">Lists the installed printers</param>
        /// <param name="connect">Opens the connection to a printer by name</param>
        public PrinterManager(Func<IEnumerable<InstalledPrinter>> findInstalled, Func<string, IPrinterConnection> connect)
        {
            _findInstalled = findInstalled;
            _connect = connect;
        }

        /// <summary>
        /// The manager of this computer's printers, reached through the Windows spooler.
        /// </summary>
        public static PrinterManager Instance { get; } = new PrinterManager(WindowsPrinterBridge.GetInstalledPrinters, name => new PrinterConnection(name));

        public TorlafenPrinterCollection GetAllPrinters()
        {
            // Callers get a new collection built from the held one rather than the held collection
            // itself.
            return new TorlafenPrinterCollection(_printers);
        }

        public void RefreshPrinterList()
        {
            var found = new List<ITorlafenPrinter>();
            var known = _printers.ToList();
            foreach (var installed in _findInstalled())
            {
                // The first registration, in order of registration, whose Find returns a match
                // wins. Printers whose driver no registration knows are skipped.
                var registration = _registrations.Select(r => r.Find(installed.DriverName)).FirstOrDefault(r => r != null);
                if (registration == null) continue;

                // Reuse goes by printer name alone, so a printer that keeps its name keeps its
                // existing object, even if its driver now matches another model.
                var printer = known.FirstOrDefault(p => p.PrinterName == installed.PrinterName)
                              ?? registration.Create(installed.PrinterName, _connect(installed.PrinterName));
                // Only TorlafenPrinter objects learn their manager; other ITorlafenPrinter
                // implementations are added without it.
                if (printer is TorlafenPrinter torlafenPrinter)
                    torlafenPrinter.Manager = this;
                found.Add(printer);
            }
            // Printers missing from this pass are not in the list handed to RefreshList.
            _printers.RefreshList(new TorlafenPrinterCollection(found));
        }

        public void Register(PrinterRegistration registration)
        {
            // Duplicates are detected by reference, because PrinterRegistration does not override
            // Equals. Registering RX500(true) twice adds it once, since both calls return the same
            // instance.
            if (!_registrations.Contains(registration))
                _registrations.Add(registration);
        }
    }
}
