/*
 * Backs a report and quote window for a print job. It exposes job figures such as cost per page,
 * page count, elapsed time and cartridge use, along with an editable job name, quote currency and
 * cartridge cost. The print command sends the bound FixedDocument through a print dialog and
 * closes the window once printing is confirmed. The save command writes the whole document as XPS,
 * or only its first page as a JPG or PNG image, depending on the chosen extension. The quote
 * currency and the last save folder are stored in the shared settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Microsoft.Win32;
using ElreVel.Logging;
using ElreVel.UI.WPF;
using ElreVel.UI.WPF.Command;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrinterLibrary.Modules;
using PrintHub.Model;
using PrintHub.Properties;

namespace PrintHub.ViewModel
{
   public class PrintJobFormViewModel : ViewModelBase, IControlWindow
   {
      private readonly ITrace _trace = TracerST.Instance;
      private string _usersJobName;

      public List<CurrencyInfo> CurrencySymbols { get; } = CurrencyInfo.GetCurrencies();

      /// <summary>
      /// Leaves PrintJob, Controller and both commands null.
      /// </summary>
      public PrintJobFormViewModel()
      {
      }
      public PrintJobFormViewModel(PrintJobWrapper job)
      {
         PrintJob = job;

         Controller = new WindowSettingsController(Resources.PrintJobReportTitle)
         {
            ResizeMode = ResizeMode.CanResizeWithGrip,
            SizeToContent = SizeToContent.Manual,
            Width = 800,
            Height = 600,
            MinHeight = 300,
            MinWidth = 400,
         };
         // Both commands receive the FixedDocument to output as their parameter.
         PrintCommand = new RelayCommand<FixedDocument>(PrintDocument);
         SaveCommand = new RelayCommand<FixedDocument>(SaveDocument);
      }

      public ICommand PrintCommand { get; }

      public ICommand SaveCommand { get; }

      public WindowSettingsController Controller { get; }
      public PrintJobWrapper PrintJob { get; }
      private void PrintDocument(FixedDocument document)
      {
         var printDialog = new PrintDialog();
         if (printDialog.ShowDialog() == true)
         {
            printDialog.PrintDocument(document.DocumentPaginator, "Print");
            // The window is closed only after the user confirms the print dialog; cancelling keeps
            // it open.
            Controller.IsDone = true;
         }
      }
      private void SaveDocument(FixedDocument document)
      {
         FileDialog fileDialog = new SaveFileDialog
         {
            FileName = Path.GetFileNameWithoutExtension(JobName) + "_Quote",
            DefaultExt = "xps",
            AddExtension = true,
            Filter = "JPEG (*.jpg)|*.jpg|PNG (*.png)|*.png|Microsoft XPS (*.xps)|*.xps",
            InitialDirectory = Properties.Settings.Default.SaveLocations.CostReportLocation
         };
         if (fileDialog.ShowDialog() == true)
         {
            var fileName = fileDialog.FileName;
            // The folder is remembered for the next save in memory, even if the chosen extension
            // leads to no file being written.
            Properties.Settings.Default.SaveLocations.CostReportLocation = Path.GetDirectoryName(fileDialog.FileName);
            // The match ignores case, and an extension not listed is silently ignored. The
            // filter never offers ".pdf".
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
               case ".xps":
                  SaveDocumentAsXps(document, fileName);
                  return;
               case ".jpg":
                  SaveDocumentAsJpg(document, fileName);
                  return;
               case ".pdf":
                  SaveDocumentAsPdf(document, fileName);
                  return;
               case ".png":
                  SaveDocumentAsPng(document, fileName);
                  return;
               default:
                  return;
            }
         }
      }

      public double CostEstimate => PrintJob.CostPerPage;

      /// <summary>
      /// Builds the culture straight from the stored name, without the fallback that
      /// SelectedCurrency uses.
      /// </summary>
      public XmlLanguage CurrencyCulture => XmlLanguage.GetLanguage(new CultureInfo(Properties.Settings.Default.QuoteCurrencyCulture).Name);

      public string JobName
      {
         // A name the user typed takes precedence over the job's own name; setting it to null
         // makes the job's name show again.
         get { return _usersJobName ?? PrintJob.JobName; }
         set
         {
            if (JobName != value)
            {
               _trace.Info("[CHANGE] Job Name - old: " + JobName + " new: " + value);

               _usersJobName = value;
               OnPropertyChanged();
            }
         }
      }

      public double PercentagePerPrint => PrintJob.CartridgeUsedPerPrint.Maximum;

      public string PrinterTitle => PrintJob.PrinterUsed.DriverName;

      public int PrintsFromFull => PrintJob.PrintsPerCartridge;

      public CurrencyInfo SelectedCurrency
      {
         get
         {
            try
            {
               return new CurrencyInfo(new CultureInfo(Properties.Settings.Default.QuoteCurrencyCulture));
            }
            catch
            {
               // Any failure to build the stored culture falls back to "en-us".
               return new CurrencyInfo(new CultureInfo("en-us"));
            }
         }
         set
         {
            if (!SelectedCurrency.Equals(value))
            {
               _trace.Info("[CHANGE] Selected Currency - old: " + SelectedCurrency.CurrencySymbol + " new: " + value.CurrencySymbol);

               Properties.Settings.Default.QuoteCurrencyCulture = value.AssociatedCulture.Name;
               // CurrencyCulture is raised as well because it is derived from the same setting.
               OnPropertyChanged(nameof(SelectedCurrency));
               OnPropertyChanged(nameof(CurrencyCulture));
            }
         }
      }

      public TimeSpan TimeElapsed => PrintJob.TimeElapsed;

      /// <summary>
      /// A job with no prints gives zero instead of dividing by zero; for example, 300 seconds over
      /// 4 prints gives 75 seconds per print.
      /// </summary>
      public TimeSpan TimePerPrint => TotalPrints == 0 ? TimeSpan.FromSeconds(0) : TimeSpan.FromSeconds(TimeElapsed.TotalSeconds/TotalPrints);


      public int TotalPrints => PrintJob.PageCount;

      public double UserCartridgeCost
      {
         get
         {
            // The default cartridge cost is the fallback shown when the job has no printer. The
            // setter then keeps nothing.
            return PrintJob.PrinterUsed == null ? Cartridge.DefaultCost : PrintJob.PrinterUsed.Cartridge.Cost;
         }
         set
         {
            // Changes of 0.0001 or less are ignored. The new cost is written to the printer's own
            // cartridge object, and CostEstimate is notified afterwards.
            if (PrintJob.PrinterUsed != null && Math.Abs(PrintJob.PrinterUsed.Cartridge.Cost - value) > .0001)
            {
               _trace.Info($"[CHANGE] Cartridge Cost - old: {UserCartridgeCost} new: {value}");

               PrintJob.PrinterUsed.Cartridge.Cost = value;
               OnPropertyChanged();
               OnPropertyChanged(nameof(CostEstimate));
            }
         }
      }

      public void SaveDocumentAsJpg(FixedDocument document, string fileName)
      {
         // Only the first page of the document ends up in the image.
         var Encoder = new JpegBitmapEncoder
                       {
                          Frames = {BitmapFrame.Create(GetTargetFromDocument(document))}
                       };

         using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            Encoder.Save(stream);
      }

      public void SaveDocumentAsPdf(FixedDocument document, string fileName)
      {
      }

      public void SaveDocumentAsPng(FixedDocument document, string fileName)
      {
         var encoder = new PngBitmapEncoder
                       {
                          Frames = {BitmapFrame.Create(GetTargetFromDocument(document))}
                       };
         using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            encoder.Save(stream);
      }

      public void SaveDocumentAsXps(FixedDocument document, string fileName)
      {
         // An existing file is replaced, not opened as a package.
         File.Delete(fileName);
         // Opening with ReadWrite creates a new package at the path that was just cleared.
         using (var xps = new XpsDocument(fileName, FileAccess.ReadWrite))
            XpsDocument.CreateXpsDocumentWriter(xps).Write(document.DocumentPaginator);
      }

      private static RenderTargetBitmap GetTargetFromDocument(IDocumentPaginatorSource document)
      {
         // Only page 0 is rendered. At 96 dpi one device-independent unit equals one pixel, so a
         // page of 816 by 1056 units becomes an 816 by 1056 pixel bitmap, with any fractional size
         // truncated.
         var source = document.DocumentPaginator.GetPage(0);
         var target = new RenderTargetBitmap((int)source.Size.Width,
             (int)source.Size.Height,
             96, // WPF (Avalon) units are 96dpi based
             96,
             PixelFormats.Default);
         target.Render(source.Visual);
         return target;
      }
   }
}
