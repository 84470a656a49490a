// Stand-in for the printer driver's COM type library ZMOTIFPRINTERLib: the Device interface of the simulated printer.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;

namespace ZMOTIFPRINTERLib
{
    public class Device
    {
        private const string Wireless = "configuration/wireless/";
        private string lockKey;

        internal Device()
        {
        }

        public int ParamChgCounter { get { return PrinterState.I("device_info/param_chg_counter"); } }

        /// <summary>Brings back the default table of that slot and its name.</summary>
        public CalibrationTableEnum ActiveLUTTable
        {
            set
            {
                PrinterState.Restore("luts/cal_lut[type=" + (int) value + "]");
                PrinterState.Restore("configuration/cal_luts/cal_lut[type=" + (int) value + "]");
            }
        }

        public bool AuthenticationEnabled { get { return PrinterState.S("device_info/authentication_key") != ""; } }

        public bool EncryptionEnabled { get { return PrinterState.S("device_info/encryption_key") != ""; } }

        public string WirelessMACAddress { get { return PrinterState.S("device_info/wireless_mac"); } }

        /// <summary>The key the host gives for the next LockPrinter/UnlockPrinter.</summary>
        public string PrinterLockKey { set { this.lockKey = value; } }

        public object PrinterEncryptionKey { set { PrinterState.Set("device_info/encryption_key", Encoding.ASCII.GetString((byte[]) value)); } }

        public void GetDeviceInfo(out string vendor, out string model, out string serialNumber, out string mac, out string printHeadSerial, out string oemCode, out string fwVersion, out string mediaVersion, out string heaterVersion, out string zMotifVersion)
        {
            vendor = PrinterState.S("device_info/vendor");
            model = PrinterState.S("device_info/model");
            serialNumber = PrinterState.S("device_info/serial_number");
            mac = PrinterState.S("configuration/physical_address");
            printHeadSerial = PrinterState.S("device_info/printhead_serial");
            oemCode = PrinterState.S("device_info/oem_code");
            fwVersion = PrinterState.S("device_info/fw_version");
            mediaVersion = PrinterState.S("device_info/media_version");
            heaterVersion = PrinterState.S("device_info/heater_version");
            zMotifVersion = PrinterState.S("device_info/zmotif_version");
        }

        public void GetConfiguration(out string xml)
        {
            xml = PrinterState.Xml("configuration");
        }

        public void SetConfiguration(string xml)
        {
            PrinterState.Change("configuration", XElement.Parse(xml));
        }

        public void GetCapabilities(CapabilitiesReportTypeEnum type, out string xml)
        {
            xml = PrinterState.Xml(type == CapabilitiesReportTypeEnum.General ? "capabilities" : "media");
        }

        public void GetRibbonParams(out int type, out string partNumber, out string description, out string oem, out int initialSize, out int panelsRemaining)
        {
            GetMedia("configuration/media_info/ribbon/", out type, out partNumber, out description, out oem, out initialSize, out panelsRemaining);
        }

        public void GetFilmParams(out int type, out string partNumber, out string description, out string oem, out int initialSize, out int panelsRemaining)
        {
            GetMedia("configuration/media_info/film/", out type, out partNumber, out description, out oem, out initialSize, out panelsRemaining);
        }

        internal static void GetMedia(string path, out int type, out string partNumber, out string description, out string oem, out int initialSize, out int panelsRemaining)
        {
            type = PrinterState.I(path + "type");
            partNumber = PrinterState.S(path + "part_number");
            description = PrinterState.S(path + "description");
            oem = PrinterState.S(path + "oem_country");
            initialSize = PrinterState.I(path + "initial_size");
            panelsRemaining = PrinterState.I(path + "panels_remaining");
        }

        public void GetNetworkParams(out string mac, out string ipv4, out string netMask, out string gateway, out bool dhcp)
        {
            mac = PrinterState.S("configuration/physical_address");
            ipv4 = PrinterState.S("configuration/ethernet/ip_address");
            netMask = PrinterState.S("configuration/ethernet/subnet_mask");
            gateway = PrinterState.S("configuration/ethernet/gateway");
            dhcp = PrinterState.B("configuration/ethernet/dhcp");
        }

        public void SetNetworkParams(string ip, string netMask, string gateway, BoolTypeEnum dhcp)
        {
            PrinterState.Change("configuration/ethernet", new XElement("ethernet", new XElement("ip_address", ip), new XElement("subnet_mask", netMask),
                new XElement("gateway", gateway), new XElement("dhcp", dhcp == BoolTypeEnum.Yes ? "enabled" : "disabled")));
        }

        public void GetWirelessParams(out bool snmp, out bool dhcp, out string ip, out string netMask, out string gateway, out bool radioEnabled, out WirelessSecurityTypeEnum security, out WirelessCryptoTypeEnum crypto, out string ssid, out string bssid, out byte channel)
        {
            snmp = PrinterState.B(Wireless + "snmp");
            dhcp = PrinterState.B(Wireless + "dhcp");
            ip = PrinterState.S(Wireless + "ip_address");
            netMask = PrinterState.S(Wireless + "subnet_mask");
            gateway = PrinterState.S(Wireless + "gateway");
            radioEnabled = PrinterState.B(Wireless + "radio");
            if (!Enum.TryParse(PrinterState.S(Wireless + "security"), true, out security))
                security = WirelessSecurityTypeEnum.Open;
            if (!Enum.TryParse(PrinterState.S(Wireless + "crypto"), true, out crypto))
                crypto = WirelessCryptoTypeEnum.NoCrypto;
            ssid = PrinterState.S(Wireless + "ssid");
            bssid = PrinterState.S(Wireless + "bssid");
            channel = (byte) PrinterState.I(Wireless + "channel");
        }

        public void SetWirelessParams(BoolTypeEnum snmp, BoolTypeEnum dhcp, string ip, string netMask, string gateway, BoolTypeEnum radio, WirelessSecurityTypeEnum security, WirelessCryptoTypeEnum crypto, string ssid, string bssid, string key, byte channel)
        {
            PrinterState.Change("configuration/wireless", new XElement("wireless",
                new XElement("snmp", snmp == BoolTypeEnum.Yes ? "enabled" : "disabled"), new XElement("dhcp", dhcp == BoolTypeEnum.Yes ? "enabled" : "disabled"),
                new XElement("ip_address", ip), new XElement("subnet_mask", netMask), new XElement("gateway", gateway),
                new XElement("radio", radio == BoolTypeEnum.Yes ? "enabled" : "disabled"), new XElement("security", security.ToString().ToLower()),
                new XElement("crypto", crypto == WirelessCryptoTypeEnum.NoCrypto ? "none" : crypto.ToString().ToLower()),
                new XElement("ssid", ssid), new XElement("bssid", bssid), new XElement("channel", channel), new XElement("key", key)));
        }

        public void GetPrinterStatus(out string status, out int error, out int jobsPending, out int jobsActive, out int jobsComplete, out int jobsErrors, out int jobsTotal, out int nextActionID)
        {
            status = PrinterState.S("status/state");
            error = PrinterState.I("status/error");
            jobsPending = PrinterState.I("status/jobs_pending");
            jobsActive = PrinterState.I("status/jobs_active");
            jobsComplete = PrinterState.I("status/jobs_complete");
            jobsErrors = PrinterState.I("status/jobs_errors");
            jobsTotal = PrinterState.I("status/jobs_total");
            nextActionID = PrinterState.I("status/next_action_id");
        }

        public void GetSensorStates(out object states) { states = PrinterState.Pairs("sensor_states"); }

        /// <summary>The transfer roller temperatures follow the temperatures set for the transfer type.</summary>
        public void GetSensorValues(out object values)
        {
            string set = "configuration/transfer_settings/transfer_temps/", type = "_" + PrinterState.S("configuration/transfer_settings/transfer_type");
            PrinterState.Follow("sensor_values/TopTransferTemperature", set + "top" + type);
            PrinterState.Follow("sensor_values/BottomTransferTemperature", set + "bot" + type);
            values = PrinterState.Pairs("sensor_values");
        }

        public void GetWirelessStatus(out object values) { values = PrinterState.Pairs("wireless_status"); }

        public void GetWirelessRadioStatus(out object values) { values = PrinterState.Pairs("wireless_radio_status"); }

        public void GetTotalCardCount(out int count)
        {
            count = PrinterState.I("configuration/usage_counters/num_cards_printed");
        }

        public void GetAvailableMemory(MemorySourceEnum source, out int bytes)
        {
            bytes = PrinterState.I(source == MemorySourceEnum.MemFlash ? "device_info/available_flash" : "device_info/available_ram");
        }

        public void GetCleaningIntervals(out int feeder, out int atm, out int transfer)
        {
            feeder = PrinterState.I("configuration/cleaning_thresholds/x_direction_card_path");
            atm = PrinterState.I("configuration/cleaning_thresholds/y_direction_card_path");
            transfer = PrinterState.I("configuration/cleaning_thresholds/transfer_rollers");
        }

        public void SetCleaningIntervals(int feeder, int atm, int transfer)
        {
            PrinterState.Change("configuration/cleaning_thresholds", new XElement("cleaning_thresholds", new XElement("x_direction_card_path", feeder),
                new XElement("y_direction_card_path", atm), new XElement("transfer_rollers", transfer)));
        }

        public void GetLog(LogTypeEnum type, bool clear, out string log)
        {
            // clear is ignored, so reading never empties the log here, whereas the driver can
            // clear the printer's log after reading it.
            log = type == LogTypeEnum.CleanEvents ? PrinterState.Xml("logs/get_log_cleaning_history") : PrinterState.S("logs/" + type.ToString().ToLower());
        }

        /// <summary>The custom card whose information/type is cardNo (0 = custom1, 1 = custom2).</summary>
        public void GetCustomCardConfiguration(int cardNo, out string xml)
        {
            xml = PrinterState.Xml("configuration/cards/card[information/type=" + cardNo + "]");
        }

        public void SetCustomCardConfiguration(string xml)
        {
            XElement card = XElement.Parse(xml);
            PrinterState.Change("configuration/cards/card[information/type=" + (int) card.Element("information").Element("type") + "]", card);
        }

        public void GetMagneticEncoderConfiguration(out string headType, out string location)
        {
            headType = PrinterState.S("capabilities/mag_encoder");
            location = PrinterState.S("capabilities/mag_stripe");
        }

        public void GetMagStartSentinelOffset(MagTrackNumberEnum track, out short offset)
        {
            offset = short.Parse(PrinterState.S("configuration/mag_start_sentinel_corrections/track" + (int) track));
        }

        public void SetMagStartSentinelOffset(MagTrackNumberEnum track, short offset)
        {
            PrinterState.Change("configuration/mag_start_sentinel_corrections", new XElement("x", new XElement("track" + (int) track, offset)));
        }

        public void GetNVMEMData(out string xml)
        {
            xml = PrinterState.E("nvm").Elements().Single().ToString();
        }

        public void SetNVMEMData(string xml)
        {
            PrinterState.E("nvm").ReplaceNodes(XElement.Parse(xml));
        }

        public void GetCalibrationTableData(CalibrationTableEnum table, out string xml)
        {
            xml = new XElement("cal_luts", PrinterState.E("luts/cal_lut[type=" + (int) table + "]")).ToString();
        }

        /// <summary>Stores each table of xml in the slot of its type; the table keeps its name as an attribute and the curves that follow it in cal_luts.</summary>
        public void LoadCalibrationTableData(string xml)
        {
            foreach (XElement lut in XElement.Parse(xml).Elements("cal_lut"))
            {
                int type = (int) lut.Element("type");
                string name = (string) lut.Attribute("name") ?? (string) lut.Element("name");
                XElement stored = new XElement("cal_lut", new XAttribute("name", name), lut.Elements().Concat(lut.ElementsAfterSelf().TakeWhile(e => e.Name != "cal_lut")).Where(e => e.Name != "name"));
                PrinterState.E("luts/cal_lut[type=" + type + "]").ReplaceWith(stored);
                PrinterState.Change("configuration/cal_luts/cal_lut[type=" + type + "]", new XElement("x", new XElement("current_name", name)));
            }
        }

        public void LockPrinter()
        {
            if (this.lockKey != PrinterState.S("device_info/lock_key"))
                throw new COMException("Wrong printer lock key");
            PrinterState.Set("device_info/locked_with", this.lockKey);
        }

        public void UnlockPrinter(int timeout)
        {
            if (this.lockKey != PrinterState.S("device_info/lock_key"))
                throw new COMException("Wrong printer lock key");
            PrinterState.Set("device_info/locked_with", "");
        }

        public void ResumeFromStandby()
        {
            if (PrinterState.S("status/state") == "standby")
                PrinterState.Set("status/state", "idle");
        }

        /// <summary>
        /// Only checks that the file exists and records its name; the driver sends the firmware to
        /// the printer.
        /// </summary>
        public void UpgradeFirmware(string file)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException("Firmware file not found", file);
            PrinterState.Set("device_info/firmware_file", Path.GetFileName(file));
        }

        /// <summary>
        /// scans is ignored and the stored list comes back unchanged; the driver scans the air that
        /// many times.
        /// </summary>
        public void ScanWirelessAccessPoints(int scans, out string xml)
        {
            xml = PrinterState.Xml("AccessPoints");
        }
    }
}
