/*
 * Turns configuration XML text into a ZMConfiguration object, and an access-point list into the
 * caller's WirelessAccessPoint entries. ParseConfiguration loads the whole text into an
 * XmlDocument and looks up each optional top-level section by absolute path. It hands each section
 * node to a private reader that fills the matching sub-structure through a ref parameter. Those
 * readers use the string-to-enum converters and the GetMinMaxValue helpers for leaf elements, and
 * a missing element leaves its target field unchanged. Each section reader that takes errorText
 * catches its own exceptions and writes the exception text there, so parsing moves on to the next
 * section and errorText ends up holding only the last failure.
 */
using System;
using System.Globalization;
using System.Xml;

using ZMOTIFPRINTERLib;

namespace Zebra.Printing.ZMJXML
{
    // Helper class to parse a configuration XML
    public class ConfigXMLParser
    {
        // util function to convert a string to WirelessSecurityTypeEnum
        public static WirelessSecurityTypeEnum StringToWirelessSecurity(string security)
        {
            // The match ignores case, and any unrecognised value yields Open rather than an error.
            switch (security.ToLower())
            {
                // Surrounding whitespace is not trimmed, so " wep40" with a leading space falls to
                // the default. A null argument throws from ToLower before any case is tried.
                case "wep40":
                    return WirelessSecurityTypeEnum.WEP40;

                // Plain "wep" is treated as the 104-bit variant. Only the exact text "wep40"
                // selects WEP40.
                case "wep104":
                case "wep":
                    return WirelessSecurityTypeEnum.WEP104;

                // Every spelling of the mixed WPA/WPA2 mode collapses to WPA2, with underscore or
                // hyphen and in either order, as do "wpa2-psk", "wpa2_psk" and bare "wpa2". For
                // example "WPA2_WPA" lower-cases to "wpa2_wpa" and returns WPA2.
                case "wpa_wpa2":
                case "wpa-wpa2":
                case "wpa2_wpa":
                case "wpa2-wpa":
                case "wpa2-psk":
                case "wpa2_psk":
                case "wpa2":
                    return WirelessSecurityTypeEnum.WPA2;

                // Only "wpa" and "wpa-psk" give WPA. The underscore spelling "wpa_psk" is not
                // listed and yields Open.
                case "wpa":
                case "wpa-psk":
                    return WirelessSecurityTypeEnum.WPA;

                default:
                    return WirelessSecurityTypeEnum.Open;
            }
        }

        // util function to convert a string to security type for SetWirelessSecuritySettings()
        public static string StringToWirelessSecurityString(string security)
        {
            // Mirrors StringToWirelessSecurity case for case but returns a lower-case token
            // instead of an enum value, and ParseWirelessAP stores that token in each access
            // point's uSecurity. The two switches list the same inputs, so they have to be changed
            // together or the enum and string forms of one input will disagree.
            switch (security.ToLower())
            {
                case "wep40":
                    return "wep40";

                case "wep104":
                case "wep":
                    return "wep104";

                // All WPA2 and mixed-mode spellings normalise to the single token "wpa2-psk", so
                // "wpa2" and "wpa_wpa2" produce identical output.
                case "wpa_wpa2":
                case "wpa-wpa2":
                case "wpa2_wpa":
                case "wpa2-wpa":
                case "wpa2-psk":
                case "wpa2_psk":
                case "wpa2":
                    return "wpa2-psk";

                case "wpa":
                case "wpa-psk":
                    return "wpa-psk";

                // Any unrecognised or empty input yields "open", which matches the Open default of
                // the enum converter.
                default:
                    return "open";
            }
        }

        // util function to convert a string to WirelessCryptoTypeEnum
        public static WirelessCryptoTypeEnum StringToWirelessCrypto(string crypto)
        {
            // Lower-cases the text and maps the three named ciphers. Anything else, including an
            // empty element or "aes", yields NoCrypto. GetWirelessParams uses this for the crypto
            // element.
            switch (crypto.ToLower())
            {
                case "rc4":
                    return WirelessCryptoTypeEnum.RC4;

                case "tkip":
                    return WirelessCryptoTypeEnum.TKIP;

                case "ccmp":
                    return WirelessCryptoTypeEnum.CCMP;

                default:
                    return WirelessCryptoTypeEnum.NoCrypto;
            }
        }

        // util function to convert a string to crypto type for SetWirelessSecuritySettings()
        public static string StringToWirelessCryptoString(string crypto)
        {
            // String counterpart of StringToWirelessCrypto, used by ParseWirelessAP for each
            // access point's uEncryption. Recognised names come back lower-cased, so "TKIP"
            // returns "tkip", and unrecognised text returns "none".
            switch (crypto.ToLower())
            {
                case "rc4":
                    return "rc4";

                case "tkip":
                    return "tkip";

                case "ccmp":
                    return "ccmp";

                default:
                    return "none";
            }
        }

        // util function to convert string to USB speed
        private USBSpeed StringToUsbSpeed(string speed)
        {
            // Only the text "full", in any case, selects full speed. Every other value, including
            // an empty element, "low" or "full" with surrounding spaces, yields high speed.
            if(speed.ToLower().Equals("full"))
                return USBSpeed.USBSpeedFull;
            else
                return USBSpeed.USBSpeedHigh;
        }

        // util function to convert string to Complex error type
        private void StringToErrorControl(string errorControlText, ref ErrorControl errorControlValue)
        {
            // The result is written through the ref argument rather than returned, so
            // ParseConfiguration can pass printerConfig.controlValue directly. After lower-casing,
            // "none" and "high" are matched, and every other text, including "med" or an empty
            // element, sets Med.
            switch (errorControlText.ToLower())
            {
                case "none":
                    errorControlValue = ErrorControl.None;
                    break;

                case "high":
                    errorControlValue = ErrorControl.High;
                    break;

                default:
                    errorControlValue = ErrorControl.Med;
                    break;
            }
        }

        // util function that converts a string to comms channel value
        private int StringToCommChannel(string strComm)
        {
            // Maps the comms_channel text to a small integer after lower-casing. "usb" or
            // "usb_2_0" give 2, "serial" gives 1, and any other text gives 0, so "USB" also gives
            // 2.
            switch (strComm.ToLower())
            {
                case "usb_2_0":
                case "usb":
                    return 2;
                case "serial":
                    return 1;

                default:
                    return 0;
            }         
        }

        // util function that converts a string to contactless value
        private int StringToContactless(string strContactless)
        {
            // Unlike the other converters, this switch does not lower-case its input, so only
            // exact lower-case names match. "mifare" gives 1, but "Mifare" falls to the default
            // and gives 0.
            switch (strContactless)
            { 
                case "mifare":
                    return 1;
                case "felica":
                    return 2;
                case "uhf":
                    return 3;
                default:
                    return 0;
            }         
        }

        // util function that converts a string to ribbon name enum
        private RibbonName StringToRibbonName(string ribbon)
        {
            // The input is lower-cased before matching. Unmatched text yields RIBBON_NAME_UNKNOWN.
            switch (ribbon.ToLower())
            {
                // Several keys share prefixes, such as "ymck", "ymckk" and "ymckki". The switch
                // compares whole strings, so each input matches at most one case and a prefix
                // never matches a longer name.
                case "ymck":
                    return RibbonName.RIBBON_NAME_YMCK;

                case "ymckk":
                    return RibbonName.RIBBON_NAME_YMCKK;

                case "ymcuvk":
                    return RibbonName.RIBBON_NAME_YMCUVK;

                // Two spellings map to the black ribbon: "Black Mono" lower-cases to "black mono"
                // and returns RIBBON_NAME_BLACK, as does plain "black".
                case "black mono":
                case "black":
                    return RibbonName.RIBBON_NAME_BLACK;

                case "white":
                    return RibbonName.RIBBON_NAME_WHITE;

                case "red":
                    return RibbonName.RIBBON_NAME_RED;

                case "blue":
                    return RibbonName.RIBBON_NAME_BLUE;

                case "gold":
                    return RibbonName.RIBBON_NAME_GOLD;

                case "silver":
                    return RibbonName.RIBBON_NAME_SILVER;

                case "ymcki":
                    return RibbonName.RIBBON_NAME_YMCKI;

                case "ymckh":
                    return RibbonName.RIBBON_NAME_YMCKH;

                case "ymc":
                    return RibbonName.RIBBON_NAME_YMC;

                case "ymckki":
                    return RibbonName.RIBBON_NAME_YMCKKI;

                case "ymcuvkh":
                    return RibbonName.RIBBON_NAME_YMCUVKH;

                case "ymcko":
                    return RibbonName.RIBBON_NAME_YMCKO;

                case "ymckok":
                    return RibbonName.RIBBON_NAME_YMCKOK;

                // The fractional names must match character for character after lower-casing,
                // including the single space. "1/2 YMCKO" gives RIBBON_NAME_YMCKO12, while "1/2
                // ymcko " with a trailing space gives RIBBON_NAME_UNKNOWN.
                case "1/2 ymcko":
                    return RibbonName.RIBBON_NAME_YMCKO12;

                case "1/3 ymcko":
                    return RibbonName.RIBBON_NAME_YMCKO13;

                case "1/4 ymcko":
                    return RibbonName.RIBBON_NAME_YMCKO14;

                case "1/8 ymcko":
                    return RibbonName.RIBBON_NAME_YMCKO18;

                case "kdo":
                    return RibbonName.RIBBON_NAME_KDO;

                case "kro":
                    return RibbonName.RIBBON_NAME_KRO;

                // The hyphen is part of the key, so "scratch off" without it is not recognised.
                case "scratch-off":
                    return RibbonName.RIBBON_NAME_SCRATCH_OFF;

                case "ucymck":
                    return RibbonName.RIBBON_NAME_UCYMCK;

                // "black wax" is its own key and returns RIBBON_NAME_BLACK_WAX, not the value
                // returned for "black".
                case "black wax":
                    return RibbonName.RIBBON_NAME_BLACK_WAX;

                case "overlay":
                    return RibbonName.RIBBON_NAME_OVERLAY;

                case "hologram":
                    return RibbonName.RIBBON_NAME_HOLOGRAM;

                case "wrkr":
                    return RibbonName.RIBBON_NAME_WRKR;

                default:
                    return RibbonName.RIBBON_NAME_UNKNOWN;
            }
        }

        // util function that converts a string with magnetic coercivity to byte
        private byte StringToCoercivity(string strCoercivity)
        {
            // Maps the coercivity text to a byte code after lower-casing: "low" gives 1, "high"
            // gives 2, and anything else gives 0. ReadCardInfo stores the result in the card's
            // coercivity field.
            switch (strCoercivity.ToLower())
            {
                case "low":
                    return 1;

                case "high":
                    return 2;

                default:
                    return 0;
            }
        }

        // util function that gets the min and max values
        private void GetMinMaxValue( XmlNode xmlNode, ref MinMaxVal minMaxVal )
        {
            // When the caller's slot is still null, a new MinMaxVal is created, and because the
            // parameter is ref, the caller's field then refers to it. An existing object is
            // updated in place instead.
            if (minMaxVal == null)
                minMaxVal = new MinMaxVal();

            // The element text is the current value, and the min and max attributes are its
            // bounds. For <read min="0" max="100">30</read> this sets val 30, min 0 and max 100.
            // int.Parse here uses the current culture.
            minMaxVal.val = int.Parse(xmlNode.InnerText);

            // A missing min or max attribute makes the indexer return null and the .Value access
            // throw. val is already set by then, so the object is left partly filled and the
            // exception goes to the calling reader's catch.
            String strAtrributeValue = xmlNode.Attributes["min"].Value;
            minMaxVal.min = int.Parse( strAtrributeValue );

            strAtrributeValue = xmlNode.Attributes["max"].Value;
            minMaxVal.max = int.Parse( strAtrributeValue );
        }

        // util function that gets the min and max values
        private void GetMinMaxValueFloat(XmlNode xmlNode, ref MinMaxValFloat minMaxVal)
        {
            // Same layout as GetMinMaxValue, but the values are floats parsed with the invariant
            // culture, so a point is always the decimal separator. For example, <S0 min="0.5"
            // max="2.0">1.25</S0> gives val 1.25, min 0.5 and max 2.0.
            minMaxVal.val = float.Parse(xmlNode.InnerText, CultureInfo.InvariantCulture);

            String strAtrributeValue = xmlNode.Attributes["min"].Value;
            minMaxVal.min = float.Parse(strAtrributeValue, CultureInfo.InvariantCulture);

            strAtrributeValue = xmlNode.Attributes["max"].Value;
            minMaxVal.max = float.Parse(strAtrributeValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fills the wired network settings from the children of the ethernet element. Each child
        /// is optional, and an absent one leaves its field as it was. Text fields are copied as
        /// written without any format check, so an ip_address of "abc" is stored unchanged.
        /// </summary>
        private void GetWiredParams(XmlNode wiredNode, ref WiredParams wiredParams, ref string errorText)
        {
            try
            {
                XmlNode xmlNode = wiredNode.SelectSingleNode("snmp");
                if (xmlNode != null)
                {
                    // The flag is true only for the exact text "enabled"; "Enabled", "yes" or an
                    // empty element all set it false. The dhcp flag below follows the same rule.
                    wiredParams.snmpEnabled = xmlNode.InnerText.Equals("enabled") ? true : false;
                    xmlNode = null;
                }

                xmlNode = wiredNode.SelectSingleNode("dhcp");
                if (xmlNode != null)
                {
                    wiredParams.dhcpEnabled = xmlNode.InnerText.Equals("enabled") ? true : false;
                    xmlNode = null;
                }

                xmlNode = wiredNode.SelectSingleNode("ip_address");
                if (xmlNode != null)
                {
                    wiredParams.ipv4Address = xmlNode.InnerText;
                    xmlNode = null;
                }

                xmlNode = wiredNode.SelectSingleNode("subnet_mask");
                if (xmlNode != null)
                {
                    wiredParams.netMask = xmlNode.InnerText;
                    xmlNode = null;
                }

                xmlNode = wiredNode.SelectSingleNode("gateway");
                if (xmlNode != null)
                {
                    wiredParams.gateway = xmlNode.InnerText;
                    xmlNode = null;
                }
            }
            catch (Exception e)
            {
                // Any exception becomes its full ToString text in errorText, including type,
                // message and stack trace. Fields read before the failure keep their new values,
                // and later children are skipped.
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the wireless element the same way as the wired one, adding radio state, security
        /// and cipher enums, SSID, BSSID, channel and key. Children are read in a fixed order, and
        /// the first one that throws ends the method, so a bad value stops every read after it.
        /// </summary>
        private void GetWirelessParams(XmlNode wirelessNode, ref WirelessParams wirelessParams, ref string errorText)
        {
            try
            {
                XmlNode xmlNode = wirelessNode.SelectSingleNode("snmp");
                if(xmlNode != null)
                {
                    wirelessParams.snmpEnabled = xmlNode.InnerText.Equals("enabled") ? true : false;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("dhcp");
                if(xmlNode != null)
                {
                    wirelessParams.dhcpEnabled = xmlNode.InnerText.Equals("enabled") ? true : false;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("ip_address");
                if (xmlNode != null)
                {
                    wirelessParams.ipAddress = xmlNode.InnerText;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("subnet_mask");
                if (xmlNode != null)
                {
                    wirelessParams.netMask = xmlNode.InnerText;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("gateway");
                if (xmlNode != null)
                {
                    wirelessParams.gateway = xmlNode.InnerText;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("radio");
                if (xmlNode != null)
                {
                    // radio uses the same exact "enabled" test as snmp and dhcp.
                    wirelessParams.radioEnabled = xmlNode.InnerText.Equals("enabled") ? true : false;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("security");
                if (xmlNode != null)
                {
                    // Security text goes through the enum converter, so an unrecognised value such
                    // as "wpa3" is stored as Open rather than raising an error.
                    wirelessParams.wirelessSecurity = StringToWirelessSecurity(xmlNode.InnerText);
                    xmlNode = null;
                }

                xmlNode = wirelessNode.SelectSingleNode("crypto");
                if (xmlNode != null)
                {
                    wirelessParams.wirelessCrypto = StringToWirelessCrypto(xmlNode.InnerText);
                    xmlNode = null;
                }

                xmlNode = wirelessNode.SelectSingleNode("ssid");
                if (xmlNode != null)
                {
                    wirelessParams.ssid = xmlNode.InnerText;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("bssid");
                if (xmlNode != null)
                {
                    wirelessParams.bssid = xmlNode.InnerText;
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("channel");
                if (xmlNode != null)
                {
                    // A non-numeric or empty channel makes int.Parse throw. That skips the key
                    // element read after it and records the exception in errorText, while ssid,
                    // bssid and the earlier fields stay set.
                    wirelessParams.channel = int.Parse(xmlNode.InnerText);
                    xmlNode = null;
                }
                
                xmlNode = wirelessNode.SelectSingleNode("key");
                if (xmlNode != null)
                {
                    // The key is stored exactly as it appears in the element text, with no
                    // trimming.
                    wirelessParams.wirelessKey = xmlNode.InnerText;
                    xmlNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        //Parsing the usb_timeout node
        private void GetUSBTimeouts(XmlNode usbTimeoutNode, ref USBTimeout usbTimeouts, ref string errorText)
        {
            try
            {
                XmlNode xmlNode = usbTimeoutNode.SelectSingleNode("read");
                if (xmlNode != null)
                {
                    // Each timeout gets a fresh MinMaxVal before parsing, so any object the field
                    // held before is replaced rather than updated, and GetMinMaxValue's null
                    // branch is not needed here.
                    usbTimeouts.read = new MinMaxVal();
                    GetMinMaxValue(xmlNode, ref usbTimeouts.read );
                    xmlNode = null;
                }

                xmlNode = usbTimeoutNode.SelectSingleNode("write");
                if (xmlNode != null)
                {
                    usbTimeouts.write = new MinMaxVal();
                    GetMinMaxValue(xmlNode, ref usbTimeouts.write);
                    xmlNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        //Parsing the language node
        public void ReadLangaugeSettings(XmlNode xmlNode, ref OCPLanguage language, ref string errorText)
        {
            try
            {
                // Language type is parsed as an integer and name is copied as text. A non-numeric
                // type throws before name is read, leaving name unchanged.
                XmlNode subNode = xmlNode.SelectSingleNode("type");
                if (subNode != null)
                {
                    language.type = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("name");
                if (subNode != null)
                {
                    language.name = subNode.InnerText;
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                // errorText is only ever assigned on failure and never cleared, so a message left
                // by an earlier section survives a later section that succeeds.
                errorText = e.ToString();
                return;
            }
        }

        //Parsing the usage counter node
        private void ReadCardCounts(XmlNode xmlNode, ref ZMConfiguration printerConfig, ref string errorText)
        {
            try
            {
                // Both counters are written straight into the top-level configuration object
                // rather than a sub-structure, which is why this reader takes the whole
                // ZMConfiguration by ref.
                XmlNode subNode = xmlNode.SelectSingleNode("num_cards_printed");
                if (subNode != null)
                {
                    printerConfig.numCardsPrinted = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("num_lines_printed");
                if (subNode != null)
                {
                    printerConfig.numLinesPrinted = int.Parse(subNode.InnerText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Fills a PowerAdjustments set from per-panel elements, each holding a value with min and
        /// max attributes. ReadImagingParameters calls it twice, for the factory and user sets,
        /// with different target objects. Each target field is created by GetMinMaxValue if it is
        /// still null.
        /// </summary>
        private void GetPowerAdjustments(XmlNode xmlNode, ref PowerAdjustments powerAdjustments, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("yellow");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.yellow);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("magenta");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.magenta);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("cyan");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.cyan);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("k-resin_front");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.kResinFront);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("k-resin_back");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.kResinBack);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("k-dye");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.kDye);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("overlay");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.overlay);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("uv_front");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.uvFront);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("uv_back");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.uvBack);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("helper");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.helper);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("inhibit");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.inhibit);
                    subNode = null;
                }

                // The x-resin element is stored in the whiteMonoResin field. The element and field
                // names differ, so trace that value from here.
                subNode = xmlNode.SelectSingleNode("x-resin");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref powerAdjustments.whiteMonoResin);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                // This catch swallows the exception, so the caller ReadImagingParameters goes on
                // to the next adjustment set and its own catch never sees this failure.
                errorText = e.ToString();
                return;
            }
        }

        //Parsing the imaging parameters node
        private void ReadImagingParameters(XmlNode xmlNode, ref ImagingParams ImagingParam, ref string errorText)
        {
            try
            {
                // printhead_resistance is a single min/max value. The two adjustment groups below
                // are delegated to GetPowerAdjustments, which handles its own errors.
                XmlNode subNode = xmlNode.SelectSingleNode("printhead_resistance");
                if (subNode != null)
                {					
                    GetMinMaxValue(subNode, ref ImagingParam.printHeadResistance);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("mfg_power_adjustments");
                if (subNode != null)
                {
                    GetPowerAdjustments(subNode, ref ImagingParam.mfgPowerAdjustments, ref errorText);
                    subNode = null;
                }

                // If both adjustment groups fail, errorText holds only the user group's message,
                // because each failure overwrites the shared string.
                subNode = xmlNode.SelectSingleNode("user_power_adjustments");
                if (subNode != null)
                {
                    GetPowerAdjustments(subNode, ref ImagingParam.userPowerAdjustments, ref errorText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the three colour components as plain integers, with no min or max attributes and
        /// no range check, so a value such as 300 is stored as is.
        /// </summary>
        private void ReadTriColorSettings(XmlNode xmlNode, ref RGBINT triColor, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("red");
                if (subNode != null)
                {
                    triColor.rgbRed = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("green");
                if (subNode != null)
                {
                    triColor.rgbGreen = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("blue");
                if (subNode != null)
                {
                    triColor.rgbBlue = int.Parse(subNode.InnerText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the coefficient set beneath the takeup_motor child only; other children of the
        /// section are not looked at. Element names are matched case-sensitively, so "s0" would not
        /// be found where "S0" is expected.
        /// </summary>
        private void ReadRibbonMotorParams(XmlNode xmlNode, ref RibbonMotorParams motorParams, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("takeup_motor");
                if (subNode != null)
                {
                    XmlNode xmlNode2 = subNode.SelectSingleNode("S0");
                    if (xmlNode2 != null)
                    {
                        // Each coefficient is a float triple, and its decimal point is read the
                        // same way whatever the machine's locale.
                        GetMinMaxValueFloat(xmlNode2, ref motorParams.s0);
                        xmlNode2 = null;
                    }

                    xmlNode2 = subNode.SelectSingleNode("K0");
                    if (xmlNode2 != null)
                    {
                        GetMinMaxValueFloat(xmlNode2, ref motorParams.k0);
                        xmlNode2 = null;
                    }

                    xmlNode2 = subNode.SelectSingleNode("Kb");
                    if (xmlNode2 != null)
                    {
                        GetMinMaxValueFloat(xmlNode2, ref motorParams.kb);
                        xmlNode2 = null;
                    }

                    xmlNode2 = subNode.SelectSingleNode("Ka");
                    if (xmlNode2 != null)
                    {
                        GetMinMaxValueFloat(xmlNode2, ref motorParams.ka);
                        xmlNode2 = null;
                    }

                    xmlNode2 = subNode.SelectSingleNode("M0");
                    if (xmlNode2 != null)
                    {
                        GetMinMaxValueFloat(xmlNode2, ref motorParams.m0);
                        xmlNode2 = null;
                    }

                    xmlNode2 = subNode.SelectSingleNode("Mb");
                    if (xmlNode2 != null)
                    {
                        GetMinMaxValueFloat(xmlNode2, ref motorParams.mb);
                        xmlNode2 = null;
                    }

                    xmlNode2 = subNode.SelectSingleNode("Ma");
                    if (xmlNode2 != null)
                    {
                        GetMinMaxValueFloat(xmlNode2, ref motorParams.ma);
                        xmlNode2 = null;
                    }

                    // VtoI sets only its val field from the element text. Unlike the other
                    // coefficients, its min and max attributes are not read.
                    xmlNode2 = subNode.SelectSingleNode("VtoI");
                    if (xmlNode2 != null)
                    {
                        motorParams.vtoI.val = float.Parse(xmlNode2.InnerText, CultureInfo.InvariantCulture);
                        xmlNode2 = null;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Fills one float min/max triple per colour element. y, m, c, o, uv, k_color and k_mono
        /// each go to the field of matching spelling, with k_color and k_mono becoming kColor and
        /// kMono.
        /// </summary>
        private void GetColorSpecificSpeedAdjust(XmlNode xmlNode, ref ColorSpecificSpeedAdjust speedAdjust, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("y");
                if (subNode != null)
                {
                    // Missing colour elements leave their speed adjustments untouched.
                    GetMinMaxValueFloat(subNode, ref speedAdjust.y);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("m");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref speedAdjust.m);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("c");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref speedAdjust.c);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("k_color");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref speedAdjust.kColor);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("k_mono");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref speedAdjust.kMono);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("o");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref speedAdjust.o);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("uv");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref speedAdjust.uv);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the mechanical offsets. Most are integer min/max triples read through
        /// GetMinMaxValue, while the three speed adjustments near the end are floats. All sit in
        /// one try block, so a failing offset also stops the offsets and speed values after it.
        /// </summary>
        private void ReadMechAdjustments(XmlNode xmlNode, ref MechanicalAdjustments mechAdjustments, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("film_print_x_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.filmPrintXOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("film_print_y_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.filmPrintYOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("film_transfer_start_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.filmTransferStartOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("film_end_roll_transfer_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.filmEndRollTransferOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("film_extra_transfer_takeup_move");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.filmExtraTransferTakeupMove);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("card_center_x_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.cardCenterXOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("card_mag_x_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.cardMagXOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("card_smart_card_x_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.smartCardXOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("card_center_y_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.cardCenterYOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("card_transfer_start_y_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.transferStartYOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("card_transfer_end_y_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.transferEndYOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("card_transfer_roll_y_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.transferRollYOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("flipper_sensor_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref mechAdjustments.flipperSensorOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("print_speed_adjust");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref mechAdjustments.printSpeedAdjust);
                    subNode = null;
                }

                // print_speed_adjust_user is stored in printSpeedAdjustHalfPanel; the element and
                // field names differ.
                subNode = xmlNode.SelectSingleNode("print_speed_adjust_user");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref mechAdjustments.printSpeedAdjustHalfPanel);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("mag_encode_speed_adjust");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref mechAdjustments.magEncodeSpeedAdjust);
                    subNode = null;
                }

                // The colour-specific block has its own error handling, so a failure inside it
                // does not reach this method's catch.
                subNode = xmlNode.SelectSingleNode("color_specific_speed_adjust");
                if (subNode != null)
                {
                    GetColorSpecificSpeedAdjust(subNode, ref mechAdjustments.colorSpecSpeedAdj, ref errorText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Shared by the ribbon and film entries of media_info. type and the two counters are
        /// integers, description becomes a RibbonName enum, and oem_country is kept as text.
        /// </summary>
        private void GetRibbonInfo(XmlNode xmlNode, ref RibbonInfo ribbonInfo, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("type");
                if (subNode != null)
                {
                    ribbonInfo.ribbonType = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("description");
                if (subNode != null)
                {
                    // An unlisted description yields RIBBON_NAME_UNKNOWN, and the original text is
                    // not stored anywhere.
                    ribbonInfo.ribbonName = StringToRibbonName( subNode.InnerText );
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("oem_country");
                if (subNode != null)
                {
                    ribbonInfo.oemCountry = subNode.InnerText;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("initial_size");
                if (subNode != null)
                {
                    ribbonInfo.initialSize = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("panels_remaining");
                if (subNode != null)
                {
                    ribbonInfo.panelsRemaining = int.Parse(subNode.InnerText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Routes the ribbon and film children to GetRibbonInfo with the matching RibbonInfo field
        /// of the configuration. Either may be absent on its own.
        /// </summary>
        private void ReadMediaInfo(XmlNode xmlNode, ref ZMConfiguration printerConfig, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("ribbon");
                if (subNode != null)
                {
                    GetRibbonInfo(subNode, ref printerConfig.ribbon, ref errorText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("film");
                if (subNode != null)
                {
                    // Film uses the same RibbonInfo layout as the ribbon, so its description is
                    // also mapped through StringToRibbonName.
                    GetRibbonInfo(subNode, ref printerConfig.film, ref errorText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Builds one CustomCardInfo from a card element and stores it by its type value. Type 0
        /// goes to custom1, type 1 goes to custom2, and any other type is parsed but then
        /// discarded. The card's own fields come from the information child, while transfer and
        /// laminator values are read from siblings of information.
        /// </summary>
        private void ReadCardInfo(XmlNode xmlNode, ref ZMConfiguration printerConfig, ref string errorText)
        {
            try
            {
                // A new object is built on every call, so the stored card shares no fields with a
                // card parsed earlier and keeps defaults for elements that are missing.
                CustomCardInfo customCardInfo = new CustomCardInfo();

                XmlNode infoNode = xmlNode.SelectSingleNode("information");

                // If the card has no information child, infoNode is null and this call throws. The
                // catch records the exception, and neither custom slot is assigned for that card.
                XmlNode subNode = infoNode.SelectSingleNode("type");
                if (subNode != null)
                {
                    // type decides at the end which custom slot receives this card, so a
                    // non-numeric type throws here and the card is not stored.
                    customCardInfo.type = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = infoNode.SelectSingleNode("description");
                if (subNode != null)
                {
                    customCardInfo.description = subNode.InnerText;
                    subNode = null;
                }

                subNode = infoNode.SelectSingleNode("thickness");
                if (subNode != null)
                {
                    // Card thickness is read as a float with the invariant culture, whereas
                    // laminate thickness is read as an integer.
                    customCardInfo.thickness = float.Parse(subNode.InnerText, CultureInfo.InvariantCulture);
                    subNode = null;
                }

                subNode = infoNode.SelectSingleNode("mag_stripe");
                if (subNode != null)
                {
                    // mag_stripe, contact_encode and non_contact_encode are true only for the
                    // exact text "yes"; "Yes" or "true" give false.
                    customCardInfo.magStripe = subNode.InnerText.Equals("yes") ? true : false;
                    subNode = null;
                }

                subNode = infoNode.SelectSingleNode("contact_encode");
                if (subNode != null)
                {
                    customCardInfo.contactEncode = subNode.InnerText.Equals("yes") ? true : false;
                    subNode = null;
                }

                subNode = infoNode.SelectSingleNode("non_contact_encode");
                if (subNode != null)
                {
                    customCardInfo.contactlessEncode = subNode.InnerText.Equals("yes") ? true : false;
                    subNode = null;
                }

                subNode = infoNode.SelectSingleNode("coercivity");
                if (subNode != null)
                {
                    customCardInfo.coercivity = StringToCoercivity(subNode.InnerText);
                    subNode = null;
                }

                // Temperatures are read into a local ImageTransferTempInfo, and only its temp part
                // is copied to the card. The offset, calibration and tilt values that
                // ReadTransferTemps also reads are not kept for cards.
                ImageTransferTempInfo transferTemp = new ImageTransferTempInfo();
                subNode = xmlNode.SelectSingleNode("transfer_temps");
                if (subNode != null)
                {
                    ReadTransferTemps(subNode, ref transferTemp, ref errorText);
                    customCardInfo.transferTemp = transferTemp.temp;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("transfer_speeds");
                if (subNode != null)
                {
                    // Speeds go straight into the card's transferSpeed field, unlike temperatures,
                    // which pass through a local object.
                    ReadTransferSpeeds(subNode, ref customCardInfo.transferSpeed, ref errorText);
                    subNode = null;
                }

                // The path selects top_temp_adjust beneath a laminator_adjustments child of the
                // card element. Both the group and each of its three values are optional.
                subNode = xmlNode.SelectSingleNode("laminator_adjustments/top_temp_adjust");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref customCardInfo.lamAdjustments.topTempAdjust);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("laminator_adjustments/bot_temp_adjust");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref customCardInfo.lamAdjustments.bottomTempAdjust);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("laminator_adjustments/speed_adjust");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref customCardInfo.lamAdjustments.speedAdjust);
                    subNode = null;
                }

                // The type check comes last, so every earlier field is read even for a card whose
                // type is neither 0 nor 1. If two cards have the same type, the second one
                // processed overwrites the first.
                if (customCardInfo.type == 0)
                    printerConfig.custom1 = customCardInfo;

                if (customCardInfo.type == 1)
                    printerConfig.custom2 = customCardInfo;
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads at most two card elements; a third is not read. "card" selects the first card
        /// child and "card[2]" the second by position. ReadCardInfo then decides from the type
        /// value where each one is stored.
        /// </summary>
        private void ReadCardsInfo(XmlNode xmlNode, ref ZMConfiguration printerConfig, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("card");
                if (subNode != null)
                {
                    ReadCardInfo(subNode, ref printerConfig, ref errorText);
                    subNode = null;
                }

                // XPath positions start at 1, so card[2] is the second card child, and the bare
                // "card" above yields the first.
                subNode = xmlNode.SelectSingleNode("card[2]");
                if (subNode != null)
                {
                    ReadCardInfo(subNode, ref printerConfig, ref errorText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Fills an ImageTransferTempInfo. The four base temperatures go into its nested temp
        /// record, while the offset, calibration and tilt values go into fields directly on
        /// transferTemp. All are integer min/max triples.
        /// </summary>
        private void ReadTransferTemps(XmlNode xmlNode, ref ImageTransferTempInfo transferTemp, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("top_single");
                if (subNode != null)
                {					
                    // topSingle and the other three base temperatures sit inside
                    // transferTemp.temp, and GetMinMaxValue creates each one if it is null.
                    GetMinMaxValue(subNode, ref transferTemp.temp.topSingle);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("top_double");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.temp.topDouble);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("bot_single");
                if (subNode != null)
                {		
                    GetMinMaxValue(subNode, ref transferTemp.temp.bottomSingle);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("bot_double");
                if (subNode != null)
                {	
                    GetMinMaxValue(subNode, ref transferTemp.temp.bottomDouble);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("top_single_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.topSingleOffset);	
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("bot_single_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.bottomSingleOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("top_double_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.topDoubleOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("bot_double_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.bottomDoubleOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("top_temp_cal");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.topTempCal);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("bot_temp_cal");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.bottomTempCal);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("top_temp_tilt");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.topTempTilt);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("bot_temp_tilt");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref transferTemp.bottomTempTilt);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the four transfer speeds as float min/max triples; input and output each have a
        /// single and a double variant.
        /// </summary>
        private void ReadTransferSpeeds(XmlNode xmlNode, ref TransferSpeedInfo transferSpeed, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("input_single");
                if (subNode != null)
                {                    
                    GetMinMaxValueFloat(subNode, ref transferSpeed.inputSingle);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("input_double");
                if (subNode != null)
                {
                    GetMinMaxValueFloat( subNode, ref transferSpeed.inputDouble );
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("output_single");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref transferSpeed.outputSingle);  
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("output_double");
                if (subNode != null)
                {
                    GetMinMaxValueFloat(subNode, ref transferSpeed.outputDouble);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the transfer_settings section of the configuration. ReadCardInfo reuses
        /// ReadTransferTemps and ReadTransferSpeeds for its per-card values.
        /// </summary>
        private void ReadTransferSettings(XmlNode xmlNode, ref ImageTransferInfo transferInfo, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("transfer_type");
                if (subNode != null)
                {
                    // Only the exact text "single" selects SingleSided; any other value, including
                    // "Single" or an empty element, selects DoubleSided.
                    transferInfo.side = subNode.InnerText.Equals("single") ? PrinterSides.SingleSided : PrinterSides.DoubleSided;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("transfer_temps");
                if (subNode != null)
                {
                    // Unlike ReadCardInfo, this keeps the full ImageTransferTempInfo, including
                    // offsets, calibration and tilt.
                    ReadTransferTemps(subNode, ref transferInfo.transferTemp, ref errorText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("transfer_speeds");
                if (subNode != null)
                {
                    ReadTransferSpeeds(subNode, ref transferInfo.transferSpeed, ref errorText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the cleaning counters, each an integer min/max triple, plus one boolean.
        /// printhead_lapping is a boolean flag and ph_lapping is a min/max value; they are separate
        /// elements stored in separate fields.
        /// </summary>
        public void GetCleaningThresholds(XmlNode xmlNode, ref CleaningThreshold cleaningThreshold, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("x_direction_card_path");
                if (subNode != null)
                {
                    // Each threshold takes its current value from the element text and its bounds
                    // from the min and max attributes.
                    GetMinMaxValue(subNode, ref cleaningThreshold.xDirectionCardPath);
                }

                subNode = xmlNode.SelectSingleNode("y_direction_card_path");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref cleaningThreshold.yDirectionCardPath);
                }

                subNode = xmlNode.SelectSingleNode("transfer_rollers");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref cleaningThreshold.transferRollers);
                }

                subNode = xmlNode.SelectSingleNode("printhead_lapping");
                if (subNode != null)
                {
                    // Only the exact text "enabled" turns printhead lapping on.
                    cleaningThreshold.printheadLapping = subNode.InnerText.Equals("enabled") ? true : false;
                }

                subNode = xmlNode.SelectSingleNode("ph_lapping");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref cleaningThreshold.phLapping);
                }

                subNode = xmlNode.SelectSingleNode("pre_warning");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref cleaningThreshold.preWarning);
                }

                subNode = xmlNode.SelectSingleNode("lam_x_direction_card_path");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref cleaningThreshold.laminatorXDirectionCardPath);
                }

                subNode = xmlNode.SelectSingleNode("lam_heated_rollers");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref cleaningThreshold.laminatorHeatedRollers);
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads how the internal encoder is connected and what it supports. comms_channel and
        /// contactless_encoder become small integer codes through their converters, and
        /// contact_encoding is true only for "yes".
        /// </summary>
        public void GetInternalEncoderInfo(XmlNode xmlNode, ref InternalEncoderInfo InternalEncoder, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("comms_channel");
                if (subNode != null)
                {
                    // For example, "USB_2_0" lower-cases to "usb_2_0" and stores 2.
                    InternalEncoder.commsChannel = StringToCommChannel(subNode.InnerText);
                }

                subNode = xmlNode.SelectSingleNode("contact_encoding");
                if (subNode != null)
                {
                    InternalEncoder.contactEncode = subNode.InnerText.Equals("yes") ? true : false;
                }

                subNode = xmlNode.SelectSingleNode("contactless_encoder");
                if (subNode != null)
                {
                    // The contactless converter compares without lower-casing, so the element must
                    // hold a lower-case name to be recognised.
                    InternalEncoder.contactlessEncoder = StringToContactless(subNode.InnerText);
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the start sentinel corrections for up to three magnetic tracks into the matching
        /// top-level fields, each an integer value with min and max attributes.
        /// </summary>
        public void GetMagSentinelOffsets(XmlNode xmlNode, ref ZMConfiguration printerConfig, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("track1");
                if (subNode != null)
                {
                    // For <track1 min="-10" max="10">2</track1> this sets track1Sentinel to val 2
                    // with bounds -10 and 10.
                    GetMinMaxValue(subNode, ref printerConfig.track1Sentinel);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("track2");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref printerConfig.track2Sentinel);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("track3");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref printerConfig.track3Sentinel);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads one calibration LUT and stores it by its type number: 1 goes to lut1 and 2 goes to
        /// lut2. A missing type leaves nLutNumber at 0, and any number other than 1 or 2 discards
        /// the parsed names. LUT numbering starts at 1, while custom card types start at 0.
        /// </summary>
        private void GetLUT(XmlNode xmlNode, ref ZMConfiguration printerConfig, ref string errorText)
        {
            try
            {
                LUT lut;
                lut = new LUT();

                int nLutNumber = 0;
                XmlNode subNode = xmlNode.SelectSingleNode("type");
                if (subNode != null)
                {
                    // A non-numeric type throws here, before the names are read, and the LUT is
                    // not stored.
                    nLutNumber = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("default_name");
                if (subNode != null)
                {
                    lut.defaultName = subNode.InnerText;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("current_name");
                if (subNode != null)
                {
                    lut.currentName = subNode.InnerText;
                    subNode = null;
                }

                if (nLutNumber == 1)
                    printerConfig.lut1 = lut;

                if (nLutNumber == 2)
                    printerConfig.lut2 = lut;
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the first two cal_lut children by position, the second selected with the [2]
        /// predicate. Each goes through GetLUT, so two LUTs with the same type land in the same
        /// slot and the later one wins.
        /// </summary>
        private void GetLUTs(XmlNode xmlNode, ref ZMConfiguration printerConfig, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("cal_lut");
                if (subNode != null)
                {
                    GetLUT(subNode, ref printerConfig, ref errorText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("cal_lut[2]");
                if (subNode != null)
                {
                    GetLUT(subNode, ref printerConfig, ref errorText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the settings shared by both laminator sides, each an integer min/max triple.
        /// speed_adjust here is an integer, while the card-level laminator speed_adjust is read as
        /// a float.
        /// </summary>
        private void GetLaminatorCommonInfo(XmlNode xmlNode, ref LaminateCommon laminateCommon, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("patch_length_adj");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref laminateCommon.patchLengthAdj);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("coarse_x_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref laminateCommon.coarseXOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("speed_adjust");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref laminateCommon.speedAdjust);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("passthru_speed_adj");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref laminateCommon.passthruSpeedAdj);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Lower-cases the registration text. "hologram" and "contact" map to their enum values,
        /// and anything else gives noreg.
        /// </summary>
        private LaminateRegistration StringToRegistration(string registration)
        {
            switch (registration.ToLower())
            {
                case "hologram":
                    return LaminateRegistration.hologram;
                case "contact":
                    return LaminateRegistration.contact;
                default:
                    return LaminateRegistration.noreg;
            }
        }

        /// <summary>
        /// Lower-cases the width text. "mag" and "signature" select their enum values, and anything
        /// else, including an empty element, gives full.
        /// </summary>
        private LaminateWidth StringToLamWidth(string lamWidth)
        {
            switch (lamWidth.ToLower())
            {
                case "mag":
                    return LaminateWidth.mag;
                case "signature":
                    return LaminateWidth.signature;
                default:
                    return LaminateWidth.full;
            }
        }

        /// <summary>
        /// Reads the installed laminate description. type, initial size and remaining panels are
        /// integers, width and registration are enums, and description and oem_country are text.
        /// </summary>
        private void GetLaminateInstalled(XmlNode xmlNode, ref LaminateInstalled laminateInstalled, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("type");
                if (subNode != null)
                {
                    laminateInstalled.type = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("description");
                if (subNode != null)
                {
                    laminateInstalled.description = subNode.InnerText;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("thickness");
                if (subNode != null)
                {
                    // An empty thickness element is accepted as 0, but any other text must be an
                    // integer. Whitespace or a decimal such as "0.5" throws, and the fields after
                    // it are then not read.
                    if (subNode.InnerText.Length > 0)
                        laminateInstalled.thickness = int.Parse(subNode.InnerText);
                    else
                        laminateInstalled.thickness = 0;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("width");
                if (subNode != null)
                {
                    laminateInstalled.width = StringToLamWidth(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("registration");
                if (subNode != null)
                {
                    laminateInstalled.registration = StringToRegistration(subNode.InnerText);
                    subNode = null;
                }

                // oem_country is kept as text without any lookup.
                subNode = xmlNode.SelectSingleNode("oem_country");
                if (subNode != null)
                {
                    laminateInstalled.oemCountry = subNode.InnerText;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("initial_size");
                if (subNode != null)
                {
                    // initial_size and panels_remaining must be integers; unlike thickness, empty
                    // text throws here.
                    laminateInstalled.initialSize = int.Parse(subNode.InnerText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("panels_remaining");
                if (subNode != null)
                {
                    laminateInstalled.panelsRemaining = int.Parse(subNode.InnerText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// The same LaminateControl layout serves both sides. isTop chooses between the top_ and
        /// bot_ element name prefixes, so a control block is read only if its names carry the
        /// matching prefix.
        /// </summary>
        private void GetLaminateControl(bool isTop, XmlNode xmlNode, ref LaminateControl laminateControl, ref string errorText)
        {
            try
            {
                // With isTop true the element top_x_adj_fine_offset is read, otherwise
                // bot_x_adj_fine_offset; either one fills xAdjFineOffset.
                XmlNode subNode = xmlNode.SelectSingleNode(isTop ? "top_x_adj_fine_offset" : "bot_x_adj_fine_offset");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref laminateControl.xAdjFineOffset);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode(isTop ? "top_temp_adjust" : "bot_temp_adjust");
                if (subNode != null)
                {
                    GetMinMaxValue(subNode, ref laminateControl.tempAdjust);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the installed-laminate and control children of one side, passing isTop through to
        /// GetLaminateControl to select element names.
        /// </summary>
        private void GetLaminateMediaInfo(bool isTop, XmlNode xmlNode, ref Laminate laminate, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("laminate_installed");
                if (subNode != null)
                {
                    GetLaminateInstalled(subNode, ref laminate.laminateInstalled, ref errorText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("laminate_control");
                if (subNode != null)
                {
                    // GetLaminateControl catches its own failures, so a bad control block leaves
                    // the laminateInstalled values already read intact.
                    GetLaminateControl(isTop, subNode, ref laminate.laminateControl, ref errorText);
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }

        /// <summary>
        /// Reads the lamination section: common settings first, then the top and bottom laminate
        /// entries. The present flag of each side is set whenever its element exists.
        /// </summary>
        private void GetLaminatorInfo(XmlNode xmlNode, ref LaminationInfo lamination, ref string errorText)
        {
            try
            {
                XmlNode subNode = xmlNode.SelectSingleNode("laminate_common");
                if (subNode != null)
                {
                    GetLaminatorCommonInfo(subNode, ref lamination.common, ref errorText);
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("top_laminate");
                if (subNode != null)
                {
                    GetLaminateMediaInfo(true, subNode, ref lamination.topLaminate, ref errorText);
                    // present is set after the side is read. GetLaminateMediaInfo catches its own
                    // errors, so the flag becomes true even if parsing that side failed.
                    lamination.topLaminate.present = true;
                    subNode = null;
                }

                subNode = xmlNode.SelectSingleNode("bottom_laminate");
                if (subNode != null)
                {
                    // The bottom side is read with isTop false, so its control block must use bot_
                    // element names.
                    GetLaminateMediaInfo(false, subNode, ref lamination.botLaminate, ref errorText);
                    lamination.botLaminate.present = true;
                    subNode = null;
                }
            }
            catch (Exception e)
            {
                errorText = e.ToString();
                return;
            }
        }


        // parse via careful reading of defined format
        public void ParseConfiguration(ref ZMConfiguration printerConfig, ref string configXML, ref string errorText)
        {
            // The XML text is wrapped in a reader and loaded fully into an XmlDocument. Malformed
            // text makes Load throw, and with no catch here the exception reaches the caller
            // before printerConfig is touched.
            System.IO.StringReader stringReader = new System.IO.StringReader(configXML);
            XmlReader reader = XmlReader.Create(stringReader);

            XmlDocument config = new XmlDocument();
            config.Load(reader);

            //Parsing the physical address node
            XmlNode configNode = config.DocumentElement.SelectSingleNode("/configuration/physical_address");
            // Every section is looked up by an absolute path, so the root element must be named
            // configuration. With any other root every lookup returns null, and printerConfig is
            // left as it was with no error reported.
            if (configNode != null)
            {
                // The physical address is copied as text with no format check.
                printerConfig.macAddress = configNode.InnerText;
                configNode = null;
            }

            //Parsing the ethernet node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/ethernet");
            if (configNode != null)
            {
                // Sections are independent because each reader catches its own errors, so a
                // failure in ethernet still lets wireless and the rest be parsed. errorText ends
                // up with the message from the last section that failed.
                GetWiredParams(configNode, ref printerConfig.network, ref errorText);
                configNode = null;
            }

            //Parsing the wireless node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/wireless");
            if (configNode != null)
            {
                GetWirelessParams(configNode, ref printerConfig.wireless, ref errorText);
                configNode = null;
            }

            //Parsing the usb_timeout node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/usb_timeout");
            if (configNode != null)
            {
                GetUSBTimeouts(configNode, ref printerConfig.usbTimeout, ref errorText);
                configNode = null;
            }

            //Parsing the usb_speed node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/usb_speed");
            if (configNode != null)
            {
                // usb_speed is converted inline rather than through a section reader.
                printerConfig.usbSpeed = StringToUsbSpeed(configNode.InnerText);
                configNode = null;
            }

            //Parsing the language node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/ocp_language");
            if (configNode != null)
            {
                ReadLangaugeSettings(configNode, ref printerConfig.ocpLanguage, ref errorText);
                configNode = null;
            }

            //Parsing the error_control node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/error_control");
            if (configNode != null)
            {
                // The error control text is converted straight into printerConfig.controlValue
                // through the converter's ref parameter.
                StringToErrorControl(configNode.InnerText, ref printerConfig.controlValue);
                configNode = null;
            }

            //Parsing the usage counter node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/usage_counters");
            if (configNode != null)
            {
                ReadCardCounts(configNode, ref printerConfig, ref errorText);
                configNode = null;
            }

            //Parsing the standby timeout node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/standby_timeout");
            if (configNode != null)
            {
                // standby_timeout is parsed outside any try block. A non-numeric value throws out
                // of ParseConfiguration, and every section after this one is left unread.
                printerConfig.standbyTimeout = int.Parse(configNode.InnerText);
                configNode = null;
            }

            //Parsing the imaging parameters node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/imaging_parameters");
            if (configNode != null)
            {
                ReadImagingParameters(configNode, ref printerConfig.imagingParam, ref errorText);
            }

            //Parsing the tricolor setting node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/tricolor_settings");
            if (configNode != null)
            {
                ReadTriColorSettings(configNode, ref printerConfig.triColorSettings, ref errorText);
            }

            //Parsing the ribbon motor params node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/ribbon_motor_parameters");
            if (configNode != null)
            {
                ReadRibbonMotorParams(configNode, ref printerConfig.takeupMotor, ref errorText);
            }

            //Parsing the ribbon sensor offset
            configNode = config.DocumentElement.SelectSingleNode("/configuration/ribbon_sensor_offset");
            if (configNode != null)
            {
                // A fresh MinMaxVal replaces whatever ribbonSensorOffset held before
                // GetMinMaxValue fills it; lcd_contrast below is handled the same way.
                printerConfig.ribbonSensorOffset = new MinMaxVal();
                GetMinMaxValue(configNode, ref printerConfig.ribbonSensorOffset);
            }

            //Parsing the bemf potentiometer setting
            configNode = config.DocumentElement.SelectSingleNode("/configuration/bemf_potentiometer");
            if (configNode != null)
            {
                // As with standby_timeout, a non-numeric bemf_potentiometer value throws out of
                // this method and stops the remaining sections.
                printerConfig.bemfPotentioMeter = int.Parse(configNode.InnerText);
            }

            //Parsing the mech_adjustments node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/mech_adjustments");
            if (configNode != null)
            {
                ReadMechAdjustments(configNode, ref printerConfig.mechAdjustments, ref errorText);
            }

            //Parsing the media info node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/media_info");
            if (configNode != null)
            {
                // The media_info, cards, cal_luts, usage_counters and sentinel readers take the
                // whole configuration, because they write several top-level fields or pick the
                // target slot from parsed data.
                ReadMediaInfo(configNode, ref printerConfig, ref errorText);
            }

            //Parsing the cards info node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/cards");
            if (configNode != null)
            {
                // Card elements fill custom1 or custom2 by their type value, not by their order in
                // the file.
                ReadCardsInfo(configNode, ref printerConfig, ref errorText);
            }

            //Parsing the transfer settings node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/transfer_settings");
            if (configNode != null)
            {
                ReadTransferSettings(configNode, ref printerConfig.imageTransfer, ref errorText);
            }

            //Parsing the LCD contrast node
            configNode = config.DocumentElement.SelectSingleNode("/configuration/lcd_contrast");
            if (configNode != null)
            {
                printerConfig.lcdContrast = new MinMaxVal();
                GetMinMaxValue(configNode, ref printerConfig.lcdContrast);
            }

            //Parsing the Contact Station Status
            configNode = config.DocumentElement.SelectSingleNode("/configuration/contact_station");
            if (configNode != null)
            {
                // CompareTo uses a culture-sensitive but case-sensitive comparison, so only "yes"
                // sets ContactStation true; "YES" or "true" set it false.
                if (configNode.InnerText.CompareTo("yes") == 0)
                {
                    printerConfig.ContactStation = true;
                }
                else
                {
                    printerConfig.ContactStation = false;
                }
            }

            //Parsing the Cleaning Thresholds
            configNode = config.DocumentElement.SelectSingleNode("/configuration/cleaning_thresholds");
            if (configNode != null)
            {
                // The cleaning threshold, internal encoder and sentinel sections follow the same
                // optional pattern and share errorText.
                GetCleaningThresholds(configNode, ref printerConfig.cleaningThresholds, ref errorText);
            }

            //Parsing the internal_encoder
            configNode = config.DocumentElement.SelectSingleNode("/configuration/internal_encoder");
            if (configNode != null)
            {
                GetInternalEncoderInfo(configNode, ref printerConfig.internalEncoder, ref errorText);
            }

            //Parsing the Mag Start Sentinel Corrections
            configNode = config.DocumentElement.SelectSingleNode("/configuration/mag_start_sentinel_corrections");
            if (configNode != null)
            {
                GetMagSentinelOffsets(configNode, ref printerConfig, ref errorText);
            }

            //Parsing the calibration LUTs
            configNode = config.DocumentElement.SelectSingleNode("/configuration/cal_luts");
            if (configNode != null)
            {
                GetLUTs(configNode, ref printerConfig, ref errorText);
            }

            //Parsing the lamination
            configNode = config.DocumentElement.SelectSingleNode("/configuration/lamination");
            if (configNode != null)
            {
               GetLaminatorInfo(configNode, ref printerConfig.lamination, ref errorText);
            }


            // clean up
            config = null;
            // Closing the XmlReader ends the read of the underlying string; the document's values
            // have all been copied into printerConfig by this point.
            reader.Close();
        }

        /// <summary>
        /// Parses an AccessPoints document into the caller's WirelessAccessPoint. The count of
        /// AccessPoint elements is written to nAccessPoint first. If pAP.pAP is null the method
        /// stops there, so a call with a null array returns only the count. Otherwise the array
        /// must have at least that many elements, and entries are filled by position.
        /// </summary>
        public void ParseWirelessAP(ref WirelessAccessPoint pAP, ref string strXML, ref string errorText)
        {
            System.IO.StringReader stringReader = new System.IO.StringReader(strXML);
            XmlReader reader = XmlReader.Create(stringReader);

            XmlDocument config = new XmlDocument();
            config.Load(reader);

            // get repetitive and single elements
            XmlNodeList configNode = config.DocumentElement.SelectNodes("/AccessPoints/AccessPoint");
            // nAccessPoint is overwritten with the document's count even when the array turns out
            // to be null; for three AccessPoint elements it becomes 3.
            pAP.nAccessPoint = configNode.Count;

            if (pAP.pAP == null)
            {
                // clean up
                config = null;
                // This early return repeats the end-of-method cleanup, so the reader is closed on
                // this path as well.
                reader.Close();

                return;
            }

            // convert across
            for (int nIndex = 0; nIndex < pAP.nAccessPoint; nIndex++)
            {
                // Entries are taken in document order, so the nth AccessPoint element fills
                // pAP.pAP[n]. A missing child leaves that entry's field unchanged.
                XmlNode apNode = configNode.Item(nIndex);
                XmlNode subNode = apNode.SelectSingleNode("SSID");
                if (subNode != null)
                    pAP.pAP[nIndex].SSID = subNode.InnerText;

                subNode = apNode.SelectSingleNode("BSSID");
                if (subNode != null)
                    pAP.pAP[nIndex].BSSID = subNode.InnerText;

                subNode = apNode.SelectSingleNode("Selected");
                // Selected is false only for the exact text "no"; "yes", "No" and an empty element
                // all give true. Infrastructure below uses the same rule.
                if (subNode != null)
                    pAP.pAP[nIndex].bSelected = (subNode.InnerText == "no") ? false : true;

                subNode = apNode.SelectSingleNode("Channel");
                if (subNode != null)
                {
                    int nRes = 0;
                    // TryParse sets nRes to 0 when the text is not a number, so a bad Channel
                    // becomes 0 instead of raising an error. SignalStrength and MaxDataRate behave
                    // the same way.
                    int.TryParse(subNode.InnerText, out nRes);
                    pAP.pAP[nIndex].nChannel = nRes;
                }

                subNode = apNode.SelectSingleNode("Privacy");
                if (subNode != null)
                {
                    int nRes = 0;
                    int.TryParse(subNode.InnerText, out nRes);
                    // Privacy is true only when the text parses to exactly 1; "0", "2" or
                    // non-numeric text give false.
                    pAP.pAP[nIndex].bPrivacy = (nRes == 1) ? true : false;
                }

                subNode = apNode.SelectSingleNode("SignalStrength");
                if (subNode != null)
                {
                    int nRes = 0;
                    int.TryParse(subNode.InnerText, out nRes);
                    pAP.pAP[nIndex].nSignalStrength = nRes;
                }

                subNode = apNode.SelectSingleNode("Infrastructure");
                if (subNode != null)
                    pAP.pAP[nIndex].bInfrastructure = (subNode.InnerText == "no") ? false : true;

                subNode = apNode.SelectSingleNode("Security");
                // Security and Encryption are stored as normalised tokens from the string
                // converters. For example, "WPA2_PSK" becomes "wpa2-psk" and "CCMP" becomes
                // "ccmp".
                if (subNode != null)
                    pAP.pAP[nIndex].uSecurity = StringToWirelessSecurityString(subNode.InnerText);

                subNode = apNode.SelectSingleNode("Encryption");
                if (subNode != null)
                    pAP.pAP[nIndex].uEncryption = StringToWirelessCryptoString(subNode.InnerText);

                subNode = apNode.SelectSingleNode("MaxDataRate");
                if (subNode != null)
                {
                    int nRes = 0;
                    int.TryParse(subNode.InnerText, out nRes);
                    pAP.pAP[nIndex].nMaxDataRate = nRes;
                }
            }

            // clean up
            config = null;
            reader.Close();
        }
    }
}
