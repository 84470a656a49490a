// Stand-in for the printer driver's COM type library ZMOTIFPRINTERLib: the Job coclass (a session with the simulated printer).
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace ZMOTIFPRINTERLib
{
    public class Job
    {
        private Device device;
        private Laminator laminator;
        private JobControl jobControl;
        private readonly List<object[]> layers = new List<object[]>();

        public Device Device { get { return this.device; } }

        public Laminator Laminator { get { return this.laminator; } }

        public JobControl JobControl { get { return this.jobControl; } }

        /// <summary>Opens the printer named by its serial number or one of its IP addresses.</summary>
        public void Open(string printerName)
        {
            // Only checks the name against the simulated state; the driver opens a connection to
            // the printer.
            if (printerName == null || !PrinterState.IsName(printerName))
                throw new COMException("Printer " + printerName + " not found");
            this.device = new Device();
            this.laminator = PrinterState.S("capabilities/laminator") == "present" ? new Laminator() : null;
            this.jobControl = new JobControl();
        }

        public void Close()
        {
            if (this.device == null)
                throw new COMException("No printer open");
            this.device = null;
            this.laminator = null;
            this.jobControl = null;
        }

        public void GetPrinters(ConnectionTypeEnum type, out object list)
        {
            string serial = PrinterState.S("device_info/serial_number");
            List<string> printers = new List<string>();
            if (type != ConnectionTypeEnum.Ethernet && PrinterState.B("device_info/usb_connected"))
                printers.Add(serial);
            if (type != ConnectionTypeEnum.USB)
                printers.Add(serial + ", " + PrinterState.S("configuration/ethernet/ip_address") + ":" + PrinterState.S("device_info/port"));
            list = printers.ToArray();
        }

        public void GetJobStatusEx(int actionID, out string jobUuid, out bool readyForNextJob, out string printingStatus, out string cardPosition, out int errorCode, out int copiesCompleted, out int copiesRequested, out string magStatus, out string contactStatus, out string contactlessStatus)
        {
            this.GetJobStatus(actionID, out jobUuid, out printingStatus, out cardPosition, out errorCode, out copiesCompleted, out copiesRequested, out magStatus, out contactStatus, out contactlessStatus);
            readyForNextJob = PrinterState.I("status/jobs_pending") == 0;
        }

        public void GetJobStatus(int actionID, out string jobUuid, out string printingStatus, out string cardPosition, out int errorCode, out int copiesCompleted, out int copiesRequested, out string magStatus, out string contactStatus, out string contactlessStatus)
        {
            XElement job = PrinterState.E("jobs/job[@id='" + actionID + "']");
            jobUuid = (string) job.Attribute("uuid");
            printingStatus = (string) job.Element("printing_status");
            cardPosition = (string) job.Element("card_position");
            errorCode = (int) job.Element("error_code");
            copiesCompleted = (int) job.Element("copies_completed");
            copiesRequested = (int) job.Element("copies_requested");
            magStatus = (string) job.Element("mag_status");
            contactStatus = (string) job.Element("contact_status");
            contactlessStatus = (string) job.Element("contactless_status");
        }

        /// <summary>Reads the stripe of the card in the printer; tracks is a bit mask (1, 2, 4), OCPOnly reads all three.</summary>
        public void ReadMagData(DataSourceEnum tracks, out string track1, out string track2, out string track3, out int actionID)
        {
            int mask = tracks == DataSourceEnum.OCPOnly ? 7 : (int) tracks;
            track1 = (mask & 1) != 0 ? PrinterState.S("card/track1") : "";
            track2 = (mask & 2) != 0 ? PrinterState.S("card/track2") : "";
            track3 = (mask & 4) != 0 ? PrinterState.S("card/track3") : "";
            actionID = PrinterState.AddJob("done_ok", "ejecting", "mag_read", "no", "no");
        }

        /// <summary>Writes the stripe of the card in the printer; tracks as for ReadMagData.</summary>
        public void WriteMagData(DataSourceEnum tracks, string track1, string track2, string track3, out int actionID)
        {
            int mask = tracks == DataSourceEnum.OCPOnly ? 7 : (int) tracks;
            if ((mask & 1) != 0) PrinterState.Set("card/track1", track1);
            if ((mask & 2) != 0) PrinterState.Set("card/track2", track2);
            if ((mask & 4) != 0) PrinterState.Set("card/track3", track3);
            actionID = PrinterState.AddJob("done_ok", "ejecting", "mag_write", "no", "no");
        }

        /// <summary>Without an encoder for the configured card type the printer cancels the job and ejects the card.</summary>
        public void SmartCardDataOnly(int copies, out int actionID)
        {
            // copies is ignored here; the job records a single encode.
            bool encoder = this.jobControl.smartCardType == SmartCardTypeEnum.Contact ? PrinterState.B("configuration/internal_encoder/contact_encoding")
                : PrinterState.S("configuration/internal_encoder/contactless_encoder") != "none";
            actionID = encoder ? PrinterState.AddJob("in_progress", "smart_encode", "no", "yes", "no") : PrinterState.AddJob("cancelled_by_error", "ejecting", "no", "no", "no");
        }

        /// <summary>
        /// testCard, copies and useConfig are ignored: one card is counted and a finished job
        /// recorded, whereas the driver prints the chosen test card the requested number of times.
        /// </summary>
        public void TestPrint(int testCard, int copies, bool useConfig, out int actionID)
        {
            this.CountCard();
            actionID = PrinterState.AddJob("done_ok", "ejecting", "no", "no", "no");
        }

        public void JobReprint(int count)
        {
            for (int index = 0; index < count; ++index)
            {
                this.CountCard();
                PrinterState.AddJob("done_ok", "ejecting", "no", "no", "no");
            }
        }

        /// <summary>Adds a layer to the card being built.</summary>
        public void BuildGraphicsLayersEx(SideEnum side, PrintTypeEnum printType, int x, int y, int cardSide, int color, PanelDirectionEnum direction, PanelCountEnum count, int opacity, bool fill, GraphicTypeEnum type, object image)
        {
            // Only records the layer; no print is made from it here, whereas the driver builds the
            // layer into the card it prints.
            this.layers.Add(new object[] { side, printType, x, y, color, type, image });
        }

        private void CountCard()
        {
            PrinterState.Set("configuration/usage_counters/num_cards_printed", PrinterState.I("configuration/usage_counters/num_cards_printed") + 1);
        }
    }
}
