/*
 * Reads and writes the per-printer statistics as a list of Printer elements, each with a Name
 * attribute. The content of each element is handed to PrinterStatistics to read or write. ReadXml
 * clears the dictionary first. It reads past an empty element, leaving the dictionary empty. When
 * the same name appears twice, the later element wins. WriteXml writes only the Printer children,
 * because the serializer writes the surrounding element.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using PrinterLibrary.Statistics;

namespace PrintHub.ViewModel
{
    /// <summary>
    /// The statistics of each printer by name, kept in the settings between runs.
    /// </summary>
    public class StatisticDictionary : Dictionary<string, PrinterStatistics>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            Clear();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            while (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Printer")
            {
                // The name has to be read before ReadStartElement, which moves the reader off this
                // element's attributes.
                var name = reader.GetAttribute("Name");
                reader.ReadStartElement();
                reader.MoveToContent();
                var statistics = new PrinterStatistics();
                statistics.ReadXml(reader);
                this[name] = statistics;
                // Skips whitespace so that ReadEndElement finds the closing Printer tag.
                reader.MoveToContent();
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var printer in this)
            {
                writer.WriteStartElement("Printer");
                writer.WriteAttributeString("Name", printer.Key);
                printer.Value.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }
}
