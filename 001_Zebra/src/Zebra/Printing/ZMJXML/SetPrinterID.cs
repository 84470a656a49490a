/*
 * Converts between a PrinterIDInfo structure and a printer_id XML document whose child elements
 * carry identity and firmware version strings. ComposePrinterXML serialises the fields in a fixed
 * order through a Utf8StringWriter, and GetPrinterIDInformation reads the same element names back.
 * The two stay symmetric only while their name lists match. Composing reports failures through
 * errorText, while reading lets exceptions escape.
 */
namespace Zebra.Printing.ZMJXML
{
    using System;
    using System.IO;
    using System.Xml;

    public class SetPrinterID
    {
        /// <summary>
        /// rc is never changed, so the method returns true even when serialisation fails. Callers
        /// must test errorText, which is empty on success and holds the exception text otherwise.
        /// </summary>
        public bool ComposePrinterXML(PrinterIDInfo printerInfo, out string outputXML, out string errorText)
        {
            bool rc = true;
            errorText = "";
            outputXML = "";
            try
            {
                // Writing into a Utf8StringWriter makes the XML declaration say utf-8 rather than
                // the utf-16 a plain StringWriter would report.
                TextWriter textWriter = new Utf8StringWriter();
                XmlWriter xmlWriter = XmlWriter.Create(textWriter);
                xmlWriter.WriteStartDocument();

                // Elements appear in the output in the order they are written here. Renaming one
                // requires the same change in GetPrinterIDInformation, or that field will no
                // longer round-trip.
                xmlWriter.WriteStartElement("printer_id");
                xmlWriter.WriteElementString("vendor", printerInfo.vendor);
                xmlWriter.WriteElementString("printer_model", printerInfo.model);
                xmlWriter.WriteElementString("printer_serial", printerInfo.serialNumber);
                xmlWriter.WriteElementString("physical_address", printerInfo.mac);
                xmlWriter.WriteElementString("printhead_serial", printerInfo.printHeadSerial);
                xmlWriter.WriteElementString("oem_country", printerInfo.oemCode);
                xmlWriter.WriteElementString("firmware_version", printerInfo.fwVersion);
                xmlWriter.WriteElementString("hcb_fw_version", printerInfo.heaterVersion);
                xmlWriter.WriteElementString("mab_fw_version", printerInfo.mediaVersion);
                xmlWriter.WriteElementString("laminator_fw_version", printerInfo.lamFwVersion);
                xmlWriter.WriteElementString("lam_mab_fw_version", printerInfo.lamMabVersion);
                xmlWriter.WriteElementString("zmotif_version", printerInfo.zMotifVersion);

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();

                // Flush pushes the XmlWriter's buffered output into the StringWriter. Reading
                // textWriter before the flush could give a truncated or empty string.
                xmlWriter.Flush();

                outputXML = textWriter.ToString();
            }
            catch (Exception e)
            {
                errorText = e.ToString();
            }
            return rc;
        }

        /// <summary>
        /// Overwrites only the fields whose elements exist, leaving the others in printerInfo
        /// unchanged, and always returns true. Malformed XML makes Load throw instead.
        /// </summary>
        public bool GetPrinterIDInformation(string strXML, ref PrinterIDInfo printerInfo)
        {
            XmlReader mysrcXMLReader = XmlReader.Create(new StringReader(strXML));
            XmlDocument doc = new XmlDocument();
            doc.Load(mysrcXMLReader);

            // Absolute paths are resolved from the document root, so a root named anything but
            // printer_id leaves every field untouched.
            XmlNode node = doc.DocumentElement.SelectSingleNode("/printer_id/vendor");
            if (node != null)
            {
                printerInfo.vendor = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/printer_model");
            if (node != null)
            {
                printerInfo.model = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/printer_serial");
            if (node != null)
            {
                printerInfo.serialNumber = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/physical_address");
            if (node != null)
            {
                printerInfo.mac = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/printhead_serial");
            if (node != null)
            {
                printerInfo.printHeadSerial = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/oem_country");
            if (node != null)
            {
                printerInfo.oemCode = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/firmware_version");
            if (node != null)
            {
                printerInfo.fwVersion = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/hcb_fw_version");
            if (node != null)
            {
                printerInfo.heaterVersion = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/mab_fw_version");
            if (node != null)
            {
                printerInfo.mediaVersion = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/laminator_fw_version");
            if (node != null)
            {
                printerInfo.lamFwVersion = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/lam_mab_fw_version");
            if (node != null)
            {
                printerInfo.lamMabVersion = node.InnerText;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/printer_id/zmotif_version");
            if (node != null)
            {
                printerInfo.zMotifVersion = node.InnerText;
                node = null;
            }
            return true;
        }
    }
}
