/*
 * Builds an XML snapshot of every printer in a collection under one Computer element stamped with
 * the computer name and current time. Each printer becomes an element holding its name, USB serial
 * and state; ink level and any errors are added only when the printer is online.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PrinterLibrary.Statistics {

  public static class PrinterStatusXMLGenerator {


    public static XDocument AllPrinterStatusXML(this TorlafenPrinterCollection printerCollection, string computerName) {
      var xDocument = new XDocument();
      xDocument.Add(printerCollection.ComputerElementXML(computerName));
      return xDocument;
    }

    public static XElement ComputerElementXML(this TorlafenPrinterCollection printerCollection, string computerName) {
      var xElement = new XElement(XName.Get("Computer"));
      xElement.SetAttributeValue(XName.Get("ComputerName"), computerName);
      xElement.SetAttributeValue(XName.Get("TimeStamp"), DateTime.Now);

      foreach (TorlafenPrinter printer in printerCollection)
        xElement.Add(PrinterElementXML(printer));

      return xElement;
    }

    public static XElement ErrorsElement(IList<PrinterError> errorList) {
      var returnXElement = new XElement(XName.Get("Errors"));
      foreach (var printerError in errorList)
        returnXElement.Add(new XElement(XName.Get($"{printerError}")));
      return returnXElement;
    }

    public static XElement InkElement(this ITorlafenPrinter printer) {
      return new XElement(
                          XName.Get("InkLevels"), $"{printer.Cartridge.PercentRemaining:p0}");
    }

    public static XElement PrinterElementXML(this TorlafenPrinter printer) {
      // The element is named after the printer's runtime type, so different printer classes
      // produce differently named elements.
      var xElement = new XElement(XName.Get(printer.GetType().Name));
      xElement.SetAttributeValue(XName.Get("PrinterName"), printer.PrinterName);
      xElement.SetAttributeValue(XName.Get("USBSerial"), printer.USBSerialNumber);
      xElement.SetElementValue(XName.Get("Status"), $"{printer.CurrentState}");


      if (!printer.PrinterOffline) {
        xElement.Add(InkElement(printer));

        // Add the errors only if there are any, to keep it small
        if (printer.HasErrors) {
          xElement.Add(ErrorsElement(printer.ErrorList));
        }
      }

      return xElement;
    }
  }
}
