// Stand-in for the printer driver's COM type library ZMOTIFPRINTERLib: the Laminator interface of the simulated printer.
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace ZMOTIFPRINTERLib
{
    public class Laminator
    {
        private const string Lamination = "configuration/lamination/";

        internal Laminator()
        {
        }

        public void GetLaminatorInfo(out string serialNo, out string fwVersion, out string mabVersion)
        {
            serialNo = PrinterState.S("laminator/serial_number");
            fwVersion = PrinterState.S("laminator/fw_version");
            mabVersion = PrinterState.S("laminator/mab_version");
        }

        public void GetLaminateParams(bool top, out int type, out string partNumber, out string description, out string oem, out int initialSize, out int panelsRemaining)
        {
            Device.GetMedia(Lamination + (top ? "top" : "bottom") + "_laminate/laminate_installed/", out type, out partNumber, out description, out oem, out initialSize, out panelsRemaining);
        }

        public void GetLaminatorStatus(out string status, out int topMediaRaw, out int bottomMediaRaw, out int jobsPending, out int jobsCompleted, out int jobsErrors, out int jobsTotal, out int timingStatus)
        {
            status = PrinterState.S("laminator/status/state");
            topMediaRaw = PrinterState.I("laminator/sensor_values/TopMediaRaw");
            bottomMediaRaw = PrinterState.I("laminator/sensor_values/BottomMediaRaw");
            jobsPending = PrinterState.I("laminator/status/jobs_pending");
            jobsCompleted = PrinterState.I("laminator/status/jobs_completed");
            jobsErrors = PrinterState.I("laminator/status/jobs_errors");
            jobsTotal = PrinterState.I("laminator/status/jobs_total");
            timingStatus = PrinterState.I("laminator/status/timing_status");
        }

        /// <summary>The heater temperatures follow the set temperature, or the room's while the heaters are off.</summary>
        public void GetLaminatorSensorValues(out object values)
        {
            string set = PrinterState.B("laminator/heaters") ? "laminator/set_temperature" : "laminator/room_temperature";
            PrinterState.Follow("laminator/sensor_values/TopTemperature", set);
            PrinterState.Follow("laminator/sensor_values/BottomTemperature", set);
            values = PrinterState.Pairs("laminator/sensor_values");
        }

        public void GetLaminatorSensorStates(out object states) { states = PrinterState.Pairs("laminator/sensor_states"); }

        public void GetLaminatorOdometerValues(out object values) { values = PrinterState.Pairs("laminator/odometer"); }

        public void GetLaminatorCardCount(out int laminated, out int processed)
        {
            laminated = PrinterState.I("laminator/cards_laminated");
            processed = PrinterState.I("laminator/cards_processed");
        }

        /// <summary>Reads the adjustments saved in the laminator's EEPROM back into the configuration.</summary>
        public void LoadParameters()
        {
            PrinterState.Change("configuration/lamination", PrinterState.LaminatorEeprom);
        }

        public void SaveParameters()
        {
            PrinterState.LaminatorEeprom = new XElement(PrinterState.E("configuration/lamination"));
        }

        public void RestoreDefaultConfiguration()
        {
            PrinterState.Change("configuration/lamination", PrinterState.FactoryLamination);
        }

        public void CalibrateLaminate()
        {
            if (PrinterState.S("laminator/status/state") != "ready")
                throw new COMException("Laminator not ready");
        }

        public void GetTopLaminateOffsets(out int xOffset, out int tempOffset)
        {
            xOffset = PrinterState.I(Lamination + "top_laminate/laminate_control/top_x_adj_fine_offset");
            tempOffset = PrinterState.I(Lamination + "top_laminate/laminate_control/top_temp_adjust");
        }

        public void GetBottomLaminateOffsets(out int xOffset, out int tempOffset)
        {
            xOffset = PrinterState.I(Lamination + "bottom_laminate/laminate_control/bot_x_adj_fine_offset");
            tempOffset = PrinterState.I(Lamination + "bottom_laminate/laminate_control/bot_temp_adjust");
        }

        public void GetLaminatorOffsets(out int patchLength, out int coarseXOffset)
        {
            patchLength = PrinterState.I(Lamination + "laminate_common/patch_length_adj");
            coarseXOffset = PrinterState.I(Lamination + "laminate_common/coarse_x_offset");
        }

        public void GetLaminationSpeedOffsets(out int lamSpeed, out int passThroughSpeed)
        {
            lamSpeed = PrinterState.I(Lamination + "laminate_common/speed_adjust");
            passThroughSpeed = PrinterState.I(Lamination + "laminate_common/passthru_speed_adj");
        }

        public void SetTopLaminateOffsets(int xOffset, int tempOffset)
        {
            PrinterState.Change(Lamination + "top_laminate/laminate_control", new XElement("x", new XElement("top_x_adj_fine_offset", xOffset), new XElement("top_temp_adjust", tempOffset)));
        }

        public void SetBottomLaminateOffsets(int xOffset, int tempOffset)
        {
            PrinterState.Change(Lamination + "bottom_laminate/laminate_control", new XElement("x", new XElement("bot_x_adj_fine_offset", xOffset), new XElement("bot_temp_adjust", tempOffset)));
        }

        public void SetLaminatorOffsets(int patchLength, int coarseXOffset)
        {
            PrinterState.Change(Lamination + "laminate_common", new XElement("x", new XElement("patch_length_adj", patchLength), new XElement("coarse_x_offset", coarseXOffset)));
        }

        public void SetLaminationSpeedOffsets(int lamSpeed, int passThroughSpeed)
        {
            PrinterState.Change(Lamination + "laminate_common", new XElement("x", new XElement("speed_adjust", lamSpeed), new XElement("passthru_speed_adj", passThroughSpeed)));
        }
    }
}
