/*
 * Supplies fixed design-time data for the printer collection view: two mock printers with empty
 * statistics, the first doubling as the error printer, plus constant display flags.
 */
using System.Collections.Generic;
using PrinterLibrary;
using PrinterLibrary.Mock;
using PrintHub.Model;

namespace PrintHub.ViewModel
{
   public class DesignPrinterCollectionViewModel
   {
      public PrinterViewModel ActivePrinter { get; set; } 

      public bool? DialogResult { get; }

      public List<PrinterViewModel> AvailablePrinters { get; } = new List<PrinterViewModel>
      {
         new PrinterViewModel(new MockRX500("UnicornLX500"), new StatisticDictionary()),
         new PrinterViewModel(new MockRX500("PizzaLX910"), new StatisticDictionary()),
      };

      /// <summary>
      /// Always the first mock printer, so the list must not be empty.
      /// </summary>
      public ITorlafenPrinter ErrorPrinter => AvailablePrinters[0].AssociatedPrinter;

      public bool OnlineOnly { get; set; } = false;

      /// <summary>
      /// Fixed at false, while ShowErrors is a settable flag that defaults to true.
      /// </summary>
      public bool ShowError => false;
      public bool ShowErrors { get; set; } = true;

      public bool ShowUpdates { get; set; } = false;
   }
}
