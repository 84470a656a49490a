/*
 * Loads a capabilities XML string into an XmlDocument and copies each recognised setting into the
 * caller's ZMCaps, which is passed by ref and filled field by field. ParseCapabilities runs one
 * absolute XPath lookup per setting, and a missing element leaves its field unchanged. Text
 * becomes enums through exact comparisons or StringToEncoderType, and numbers through Parse. The
 * OCP language list goes to GetOCPLanguages and the internal encoder block to a ConfigXMLParser;
 * these are the only callees given errorText.
 */
namespace Zebra.Printing.ZMJXML
{
    using System;
    using System.IO;
    using System.Xml;

    public class GeneralCapabilitiesXMLParser
    {
        /// <summary>
        /// Lowercases the mag_encoder text before matching, so case is ignored: "JIS-II" becomes
        /// "jis-ii" and yields JIS, as does "jis". Any other text, including an empty element,
        /// yields None.
        /// </summary>
        private MagEncoderType StringToEncoderType(string magEncoderType)
        {
            // Lower case the data for indexing ...
            string type = magEncoderType.ToLower();

            switch (type)
            {
                case "iso":
                    return MagEncoderType.ISO;
                case "aamva":
                    return MagEncoderType.AAMVA;
                case "custom":
                    return MagEncoderType.Custom;
                case "binary":
                    return MagEncoderType.Binary;
                case "jis":
                case "jis-ii":
                    return MagEncoderType.JIS;
                default:
                    return MagEncoderType.None;
            }
        }
        /// <summary>
        /// Load sits outside any try, so text that is not well-formed XML throws to the caller. The
        /// XPath expressions are absolute, so if the root element is not capabilities, every lookup
        /// misses and printerCapabilities is left untouched.
        /// </summary>
        public void ParseCapabilities(string capabilitiesXML, ref ZMCaps printerCapabilities, ref string errorText)
        {
            XmlReader xmlReader = XmlReader.Create(new StringReader(capabilitiesXML));
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlReader);

            XmlNode node = doc.DocumentElement.SelectSingleNode("/capabilities/ocp_languages");
            if (node != null)
            {
                GetOCPLanguages(node, ref printerCapabilities, ref errorText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/memory/ram");
            if (node != null)
            {
                // Int32.Parse throws on non-numeric or out-of-range text. The parse then stops,
                // and the fields already read stay written.
                printerCapabilities.ramTotal = Int32.Parse(node.InnerText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/memory/flash");
            if (node != null)
            {
                printerCapabilities.flashTotal = Int64.Parse(node.InnerText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/print_system");
            if (node != null)
            {
                // The comparison is exact and case-sensitive: only "direct" gives DirectToCard,
                // and any other text, such as "Direct", falls back to MonoFlip. The enum is stored
                // as an int.
                printerCapabilities.printerType = (int)(node.InnerText.Equals("direct") ? PrinterType.DirectToCard : PrinterType.MonoFlip);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/print_type");
            if (node != null)
            {
                // Only the exact text "2_side" selects Dual; everything else counts as
                // single-sided.
                printerCapabilities.printerSide = node.InnerText.Equals("2_side") ? PrinterSides.Dual : PrinterSides.Single;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/image/logical_page/length");
            if (node != null)
            {
                printerCapabilities.logicalPageLength = Int32.Parse(node.InnerText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/image/logical_page/width");
            if (node != null)
            {
                printerCapabilities.logicalPageWidth = Int32.Parse(node.InnerText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/image/physical_page/length");
            if (node != null)
            {
                printerCapabilities.physicalPageLength = Int32.Parse(node.InnerText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/image/physical_page/width");
            if (node != null)
            {
                printerCapabilities.physicalPageWidth = Int32.Parse(node.InnerText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/mag_encoder");
            if (node != null)
            {
                printerCapabilities.magEncoderType = StringToEncoderType(node.InnerText);
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/mag_stripe");
            if (node != null)
            {
                printerCapabilities.magStripeLocation = node.InnerText.Equals("front") ? StripeLocation.eMagStripeFront : StripeLocation.eMagStripeBack;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/internal_encoder");
            if (node != null)
            {
                ConfigXMLParser configxmlobj = new ConfigXMLParser();
                configxmlobj.GetInternalEncoderInfo(node, ref printerCapabilities.internalEncoder, ref errorText);

                configxmlobj = null;
                node = null;
            }

            // One barcode element is enough to set barcode, and its content is not read. When no
            // barcode element exists, the field keeps its earlier value rather than being cleared.
            node = doc.DocumentElement.SelectSingleNode("/capabilities/barcodes/barcode");
            if (node != null)
            {
                printerCapabilities.barcode = true;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/laminator");
            if (node != null)
            {
                printerCapabilities.laminatorPresent = node.InnerText.Equals("present") ? true : false;
                node = null;
            }

            node = doc.DocumentElement.SelectSingleNode("/capabilities/laminator_type");
            if (node != null)
            {
                printerCapabilities.lamType = node.InnerText.Equals("2_side") ? PrinterSides.Dual : PrinterSides.Single;
                node = null;
            }

            doc = null;
            xmlReader.Close();
        }
        public void GetOCPLanguages(XmlNode xmlNode, ref ZMCaps printerCapabilities, ref string errorText)
        {
            // The array is sized by all child nodes of ocp_languages, which can include comments
            // or elements other than ocp_language. Slots that get no matching name stay null.
            printerCapabilities.OcpLanguages = new string[xmlNode.ChildNodes.Count];

            try
            {
                XmlNodeList nodelist = xmlNode.SelectNodes("ocp_language/name");
                // Index i walks both lists together, and XmlNodeList returns null past its end.
                // With three children but two names, the third slot stays null; names fill slots
                // in document order.
                for (int i = 0; i < xmlNode.ChildNodes.Count; i++)
                {
                    if (nodelist[i] != null)
                    {
                        printerCapabilities.OcpLanguages[i] = nodelist[i].InnerText;
                    }
                }
            }
            catch (Exception e)
            {
                // Only failures inside the loop are caught. errorText gets the full exception
                // text, and the array keeps whatever was filled before the failure.
                errorText = e.ToString();
            }
        }
    }
}
