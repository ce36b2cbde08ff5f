/*
 * Records one job's totals and round-trips them as attributes of a PrintJob element. WriteXml
 * writes the element with seven attributes. ReadXml takes the same names from the element the
 * reader is on, falling back to zero or an empty name for any attribute that is absent.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PrinterLibrary.Statistics {

  /// <summary>
  /// One print job and the pages, ink and time it used.
  /// </summary>
  public class PrintJob : IXmlSerializable {
    public ulong CyanSpitCount { get; set; }
    public int JobIdentifier { get; set; }
    public string JobName { get; set; } = "";
    public ulong MagentaSpitCount { get; set; }
    public uint PageCount { get; set; }
    /// <summary>
    /// Not part of the XML, so neither ReadXml nor WriteXml writes or restores it.
    /// </summary>
    public ITorlafenPrinter PrinterUsed { get; set; }
    public TimeSpan TimeElapsed { get; set; }
    public ulong YellowSpitCount { get; set; }

    public XmlSchema GetSchema() {
      return null;
    }

    /// <summary>
    /// Reads the attributes of the PrintJob element and leaves the reader on it.
    /// </summary>
    public void ReadXml(XmlReader reader) {
      // A missing attribute reads as "0"; text that is not a number makes Parse throw
      // FormatException.
      JobIdentifier = int.Parse(reader.GetAttribute("JobIdentifier") ?? "0");
      JobName = reader.GetAttribute("JobName") ?? "";
      PageCount = uint.Parse(reader.GetAttribute("PageCount") ?? "0");
      // Parses the hh:mm:ss text that WriteXml writes, e.g. 00:01:30 for ninety seconds.
      TimeElapsed = TimeSpan.Parse(reader.GetAttribute("TimeElapsed") ?? "0");
      CyanSpitCount = ulong.Parse(reader.GetAttribute("CyanSpitCount") ?? "0");
      MagentaSpitCount = ulong.Parse(reader.GetAttribute("MagentaSpitCount") ?? "0");
      YellowSpitCount = ulong.Parse(reader.GetAttribute("YellowSpitCount") ?? "0");
    }

    public void WriteXml(XmlWriter writer) {
      writer.WriteStartElement("PrintJob");
      writer.WriteAttributeString("JobIdentifier", JobIdentifier.ToString());
      writer.WriteAttributeString("JobName", JobName);
      writer.WriteAttributeString("PageCount", PageCount.ToString());
      writer.WriteAttributeString("TimeElapsed", TimeElapsed.ToString());
      writer.WriteAttributeString("CyanSpitCount", CyanSpitCount.ToString());
      writer.WriteAttributeString("MagentaSpitCount", MagentaSpitCount.ToString());
      writer.WriteAttributeString("YellowSpitCount", YellowSpitCount.ToString());
      writer.WriteEndElement();
    }
  }
}
