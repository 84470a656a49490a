/*
 * Reads a cleaning-history XML string and, for each of six cleaning areas, keeps the cards count
 * of the entry with the highest sequence number. Each cleaning entry supplies a type code from 1
 * to 6 that selects the area, a cards count and a number. A per-area array of the best numbers
 * seen so far decides whether a later entry replaces the stored count in the caller's
 * ZMCleaningLogCounts. Areas with no entry keep their earlier values.
 */
namespace Zebra.Printing.ZMJXML
{
    using System;
    using System.IO;
    using System.Xml;

    public class ZMJCleaningLogParser
    {
        /// <summary>
        /// Load and Int32.Parse are not guarded, so malformed XML or a non-numeric type, cards or
        /// number throws. Counts from entries already processed stay written.
        /// </summary>
        public void ParseCleaningLog(ref string cleaningLogXML, ref ZMCleaningLogCounts cleaningLogCounts, ref string errorText)
        {
            XmlReader xmlReader = XmlReader.Create(new StringReader(cleaningLogXML));
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlReader);

            // These constants are slots in sequence, and type code t uses slot t - 1: for example,
            // type 3 updates TRANSFER_ROLLER at index 2.
            int FEEDER = 0;
            int ATM = 1;
            int TRANSFER_ROLLER = 2;
            int CARD_PATH = 3;
            int OVEN = 4;
            int ROLLERS = 5;

            // Starting every slot at -1 lets the first entry for an area win even when its number
            // element is missing, because -1 >= -1.
            int[] sequence = new int[6] { -1, -1, -1, -1, -1, -1 };

            XmlNodeList nodelist = doc.DocumentElement.SelectNodes("/get_log_cleaning_history/cleaning");

            if (nodelist != null)
            {
                // Figure out latest for each entry
                for (int j = 0; j < nodelist.Count; j++)
                {
                    XmlNode node = nodelist[j];
                    if (node != null)
                    {
                        // Find out how many cards printed last time for each area
                        XmlNode subNode = node.SelectSingleNode("type");
                        // Missing child elements leave these values at -1. A missing cards value
                        // is stored as -1 if its entry wins its area.
                        int type = -1;
                        int cards = -1;
                        int number = -1;
                        if (subNode != null)
                        {
                            type = Int32.Parse(subNode.InnerText);
                        }
                        subNode = node.SelectSingleNode("cards");
                        if (subNode != null)
                        {
                            cards = Int32.Parse(subNode.InnerText);
                        }

                        subNode = node.SelectSingleNode("number");
                        if (subNode != null)
                        {
                            number = Int32.Parse(subNode.InnerText);
                        }

                        switch (type)
                        {
                            case 1:
                                {
                                    // Using >= means a later entry with an equal number replaces
                                    // an earlier one. For example, feeder entries numbered 4, 9
                                    // and 6 in document order store the cards of the entry
                                    // numbered 9, because 6 < 9 is skipped.
                                    if (number >= sequence[FEEDER])
                                    {
                                        sequence[FEEDER] = number;
                                        cleaningLogCounts.cardsSinceLastCleaningInFeeder = cards;
                                    }
                                    break;
                                }
                            case 2:
                                {
                                    if (number >= sequence[ATM])
                                    {
                                        sequence[ATM] = number;
                                        cleaningLogCounts.cardsSinceLastCleaningInATM = cards;
                                    }
                                    break;
                                }
                            case 3:
                                {
                                    if (number >= sequence[TRANSFER_ROLLER])
                                    {
                                        sequence[TRANSFER_ROLLER] = number;
                                        cleaningLogCounts.cardsSinceLastCleaningInTransferRoller = cards;
                                    }
                                    break;
                                }
                            // Types 4 to 6 fill the laminator card path, oven and rollers
                            // counters.
                            case 4:
                                {
                                    if (number >= sequence[CARD_PATH])
                                    {
                                        sequence[CARD_PATH] = number;
                                        cleaningLogCounts.cardsSinceLastCleaningInLaminatorCardPath = cards;
                                    }
                                    break;
                                }
                            case 5:
                                {
                                    if (number >= sequence[OVEN])
                                    {
                                        sequence[OVEN] = number;
                                        cleaningLogCounts.cardsSinceLastCleaningInLaminatorOven = cards;
                                    }
                                    break;
                                }
                            case 6:
                                {
                                    if (number >= sequence[ROLLERS])
                                    {
                                        sequence[ROLLERS] = number;
                                        cleaningLogCounts.cardsSinceLastCleaningInLaminatorRollers = cards;
                                    }
                                    break;
                                }
                            // Unknown types, and missing ones left at -1, are ignored without
                            // touching any counter.
                            default:
                                {
                                    break;
                                }
                        }
                    }
                }
            }
            doc = null;
            xmlReader.Close();
        }
    }
}
