/*
 * Builds the XML that sets printer configuration values, writing only the sections selected by a
 * ConfigType bit mask. ComposeSetConfigXML opens a configuration root, tests each bit in a fixed
 * order, and writes each selected section either inline or through a private helper that appends
 * to the same XmlWriter. All helpers share that writer and the isPhoenixPrinter flag set by the
 * constructor, which picks the printer-specific elements. Ranged values become an element with min
 * and max attributes and the value as text, and code values pass through switch converters that
 * fall back to a default string. Results return through outputXML and errorText.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using ZMOTIFPRINTERLib;

namespace Zebra.Printing.ZMJXML
{
	//
	// ConfigXMLWriter has the contract for Composing the Set Config XML
	// (these are the same as for the Get Config XML, but the XML parameters
	//  correspond to the values that you want to set)
	//

	public class ConfigXMLWriter
	{
		/// <summary>
		/// Each single-section value is a distinct power of two, so values combine with | and
		/// ComposeSetConfigXML tests them with &amp;. For example, SC_ethernet (0x0002) |
		/// SC_wireless (0x0004) gives 0x0006, and both the ethernet and wireless sections are
		/// written.
		/// </summary>
		public enum ConfigType
		{
			SC_physical_address					= 0x0001,
			SC_ethernet							= 0x0002,
			SC_wireless							= 0x0004,
			SC_OCP_language						= 0x0008,
			SC_error_control					= 0x0010,
			SC_usage_counters					= 0x0020,
			SC_standby_timeout					= 0x0040,
			SC_imaging_parameters				= 0x0080,
			SC_tricolor_settings				= 0x0100,
			SC_ribbon_motor_parameters			= 0x0200,
			SC_ribbon_sensor_offset				= 0x0400,
			SC_bemf_potentiometer				= 0x0800,
			SC_mechanical_adjustment			= 0x1000,
			SC_media_info						= 0x2000,
			SC_card								= 0x4000,
			SC_transfer_settings				= 0x8000,
			SC_lcd_contrast						= 0x10000,
			SC_cleaning_thresholds				= 0x20000,
			SC_lamination						= 0x40000,
			SC_internal_encoder					= 0x80000,
			SC_lut								= 0x100000,
			SC_mag_sentinels					= 0x200000,

			// Section sets the communication layer composes, named for the settings it changes.
			CONFIG_TYPE_FIRMWARE_N_SETTINGS		= SC_OCP_language | SC_error_control | SC_lcd_contrast,
			/// <summary>
			/// CONFIG_TYPE_NETWORK is 0x0001 | 0x0002 = 0x0003, which writes physical_address and
			/// then ethernet. CONFIG_TYPE_FIRMWARE_N_SETTINGS is 0x0008 | 0x0010 | 0x10000 =
			/// 0x10018, which gives ocp_language, error_control and lcd_contrast.
			/// </summary>
			CONFIG_TYPE_NETWORK					= SC_physical_address | SC_ethernet,
			/// <summary>
			/// 0x0080 | 0x1000 | 0x8000 = 0x9080, which selects imaging_parameters,
			/// mech_adjustments and transfer_settings.
			/// </summary>
			CONFIG_TYPE_CAL_N_OPTIMIZE			= SC_imaging_parameters | SC_mechanical_adjustment | SC_transfer_settings,
			/// <summary>
			/// Some names share a value with a single section: CONFIG_TYPE_POWER equals
			/// SC_imaging_parameters, and transferTemp equals SC_transfer_settings, so either name
			/// produces exactly the same output.
			/// </summary>
			CONFIG_TYPE_POWER					= SC_imaging_parameters,
			/// <summary>
			/// 0x0400 | 0x1000 = 0x1400, which writes ribbon_sensor_offset followed by
			/// mech_adjustments.
			/// </summary>
			CONFIG_TYPE_ADJUSTMENTS				= SC_ribbon_sensor_offset | SC_mechanical_adjustment,
			CONFIG_TYPE_CLEANING_THRESHOLDS		= SC_cleaning_thresholds,
			CONFIG_TYPE_LAM_ADJUSTMENTS			= SC_lamination,
			transferTemp						= SC_transfer_settings
		}

		//
		// Contract for composing the SET Configuration Management XML
		//
		public ConfigXMLWriter(bool _isPhoenixPrinter)
		{
			// The flag is stored once and never changed afterwards, so one instance always
			// produces the element set for one printer family.
			isPhoenixPrinter = _isPhoenixPrinter;
		}

		//
		// Convert the security enum value to the string representation
		//
		private string WirelessSecurityToString(WirelessSecurityTypeEnum security)
		{
			// Only the four listed security types get their own string; any other value is written
			// as "open".
			switch (security) {
			case WirelessSecurityTypeEnum.WEP40:		return "wep40";
			case WirelessSecurityTypeEnum.WEP104:		return "wep104";
			case WirelessSecurityTypeEnum.WPA:			return "wpa";
			case WirelessSecurityTypeEnum.WPA2:			return "wpa2";
			default:									return "open";
			}
		}

		//
		// Convert the crytographic enum value to the string representation
		//
		string WirelessCryptoToString(WirelessCryptoTypeEnum crypto)
		{
			// RC4, CCMP and TKIP keep their upper-case names; every other crypto value is written
			// as "none".
			switch (crypto) {
			case WirelessCryptoTypeEnum.RC4:			return "RC4";
			case WirelessCryptoTypeEnum.CCMP:			return "CCMP";
			case WirelessCryptoTypeEnum.TKIP:			return "TKIP";
			default:									return "none";
			}
		}

		//
		// Convert the error control enum value to the string representation
		//
		string ErrorControlToString(ErrorControl control)
		{
			// None, Med and High map to their lower-case names. Any other value also becomes
			// "med", so an out-of-range value is sent as the medium setting rather than failing.
			switch (control) {
			case ErrorControl.None:			return "none";
			case ErrorControl.Med:			return "med";
			case ErrorControl.High:			return "high";
			default:						return "med";
			}
		}

		//
		// Convert the mag coercivity value to the string representation
		//
		string CoercivityToString(byte Coercivity)
		{
			// Coercivity is a raw byte code: 1 gives "low" and 2 gives "high". Anything else,
			// including 0, yields an empty string, so WriteCardInfo writes a coercivity element
			// with no text.
			switch (Coercivity) {
			case 1:		return "low";
			case 2:		return "high";
			default:	return "";
			}
		}

		//
		// Convert the laminate width enum value to the string representation
		//
		string LaminateWidthToString(LaminateWidth lamWidth)
		{
			// Only mag and signature are named explicitly; every other width is written as "full".
			switch (lamWidth) {
			case LaminateWidth.mag:			return "mag";
			case LaminateWidth.signature:	return "signature";
			default:						return "full";
			}
		}

		//
		// Convert the laminate registration enum value to the string representation
		//
		string LaminateRegistrationToString(LaminateRegistration lamRegistration)
		{
			// hologram and contact map to their names; any other registration becomes "none".
			switch (lamRegistration) {
			case LaminateRegistration.hologram:	return "hologram";
			case LaminateRegistration.contact:	return "contact";
			default:							return "none";
			}
		}

		//
		// Convert the CommChannel value to the string representation
		//
		string CommChannelToString(int CommChannel)
		{
			// 1 maps to serial and 2 to usb_2_0; 0 or any other integer is written as "none".
			switch (CommChannel) {
			case 1:		return "serial";
			case 2:		return "usb_2_0";
			default:	return "none";
			}
		}

		//
		// Convert the contactless encoder enum value to the string representation
		//
		string ContactlessEncoderToString(int Contactless)
		{
			// Integer codes 1 to 3 select mifare, felica and uhf; any other number, such as 0,
			// gives "none".
			switch (Contactless) {
			case 1:		return "mifare";
			case 2:		return "felica";
			case 3:		return "uhf";
			default:	return "none";
			}
		}

		// Write the min max value to the XML's xmlWriter object
		//
		void WriteMinMaxValue(ref System.Xml.XmlWriter xmlWriter, string element, MinMaxVal minMaxValue)
		{
			// A null range is skipped entirely, so leaving such a field null omits that setting
			// from the XML instead of writing an empty element.
			if (minMaxValue != null) {
				xmlWriter.WriteStartElement(element);
				// XmlWriter requires attributes before any text content in an element, so min and
				// max must be written before the value; putting WriteString first would make these
				// attribute calls throw. The result looks like <yellow min="-50"
				// max="50">10</yellow>.
				xmlWriter.WriteAttributeString("min", minMaxValue.min.ToString());
				xmlWriter.WriteAttributeString("max", minMaxValue.max.ToString());
				xmlWriter.WriteString(minMaxValue.val.ToString());
				xmlWriter.WriteEndElement();
			}
		}

		//
		// Write the min max value to the XML's xmlWriter object
		//
		void WriteMinMaxValueFloat(ref System.Xml.XmlWriter xmlWriter, string element, MinMaxValFloat minMaxValue)
		{
			// Unlike WriteMinMaxValue, this has no null check, so the element is always written.
			// The numbers are formatted with the invariant culture, so a value of 1.5 always
			// appears as "1.5".
			xmlWriter.WriteStartElement(element);
			xmlWriter.WriteAttributeString("min", minMaxValue.min.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString("max", minMaxValue.max.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteString(minMaxValue.val.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteEndElement();
		}

		//
		// Format the wireless info into XML, appended to the end of the XML text
		//
		void WriteWirelessInfoToXML(ref System.Xml.XmlWriter xmlWriter, ref WirelessParams wirelessParams, ref string errorText)
		{
			// The whole wireless element is written inside a try. If any write throws, the
			// exception text goes to errorText and control returns to ComposeSetConfigXML, which
			// carries on with the next section. Booleans become "enabled" or "disabled", and the
			// two enums go through the security and crypto converters.
			try {
				xmlWriter.WriteStartElement("wireless");
				xmlWriter.WriteElementString("snmp", wirelessParams.snmpEnabled ? "enabled" : "disabled");
				xmlWriter.WriteElementString("dhcp", wirelessParams.dhcpEnabled ? "enabled" : "disabled");
				xmlWriter.WriteElementString("ip_address", wirelessParams.ipAddress);
				xmlWriter.WriteElementString("subnet_mask", wirelessParams.netMask);
				xmlWriter.WriteElementString("gateway", wirelessParams.gateway);
				xmlWriter.WriteElementString("radio", wirelessParams.radioEnabled ? "enabled" : "disabled");
				xmlWriter.WriteElementString("security", WirelessSecurityToString(wirelessParams.wirelessSecurity));
				xmlWriter.WriteElementString("crypto", WirelessCryptoToString(wirelessParams.wirelessCrypto));
				xmlWriter.WriteElementString("ssid", wirelessParams.ssid);
				xmlWriter.WriteElementString("bssid", wirelessParams.bssid);
				xmlWriter.WriteElementString("channel", wirelessParams.channel.ToString());
				xmlWriter.WriteElementString("key", wirelessParams.wirelessKey);

				xmlWriter.WriteEndElement();
			}
			catch (System.Exception e) {
				errorText = e.ToString();
			}
		}

		//
		// Format the user power adjustments to the XML media string
		//
		void WritePowerAdjustmentsToXML(ref System.Xml.XmlWriter xmlWriter, ref PowerAdjustments powerAdjustments, ref string errorText)
		{
			// Like the wireless writer, this method catches its own exceptions into errorText, so
			// composition continues after a failure here. Each channel goes through
			// WriteMinMaxValue, so a null channel is simply left out of user_power_adjustments.
			try {
				xmlWriter.WriteStartElement("user_power_adjustments");
				WriteMinMaxValue(ref xmlWriter, "yellow", powerAdjustments.yellow);
				WriteMinMaxValue(ref xmlWriter, "magenta", powerAdjustments.magenta);
				WriteMinMaxValue(ref xmlWriter, "cyan", powerAdjustments.cyan);
				WriteMinMaxValue(ref xmlWriter, "k-resin_front", powerAdjustments.kResinFront);
				WriteMinMaxValue(ref xmlWriter, "k-resin_back", powerAdjustments.kResinBack);
				WriteMinMaxValue(ref xmlWriter, "k-dye", powerAdjustments.kDye);
				// Phoenix printers get overlay (placed between k-dye and uv_front), unichroma and
				// x-resin. Other printers get inhibit and helper instead. The remaining channels
				// are written for both, in the order of these calls.
				if (isPhoenixPrinter) WriteMinMaxValue(ref xmlWriter, "overlay", powerAdjustments.overlay);
				WriteMinMaxValue(ref xmlWriter, "uv_front", powerAdjustments.uvFront);
				WriteMinMaxValue(ref xmlWriter, "uv_back", powerAdjustments.uvBack);
				if (!isPhoenixPrinter) {
					WriteMinMaxValue(ref xmlWriter, "inhibit", powerAdjustments.inhibit);
					WriteMinMaxValue(ref xmlWriter, "helper", powerAdjustments.helper);
				}
				if (isPhoenixPrinter) {
					WriteMinMaxValue(ref xmlWriter, "unichroma", powerAdjustments.unicroma);
					WriteMinMaxValue(ref xmlWriter, "x-resin", powerAdjustments.whiteMonoResin);
				}
				xmlWriter.WriteEndElement();
			}
			catch (System.Exception e) {
				errorText = e.ToString();
			}
		}

		//
		// Format the mechanical adjustments into XML, appended to the end of the XML text
		//
		void WriteMechAdjustments(ref System.Xml.XmlWriter xmlWriter, MechanicalAdjustments mechanicalAdjustments)
		{
			// There is no try here, so an exception propagates to ComposeSetConfigXML's catch and
			// outputXML keeps the caller's value. The four card offsets are written for every
			// printer.
			WriteMinMaxValue(ref xmlWriter, "card_center_x_offset", mechanicalAdjustments.cardCenterXOffset);
			WriteMinMaxValue(ref xmlWriter, "card_mag_x_offset", mechanicalAdjustments.cardMagXOffset);
			WriteMinMaxValue(ref xmlWriter, "card_smart_card_x_offset", mechanicalAdjustments.smartCardXOffset);
			WriteMinMaxValue(ref xmlWriter, "card_center_y_offset", mechanicalAdjustments.cardCenterYOffset);
			// Phoenix printers add a flipper sensor offset and float speed adjustments. Seven
			// per-colour speeds are grouped inside a nested color_specific_speed_adjust element.
			if (isPhoenixPrinter) {
				WriteMinMaxValue(ref xmlWriter, "flipper_sensor_offset", mechanicalAdjustments.flipperSensorOffset);
				WriteMinMaxValueFloat(ref xmlWriter, "print_speed_adjust", mechanicalAdjustments.printSpeedAdjust);
				WriteMinMaxValueFloat(ref xmlWriter, "print_speed_adjust_user", mechanicalAdjustments.printSpeedAdjustHalfPanel);
				WriteMinMaxValueFloat(ref xmlWriter, "mag_encode_speed_adjust", mechanicalAdjustments.magEncodeSpeedAdjust);
				// This WriteStartElement is paired with the WriteEndElement after the seven colour
				// writes. Dropping either call would shift every later element into the wrong
				// parent.
				xmlWriter.WriteStartElement("color_specific_speed_adjust");
				WriteMinMaxValueFloat(ref xmlWriter, "y", mechanicalAdjustments.colorSpecSpeedAdj.y);
				WriteMinMaxValueFloat(ref xmlWriter, "m", mechanicalAdjustments.colorSpecSpeedAdj.m);
				WriteMinMaxValueFloat(ref xmlWriter, "c", mechanicalAdjustments.colorSpecSpeedAdj.c);
				WriteMinMaxValueFloat(ref xmlWriter, "k_color", mechanicalAdjustments.colorSpecSpeedAdj.kColor);
				WriteMinMaxValueFloat(ref xmlWriter, "k_mono", mechanicalAdjustments.colorSpecSpeedAdj.kMono);
				WriteMinMaxValueFloat(ref xmlWriter, "o", mechanicalAdjustments.colorSpecSpeedAdj.o);
				WriteMinMaxValueFloat(ref xmlWriter, "uv", mechanicalAdjustments.colorSpecSpeedAdj.uv);
				xmlWriter.WriteEndElement();
			}
			// Non-Phoenix printers get the film and card transfer offsets instead of the Phoenix
			// speed settings.
			if (!isPhoenixPrinter) {
				WriteMinMaxValue(ref xmlWriter, "film_print_x_offset", mechanicalAdjustments.filmPrintXOffset);
				WriteMinMaxValue(ref xmlWriter, "film_print_y_offset", mechanicalAdjustments.filmPrintYOffset);
				WriteMinMaxValue(ref xmlWriter, "film_transfer_start_offset", mechanicalAdjustments.filmTransferStartOffset);
				WriteMinMaxValue(ref xmlWriter, "card_transfer_start_y_offset", mechanicalAdjustments.transferStartYOffset);
				WriteMinMaxValue(ref xmlWriter, "card_transfer_end_y_offset", mechanicalAdjustments.transferEndYOffset);
				WriteMinMaxValue(ref xmlWriter, "card_transfer_roll_y_offset", mechanicalAdjustments.transferRollYOffset);
				WriteMinMaxValue(ref xmlWriter, "film_end_roll_transfer_offset", mechanicalAdjustments.filmEndRollTransferOffset);
				WriteMinMaxValue(ref xmlWriter, "film_extra_transfer_takeup_move", mechanicalAdjustments.filmExtraTransferTakeupMove);
			}
		}

		//
		// Format the custom card information into XML, appended to the end of the XML text
		//
		void WriteCardInfo(ref System.Xml.XmlWriter xmlWriter, CustomCardInfo customCardInfo)
		{
			// Produces one card element with four children: information, transfer_temps,
			// transfer_speeds and laminator_adjustments. Booleans are written as "yes" or "no",
			// and thickness uses the invariant culture, so a value such as 0.76 keeps a period as
			// its decimal separator.
			xmlWriter.WriteStartElement("card");
			xmlWriter.WriteStartElement("information");
			xmlWriter.WriteElementString("type", customCardInfo.type.ToString());
			xmlWriter.WriteElementString("description", customCardInfo.description);
			xmlWriter.WriteElementString("thickness", customCardInfo.thickness.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("mag_stripe", customCardInfo.magStripe ? "yes" : "no");
			xmlWriter.WriteElementString("coercivity", CoercivityToString(customCardInfo.coercivity));
			xmlWriter.WriteElementString("contact_encode", customCardInfo.contactEncode ? "yes" : "no");
			xmlWriter.WriteElementString("non_contact_encode", customCardInfo.contactlessEncode ? "yes" : "no");
			xmlWriter.WriteEndElement();

			// Each group is closed before the next one opens, so the four groups sit side by side
			// under card. The final WriteEndElement of the method closes card itself.
			xmlWriter.WriteStartElement("transfer_temps");
			WriteMinMaxValue(ref xmlWriter, "top_single", customCardInfo.transferTemp.topSingle);
			WriteMinMaxValue(ref xmlWriter, "bot_single", customCardInfo.transferTemp.bottomSingle);
			WriteMinMaxValue(ref xmlWriter, "top_double", customCardInfo.transferTemp.topDouble);
			WriteMinMaxValue(ref xmlWriter, "bot_double", customCardInfo.transferTemp.bottomDouble);
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("transfer_speeds");
			WriteMinMaxValueFloat(ref xmlWriter, "input_single", customCardInfo.transferSpeed.inputSingle);
			WriteMinMaxValueFloat(ref xmlWriter, "output_single", customCardInfo.transferSpeed.outputSingle);
			WriteMinMaxValueFloat(ref xmlWriter, "input_double", customCardInfo.transferSpeed.inputDouble);
			WriteMinMaxValueFloat(ref xmlWriter, "output_double", customCardInfo.transferSpeed.outputDouble);
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("laminator_adjustments");
			WriteMinMaxValue(ref xmlWriter, "top_temp_adjust", customCardInfo.lamAdjustments.topTempAdjust);
			WriteMinMaxValue(ref xmlWriter, "bot_temp_adjust", customCardInfo.lamAdjustments.bottomTempAdjust);
			// speed_adjust goes through the float helper, unlike the two temperature adjustments
			// beside it.
			WriteMinMaxValueFloat(ref xmlWriter, "speed_adjust", customCardInfo.lamAdjustments.speedAdjust);
			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndElement();
		}

		//
		// Format the transfer settings info into XML, appended to the end of the XML text
		//
		void WriteTransferSettings(ref System.Xml.XmlWriter xmlWriter, ImageTransferInfo imageTransfer)
		{
			// Writes two sibling elements into whatever element the caller has open;
			// ComposeSetConfigXML wraps them in transfer_settings. The temperature group extends
			// the per-card one with offset, cal and tilt ranges for top and bottom.
			xmlWriter.WriteStartElement("transfer_temps");
			WriteMinMaxValue(ref xmlWriter, "top_single", imageTransfer.transferTemp.temp.topSingle);
			WriteMinMaxValue(ref xmlWriter, "bot_single", imageTransfer.transferTemp.temp.bottomSingle);
			WriteMinMaxValue(ref xmlWriter, "top_double", imageTransfer.transferTemp.temp.topDouble);
			WriteMinMaxValue(ref xmlWriter, "bot_double", imageTransfer.transferTemp.temp.bottomDouble);
			WriteMinMaxValue(ref xmlWriter, "top_single_offset", imageTransfer.transferTemp.topSingleOffset);
			WriteMinMaxValue(ref xmlWriter, "bot_single_offset", imageTransfer.transferTemp.bottomSingleOffset);
			WriteMinMaxValue(ref xmlWriter, "top_double_offset", imageTransfer.transferTemp.topDoubleOffset);
			WriteMinMaxValue(ref xmlWriter, "bot_double_offset", imageTransfer.transferTemp.bottomDoubleOffset);
			WriteMinMaxValue(ref xmlWriter, "top_temp_cal", imageTransfer.transferTemp.topTempCal);
			WriteMinMaxValue(ref xmlWriter, "bot_temp_cal", imageTransfer.transferTemp.bottomTempCal);
			WriteMinMaxValue(ref xmlWriter, "top_temp_tilt", imageTransfer.transferTemp.topTempTilt);
			WriteMinMaxValue(ref xmlWriter, "bot_temp_tilt", imageTransfer.transferTemp.bottomTempTilt);
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("transfer_speeds");
			WriteMinMaxValueFloat(ref xmlWriter, "input_single", imageTransfer.transferSpeed.inputSingle);
			WriteMinMaxValueFloat(ref xmlWriter, "output_single", imageTransfer.transferSpeed.outputSingle);
			WriteMinMaxValueFloat(ref xmlWriter, "input_double", imageTransfer.transferSpeed.inputDouble);
			WriteMinMaxValueFloat(ref xmlWriter, "output_double", imageTransfer.transferSpeed.outputDouble);
			xmlWriter.WriteEndElement();
		}

		//
		// Format the laminator information into XML, appended to the end of the XML text
		//
		void WriteLaminatorInfo(ref System.Xml.XmlWriter xmlWriter, LaminationInfo lamination)
		{
			// Writes three sibling groups into the caller's lamination element. Top and bottom
			// each wrap their two values in a laminate_control element, so each side needs two
			// WriteEndElement calls. The element names keep their top_ or bot_ prefixes even
			// inside the side-specific parent.
			xmlWriter.WriteStartElement("laminate_common");
			WriteMinMaxValue(ref xmlWriter, "patch_length_adj", lamination.common.patchLengthAdj);
			WriteMinMaxValue(ref xmlWriter, "coarse_x_offset", lamination.common.coarseXOffset);
			WriteMinMaxValue(ref xmlWriter, "speed_adjust", lamination.common.speedAdjust);
			WriteMinMaxValue(ref xmlWriter, "passthru_speed_adj", lamination.common.passthruSpeedAdj);
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("top_laminate");
			xmlWriter.WriteStartElement("laminate_control");
			WriteMinMaxValue(ref xmlWriter, "top_x_adj_fine_offset", lamination.topLaminate.laminateControl.xAdjFineOffset);
			WriteMinMaxValue(ref xmlWriter, "top_temp_adjust", lamination.topLaminate.laminateControl.tempAdjust);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("bottom_laminate");
			xmlWriter.WriteStartElement("laminate_control");
			WriteMinMaxValue(ref xmlWriter, "bot_x_adj_fine_offset", lamination.botLaminate.laminateControl.xAdjFineOffset);
			WriteMinMaxValue(ref xmlWriter, "bot_temp_adjust", lamination.botLaminate.laminateControl.tempAdjust);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		//
		// String writer that reports UTF-8 as its encoding
		//
		public class Utf8StringWriter : StringWriter
		{
			/// <summary>
			/// StringWriter reports UTF-16 by default, and XmlWriter.Create takes the declared
			/// encoding from the TextWriter. Overriding this property therefore makes the XML
			/// declaration say utf-8, while the text itself is still held as a .NET string.
			/// </summary>
			public override Encoding Encoding
			{
				get { return Encoding.UTF8; }
			}
		}

#region Membership--Public

		//
		// Compose the set config XML and return it to the caller
		//
		//  Input: printerConfig (return of ParseGetPrinterCfgXML)
		//  Input: whichConfig (bitwise OR of which segements are to be composed)
		//  Output: outputXML (the output set config XML string
		//  Output: errorText (if an error occurs)
		//
		public void ComposeSetConfigXML(ZMConfiguration printerConfig, ConfigType whichConfig, ref string outputXML, ref string errorText)
		{
			// Everything runs in one try. An exception not caught inside a helper lands in
			// errorText, and outputXML is then left as the caller passed it. errorText is only
			// assigned on failure, so a value already in it survives a successful call.
			try {
				// The writer is held as a TextWriter reference so the finished text can be read
				// from it after the XmlWriter is flushed.
				TextWriter writer = new Utf8StringWriter();
				System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(writer);
				// Writes the XML declaration; its encoding attribute comes from Utf8StringWriter.
				xmlWriter.WriteStartDocument();

				// Sections are written in this fixed code order, whatever order the flags were
				// combined in, and each only when its bit is set. With whichConfig = 0 the result
				// is just the declaration and an empty configuration element.
				xmlWriter.WriteStartElement("configuration");
				// physical address
				if ((whichConfig & ConfigType.SC_physical_address) != 0) {
					xmlWriter.WriteElementString("physical_address", printerConfig.macAddress);
				}
				// Ethernet
				if ((whichConfig & ConfigType.SC_ethernet) != 0) {
					xmlWriter.WriteStartElement("ethernet");
					xmlWriter.WriteElementString("snmp", printerConfig.network.snmpEnabled ? "enabled" : "disabled");
					xmlWriter.WriteElementString("dhcp", printerConfig.network.dhcpEnabled ? "enabled" : "disabled");
					xmlWriter.WriteElementString("ip_address", printerConfig.network.ipv4Address);
					xmlWriter.WriteElementString("subnet_mask", printerConfig.network.netMask);
					xmlWriter.WriteElementString("gateway", printerConfig.network.gateway);
					xmlWriter.WriteEndElement();
				}
				// wireless
				if ((whichConfig & ConfigType.SC_wireless) != 0) {
					// Passing printerConfig.wireless by ref requires it to be a field or variable,
					// not a property. Exceptions inside the call end up in errorText without
					// stopping the remaining sections.
					WriteWirelessInfoToXML(ref xmlWriter, ref printerConfig.wireless, ref errorText);
				}
				// language
				if ((whichConfig & ConfigType.SC_OCP_language) != 0) {
					xmlWriter.WriteStartElement("ocp_language");
					xmlWriter.WriteElementString("type", printerConfig.ocpLanguage.type.ToString());
					xmlWriter.WriteElementString("name", printerConfig.ocpLanguage.name);
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_error_control) != 0) {
					xmlWriter.WriteElementString("error_control", ErrorControlToString(printerConfig.controlValue));
				}
				if ((whichConfig & ConfigType.SC_usage_counters) != 0) {
					xmlWriter.WriteStartElement("usage_counters");
					xmlWriter.WriteElementString("num_cards_printed", printerConfig.numCardsPrinted.ToString());
					xmlWriter.WriteElementString("num_lines_printed", printerConfig.numLinesPrinted.ToString());
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_standby_timeout) != 0) {
					xmlWriter.WriteElementString("standby_timeout", printerConfig.standbyTimeout.ToString());
				}
				// imaging parameters
				if ((whichConfig & ConfigType.SC_imaging_parameters) != 0) {
					xmlWriter.WriteStartElement("imaging_parameters");
					xmlWriter.WriteStartElement("printhead_resistance");
					// Written inline rather than through WriteMinMaxValue, so printhead_resistance
					// is always emitted and has no null skip. Its attributes again come before the
					// text value.
					xmlWriter.WriteAttributeString("min", printerConfig.imagingParam.printHeadResistance.min.ToString());
					xmlWriter.WriteAttributeString("max", printerConfig.imagingParam.printHeadResistance.max.ToString());
					xmlWriter.WriteString(printerConfig.imagingParam.printHeadResistance.val.ToString());
					xmlWriter.WriteEndElement();
					// user_power_adjustments nests inside imaging_parameters, which the following
					// WriteEndElement closes.
					WritePowerAdjustmentsToXML(ref xmlWriter, ref printerConfig.imagingParam.userPowerAdjustments, ref errorText);
					xmlWriter.WriteEndElement();
				}
				// tricolor settings
				if ((whichConfig & ConfigType.SC_tricolor_settings) != 0) {
					xmlWriter.WriteStartElement("tricolor_settings");
					xmlWriter.WriteElementString("red", printerConfig.triColorSettings.rgbRed.ToString());
					xmlWriter.WriteElementString("green", printerConfig.triColorSettings.rgbGreen.ToString());
					xmlWriter.WriteElementString("blue", printerConfig.triColorSettings.rgbBlue.ToString());
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_ribbon_sensor_offset) != 0) {
					// A single min/max setting written directly under configuration; a null value
					// leaves it out.
					WriteMinMaxValue(ref xmlWriter, "ribbon_sensor_offset", printerConfig.ribbonSensorOffset);
				}
				if ((whichConfig & ConfigType.SC_bemf_potentiometer) != 0) {
					xmlWriter.WriteElementString("bemf_potentiometer", printerConfig.bemfPotentioMeter.ToString());
				}
				if ((whichConfig & ConfigType.SC_mechanical_adjustment) != 0) {
					xmlWriter.WriteStartElement("mech_adjustments");
					WriteMechAdjustments(ref xmlWriter, printerConfig.mechAdjustments);
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_card) != 0) {
					// The cards wrapper is written whenever the bit is set, even if both custom
					// cards are null, which gives an empty cards element. Each non-null card adds
					// its own card child, with custom1 first.
					xmlWriter.WriteStartElement("cards");
					if (printerConfig.custom1 != null) {
						WriteCardInfo(ref xmlWriter, printerConfig.custom1);
					}
					if (printerConfig.custom2 != null) {
						WriteCardInfo(ref xmlWriter, printerConfig.custom2);
					}

					xmlWriter.WriteEndElement();
				}
				// transfer_settings wraps the two groups that WriteTransferSettings writes.
				if ((whichConfig & ConfigType.SC_transfer_settings) != 0) {
					xmlWriter.WriteStartElement("transfer_settings");
					WriteTransferSettings(ref xmlWriter, printerConfig.imageTransfer);
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_lcd_contrast) != 0) {
					WriteMinMaxValue(ref xmlWriter, "lcd_contrast", printerConfig.lcdContrast);
				}
				if ((whichConfig & ConfigType.SC_cleaning_thresholds) != 0) {
					// The x and y card path thresholds and both laminator thresholds are written
					// for every printer. transfer_rollers appears only for non-Phoenix printers,
					// and the printhead lapping flag plus the ph_lapping and pre_warning ranges
					// appear only for Phoenix.
					xmlWriter.WriteStartElement("cleaning_thresholds");
					WriteMinMaxValue(ref xmlWriter, "x_direction_card_path", printerConfig.cleaningThresholds.xDirectionCardPath);
					WriteMinMaxValue(ref xmlWriter, "y_direction_card_path", printerConfig.cleaningThresholds.yDirectionCardPath);
					if (!isPhoenixPrinter) {
						WriteMinMaxValue(ref xmlWriter, "transfer_rollers", printerConfig.cleaningThresholds.transferRollers);
					}
					WriteMinMaxValue(ref xmlWriter, "lam_x_direction_card_path", printerConfig.cleaningThresholds.laminatorXDirectionCardPath);
					WriteMinMaxValue(ref xmlWriter, "lam_heated_rollers", printerConfig.cleaningThresholds.laminatorHeatedRollers);
					if (isPhoenixPrinter) {
						xmlWriter.WriteElementString("printhead_lapping", printerConfig.cleaningThresholds.printheadLapping ? "enabled" : "disabled");
						WriteMinMaxValue(ref xmlWriter, "ph_lapping", printerConfig.cleaningThresholds.phLapping);
						WriteMinMaxValue(ref xmlWriter, "pre_warning", printerConfig.cleaningThresholds.preWarning);
					}
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_lamination) != 0) {
					xmlWriter.WriteStartElement("lamination");
					WriteLaminatorInfo(ref xmlWriter, printerConfig.lamination);
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_internal_encoder) != 0) {
					xmlWriter.WriteStartElement("internal_encoder");
					// The integer channel and encoder codes go through their converters, so
					// unknown codes become "none".
					xmlWriter.WriteElementString("comms_channel", CommChannelToString(printerConfig.internalEncoder.commsChannel));
					xmlWriter.WriteElementString("contact_encoding", printerConfig.internalEncoder.contactEncode ? "yes" : "no");
					xmlWriter.WriteElementString("contactless_encoder", ContactlessEncoderToString(printerConfig.internalEncoder.contactlessEncoder));
					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_lut) != 0) {
					// Two cal_lut children are written with fixed type numbers, 1 and 2, paired
					// with lut1 and lut2 in that order.
					xmlWriter.WriteStartElement("cal_luts");

					xmlWriter.WriteStartElement("cal_lut");
					xmlWriter.WriteElementString("type", "1");
					xmlWriter.WriteElementString("default_name", printerConfig.lut1.defaultName);
					xmlWriter.WriteElementString("current_name", printerConfig.lut1.currentName);
					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement("cal_lut");
					xmlWriter.WriteElementString("type", "2");
					xmlWriter.WriteElementString("default_name", printerConfig.lut2.defaultName);
					xmlWriter.WriteElementString("current_name", printerConfig.lut2.currentName);
					xmlWriter.WriteEndElement();

					xmlWriter.WriteEndElement();
				}
				if ((whichConfig & ConfigType.SC_mag_sentinels) != 0) {
					// Each track correction is optional through WriteMinMaxValue's null skip, so
					// the wrapper can end up empty.
					xmlWriter.WriteStartElement("mag_start_sentinel_corrections");
					WriteMinMaxValue(ref xmlWriter, "track1", printerConfig.track1Sentinel);
					WriteMinMaxValue(ref xmlWriter, "track2", printerConfig.track2Sentinel);
					WriteMinMaxValue(ref xmlWriter, "track3", printerConfig.track3Sentinel);
					xmlWriter.WriteEndElement();
				}

				// Closes configuration; WriteEndDocument then closes any elements still open.
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				// XmlWriter buffers its output, so Flush must run before writer.ToString();
				// without it the returned string can be cut short.
				xmlWriter.Flush();

				outputXML = writer.ToString();
			}
			catch (System.Exception e) {
				errorText = e.ToString();
			}
		}
#endregion

#region Membership--Private

		/// <summary>
		/// Set only in the constructor, and read by the power, mechanical and cleaning-threshold
		/// writers to choose their printer-specific elements.
		/// </summary>
		private bool isPhoenixPrinter;

#endregion
	}
}
