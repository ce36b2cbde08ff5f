using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PrinterLibrary
{
    /// <summary>
    /// The printers found on this computer. With OnlineOnly set, enumerating skips offline
    /// printers; UpdateStatus polls them all.
    /// </summary>
    public class TorlafenPrinterCollection : IEnumerable<ITorlafenPrinter>
    {
        private readonly List<ITorlafenPrinter> _printers = new List<ITorlafenPrinter>();

        public TorlafenPrinterCollection()
        {
        }

        public TorlafenPrinterCollection(IEnumerable<ITorlafenPrinter> printers)
        {
            _printers.AddRange(printers);
        }

        public bool OnlineOnly { get; set; }

        public IEnumerator<ITorlafenPrinter> GetEnumerator()
        {
            return Snapshot().Where(p => !OnlineOnly || p.CurrentState != SystemStatus.Offline).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Takes the printers of a newer list: a printer already here stays the same object,
        /// new ones are added and those gone are removed.
        /// </summary>
        public void RefreshList(TorlafenPrinterCollection recent)
        {
            var recentPrinters = recent.Snapshot();
            lock (_printers)
            {
                _printers.RemoveAll(p => !recentPrinters.Any(r => Same(p, r)));
                _printers.AddRange(recentPrinters.Where(r => !_printers.Any(p => Same(p, r))));
            }
        }

        public void UpdateStatus()
        {
            foreach (var printer in Snapshot())
                printer.UpdateStatus();
        }

        private static bool Same(ITorlafenPrinter a, ITorlafenPrinter b)
        {
            return a.PrinterName == b.PrinterName && a.GetType() == b.GetType();
        }

        private List<ITorlafenPrinter> Snapshot()
        {
            lock (_printers)
                return _printers.ToList();
        }
    }
}
