/*
 * Reads a media-capabilities XML string into a ZMMediaInfo, producing one CustomCardInfo for each
 * card element. ParseMedia loads the text into an XmlDocument, finds /media/cards and passes it to
 * ParseCards. ParseCards creates a fresh card list and calls ParseCard once per card child.
 * ParseCard reads the information, transfer_temps, transfer_speeds and laminator_adjustments
 * sections, setting only the fields whose elements exist. Failures while parsing cards are caught
 * and stored as text in errorText, but XML load errors in ParseMedia are not caught.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Zebra.Printing.ZMJXML
{
    public class MediaCapabilitiesXMLParser
    {
        /// <summary>
        /// Maps coercivity text case-insensitively: "Low" becomes 1, "HIGH" becomes 2, and anything
        /// else, such as "medium" or an empty string, becomes 0. A null argument throws on ToLower.
        /// </summary>
        private byte StringToCoercivity(string coercivity)
        {
            switch (coercivity.ToLower())
            {
                case "low":
                    return 1;
                case "high":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Fills customCardInfo from one card element, and any absent section or field leaves its
        /// existing value untouched. On any exception the remaining fields are skipped, the
        /// exception text goes into errorText and the method returns normally, so the caller still
        /// gets a partly filled card.
        /// </summary>
        private void ParseCard(XmlNode xmlNode, ref CustomCardInfo customCardInfo, ref String errorText)
        {
            try
            {
                XmlNode informationNode = xmlNode.SelectSingleNode("information");
                if (informationNode != null)
                {
                    XmlNode node = informationNode.SelectSingleNode("type");
                    if (node != null)
                    {
                        // Int32.Parse uses the current culture. float.Parse reads with the
                        // invariant culture, so "0.76" for thickness reads the same under a
                        // culture with a comma decimal separator.
                        customCardInfo.type = Int32.Parse(node.InnerText);
                        node = null;
                    }

                    node = informationNode.SelectSingleNode("zebra_part_number");
                    if (node != null)
                    {
                        customCardInfo.partNumber = node.InnerText;
                        node = null;
                    }

                    node = informationNode.SelectSingleNode("description");
                    if (node != null)
                    {
                        customCardInfo.description = node.InnerText;
                        node = null;
                    }

                    node = informationNode.SelectSingleNode("thickness");
                    if (node != null)
                    {
                        customCardInfo.thickness = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        node = null;
                    }

                    node = informationNode.SelectSingleNode("mag_stripe");
                    if (node != null)
                    {
                        // Only the exact lowercase text "yes" gives true, so "Yes", "true" or "1"
                        // give false.
                        customCardInfo.magStripe = (node.InnerText.Equals("yes")) ? true : false;
                        node = null;
                    }

                    node = informationNode.SelectSingleNode("contact_encode");
                    if (node != null)
                    {
                        customCardInfo.contactEncode = (node.InnerText.Equals("yes")) ? true : false;
                        node = null;
                    }

                    node = informationNode.SelectSingleNode("contactless_encode");
                    if (node != null)
                    {
                        customCardInfo.contactlessEncode = (node.InnerText.Equals("yes")) ? true : false;
                        node = null;
                    }

                    // Writes the same contactlessEncode field as contactless_encode. Because this
                    // step runs second, the value from non_contact_encode wins when both elements
                    // are present.
                    node = informationNode.SelectSingleNode("non_contact_encode");
                    if (node != null)
                    {
                        customCardInfo.contactlessEncode = (node.InnerText.Equals("yes")) ? true : false;
                        node = null;
                    }

                    node = informationNode.SelectSingleNode("coercivity");
                    if (node != null)
                    {
                        customCardInfo.coercivity = StringToCoercivity(node.InnerText);
                        node = null;
                    }
                }

                // Each temperature that is found gets a new MinMaxVal whose val comes from the
                // integer text, so a top_single of "165" makes topSingle.val 165. A non-integer
                // value throws and stops parsing of this card.
                XmlNode tempNode = xmlNode.SelectSingleNode("transfer_temps");
                if (tempNode != null)
                {
                    XmlNode node = tempNode.SelectSingleNode("top_single");
                    if (node != null)
                    {
                        customCardInfo.transferTemp.topSingle = new MinMaxVal();
                        customCardInfo.transferTemp.topSingle.val = Int32.Parse(node.InnerText);
                        node = null;
                    }

                    node = tempNode.SelectSingleNode("top_double");
                    if (node != null)
                    {
                        customCardInfo.transferTemp.topDouble = new MinMaxVal();
                        customCardInfo.transferTemp.topDouble.val = Int32.Parse(node.InnerText);
                    }

                    node = tempNode.SelectSingleNode("bot_single");
                    if (node != null)
                    {
                        customCardInfo.transferTemp.bottomSingle = new MinMaxVal();
                        customCardInfo.transferTemp.bottomSingle.val = Int32.Parse(node.InnerText);
                    }

                    node = tempNode.SelectSingleNode("bot_double");
                    if (node != null)
                    {
                        customCardInfo.transferTemp.bottomDouble = new MinMaxVal();
                        customCardInfo.transferTemp.bottomDouble.val = Int32.Parse(node.InnerText);
                    }
                }

                // Speed values are parsed with the invariant culture, so "2.5" gives 2.5. They are
                // written into the existing inputSingle, inputDouble, outputSingle and
                // outputDouble members rather than into new MinMaxVal instances.
                XmlNode speedNode = xmlNode.SelectSingleNode("transfer_speeds");
                if (speedNode != null)
                {
                    XmlNode node = speedNode.SelectSingleNode("input_single");
                    if (node != null)
                    {
                        customCardInfo.transferSpeed.inputSingle.val = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        node = null;
                    }

                    node = speedNode.SelectSingleNode("input_double");
                    if (node != null)
                    {
                        customCardInfo.transferSpeed.inputDouble.val = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        node = null;
                    }

                    node = speedNode.SelectSingleNode("output_single");
                    if (node != null)
                    {
                        customCardInfo.transferSpeed.outputSingle.val = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        node = null;
                    }

                    node = speedNode.SelectSingleNode("output_double");
                    if (node != null)
                    {
                        customCardInfo.transferSpeed.outputDouble.val = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        node = null;
                    }
                }

                // The two temperature adjustments each get a new MinMaxVal holding an integer.
                // speed_adjust is read as a float into the existing speedAdjust member.
                XmlNode lamAdjustmentsNode = xmlNode.SelectSingleNode("laminator_adjustments");
                if (lamAdjustmentsNode != null)
                {
                    XmlNode node = lamAdjustmentsNode.SelectSingleNode("top_temp_adjust");
                    if (node != null)
                    {
                        customCardInfo.lamAdjustments.topTempAdjust = new MinMaxVal();
                        customCardInfo.lamAdjustments.topTempAdjust.val = Int32.Parse(node.InnerText);
                        node = null;
                    }

                    node = lamAdjustmentsNode.SelectSingleNode("bot_temp_adjust");
                    if (node != null)
                    {
                        customCardInfo.lamAdjustments.bottomTempAdjust = new MinMaxVal();
                        customCardInfo.lamAdjustments.bottomTempAdjust.val = Int32.Parse(node.InnerText);
                        node = null;
                    }

                    node = lamAdjustmentsNode.SelectSingleNode("speed_adjust");
                    if (node != null)
                    {
                        customCardInfo.lamAdjustments.speedAdjust.val = float.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        node = null;
                    }
                }
                
            }
            catch (Exception exc)
            {
                errorText = exc.ToString();
            }
        }

        /// <summary>
        /// Replaces mediaInfo.cards with a new list, which drops any earlier cards, then adds one
        /// entry per card child in document order. ParseCard handles its own exceptions, so a bad
        /// card is still added and later cards are still read. errorText keeps only the last
        /// failure recorded, and a later successful card does not clear it.
        /// </summary>
        private void ParseCards(XmlNode xmlNode, ref ZMMediaInfo mediaInfo, ref String errorText)
        {
            try
            {
                // The relative path "card" selects only direct children of the cards element.
                XmlNodeList all_cards = xmlNode.SelectNodes("card");
                mediaInfo.cards = new List<CustomCardInfo>();

                for (int i = 0; i < all_cards.Count; i++)
                {
                    CustomCardInfo customCardInfo = new CustomCardInfo();
                    ParseCard(all_cards.Item(i), ref customCardInfo, ref errorText);
                    mediaInfo.cards.Add(customCardInfo);
                }
            }
            catch (Exception exc)
            {
                errorText = exc.ToString();
            }
        }

        /// <summary>
        /// Entry point that fills mediaInfo from the XML text. If the root is not media or has no
        /// cards child, mediaInfo and errorText are left unchanged. Malformed XML throws from Load,
        /// and unlike failures during card parsing, that exception reaches the caller.
        /// </summary>
        public void ParseMedia(string mediaXML, ref ZMMediaInfo mediaInfo, ref String errorText)
        {
            XmlReader reader = XmlReader.Create(new StringReader(mediaXML));
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);

            // The leading slash makes the path absolute from the document root, so it matches only
            // when the root element is media. If there are several cards elements, only the first
            // is used.
            XmlNode node = doc.DocumentElement.SelectSingleNode("/media/cards");
            if (node != null)
            {
                ParseCards(node, ref mediaInfo, ref errorText);
                node = null;
            }

            doc = null;
            // This line is not reached if Load throws, because nothing in this method catches that
            // exception.
            reader.Close();
        }
    }
}
