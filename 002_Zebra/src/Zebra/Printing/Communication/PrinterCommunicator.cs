using Microsoft.Win32;
using SmartCardOps;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Zebra.Printing.ZMJXML;
using ZMOTIFPRINTERLib;

namespace Zebra.Printing.Communication
{
  public class PrinterCommunicator
  {
    /// <summary>
    /// Reader wrappers from SmartCardOps, created once per instance. objContactLess serves
    /// non-contact cards. objACR38 serves contact readers whose name contains the text ConnectCard
    /// tests for, and objContactReader serves every other contact reader, as ConnectCard chooses.
    /// </summary>
    private SCContactLess objContactLess = new SCContactLess();
    private SCContactReader objContactReader = new SCContactReader();
    private SCACR38 objACR38 = new SCACR38();
    /// <summary>
    /// Handles returned through ConnectCard, where IntPtr.Zero means no card is connected.
    /// ReadData, WriteData and WriteRawData check the handle for the card kind and return a "No
    /// Smart Card is Connected" message while it is zero, and Disconnect reports failure for a zero
    /// handle. hEncoderContext is passed as the context argument to both disconnect calls.
    /// </summary>
    private IntPtr hContactLess = IntPtr.Zero;
    private IntPtr hSCard = IntPtr.Zero;
    private IntPtr hEncoderContext = IntPtr.Zero;
    /// <summary>
    /// Table position is the 7-bit Prefix field of a packed serial number. StringToPrinterID stores
    /// the index of the entry equal to the serial's first three characters, and
    /// SerialNumberToString maps an index back to its text, using "000" for any index past the last
    /// entry.
    /// </summary>
    private string[] szPrefixes = new string[11]{ "000", "06A", "06C", "06J", "10A", "10C", "10J", "12A", "12C", "12J", "Z9J" };
    /// <summary>
    /// Set by Open, and cleared by Close and by a failed Open. device is taken from job.Device
    /// during Open. Most methods use job or device without a null check, so calling them before a
    /// successful Open ends in their catch block or, for methods without one, in an exception
    /// thrown to the caller.
    /// </summary>
    private Job job;
    private Device device;
    /// <summary>
    /// These caches are static, so every PrinterCommunicator instance reads and overwrites the same
    /// identity, configuration and capability data. ReadPrinterConfig refills them, and the setter
    /// methods change printerConfig in place before composing XML from it.
    /// </summary>
    private static ZMCaps printerCaps;
    private static ZMConfiguration printerConfig;
    private static PrinterIDInfo printerIDInfo;
    /// <summary>
    /// Media capability data from GetCapabilities type 1, held per instance. GetCardDetails returns
    /// it, and GetCardType searches its cards list for the description that
    /// InitializeJobControlSettings sends as the job's card type.
    /// </summary>
    private ZMMediaInfo allMediaInfo;
    /// <summary>
    /// Last parameter-change counter seen by ConfigurationChanged, shared across instances.
    /// GetDashboardPrinterInformation sets it back to 0 when the printer reports offline.
    /// </summary>
    private static int printerConfigChangeCount;
    /// <summary>
    /// Canvas size and image offsets in the units the graphics helper takes, written by
    /// GetCardDimensions from the devmode paper size and orientation. UpdateLUT, ConfigureMagJob
    /// and FeedCard set them. Every image builder sizes its canvas from them, so until one of those
    /// calls runs they hold 0 or the values from the previous job.
    /// </summary>
    private int cardWidth;
    private int cardHeight;
    private int leftOffset;
    private int topOffset;
    /// <summary>
    /// Records which link Open matched, with ipAddress holding the matched address for Ethernet and
    /// wireless and an empty string for USB. PingPrinter and the information pages read these. If
    /// Open matched none of the three identities, both keep the values they had before.
    /// </summary>
    private CommInterface commInterface;
    private string ipAddress;
    /// <summary>
    /// Action id of the smart-card-only job that FeedCard starts with SmartCardDataOnly and then
    /// polls with GetJobStatus.
    /// </summary>
    private int nActionID;
    /// <summary>
    /// strPrinterDrivername names the printer for every ZXPS9Invoke call and for ZMWSetPrinterID.
    /// strPrintername is the identity that the parameterless Open passes to Job.Open and then
    /// compares with the serial number and IP addresses. Neither is assigned inside this class, so
    /// the caller sets them before use.
    /// </summary>
    public string strPrinterDrivername;
    public string strPrintername;

    public PrinterCommunicator()
    {
    }

    /// <summary>
    /// Native entry point taking wide strings, returning an int status. SetPrinterSettings calls it
    /// with the driver name, field number 3 and the printhead serial text, and ignores the returned
    /// status.
    /// </summary>
    [DllImport("ZXPS9Secure.dll")]
    public static extern int ZMWSetPrinterID([MarshalAs(UnmanagedType.LPWStr)] string szPrinterName, int nField, [MarshalAs(UnmanagedType.LPWStr)] string szValue);

    /// <summary>
    /// Native entry point that CreateJobLog uses to write the composed log line to the chosen file
    /// path; its int result is not checked.
    /// </summary>
    [DllImport("ZXPS9Secure.dll")]
    public static extern int ZMWSaveLog([MarshalAs(UnmanagedType.LPWStr)] string szFile, [MarshalAs(UnmanagedType.LPWStr)] string szLog);

    /// <summary>
    /// True only when Open matched the printer identity to the wireless IP address in the cached
    /// configuration.
    /// </summary>
    public bool IsWirelessPrinter()
    {
      return this.commInterface == CommInterface.wireless;
    }

    /// <summary>
    /// Swaps the stored counter for the device's ParamChgCounter and reports whether it moved. For
    /// example, a stored 4 and a device value of 5 return true and store 5, so an immediate second
    /// call returns false. Because the counter is static, a change seen by one instance is consumed
    /// for all of them.
    /// </summary>
    public bool ConfigurationChanged()
    {
      int configChangeCount = PrinterCommunicator.printerConfigChangeCount;
      PrinterCommunicator.printerConfigChangeCount = this.device.ParamChgCounter;
      return configChangeCount != PrinterCommunicator.printerConfigChangeCount;
    }

    /// <summary>
    /// Refreshes all three static caches from the device in a fixed order: identity, configuration,
    /// general capabilities (type 0), then media capabilities (type 1). It then derives wireless
    /// availability and, if present, laminator identity. Every setter in this class calls it after
    /// sending XML so that later getters see what the printer accepted. Exceptions are swallowed,
    /// so callers get no signal that the refresh failed.
    /// </summary>
    public void ReadPrinterConfig()
    {
      CommError error = new CommError();
      try
      {
        // Each Get call catches its own exceptions into this shared local error, which is then
        // dropped. A failed read therefore leaves that cache as it was, and the following reads
        // still run.
        this.GetPrinterInfo(ref PrinterCommunicator.printerIDInfo, ref error);
        this.GetConfiguration(ref PrinterCommunicator.printerConfig, ref error);
        this.GetCapabilities(0, ref PrinterCommunicator.printerCaps, ref this.allMediaInfo, ref error);
        this.GetCapabilities(1, ref PrinterCommunicator.printerCaps, ref this.allMediaInfo, ref error);
        // Wireless availability is decided after the capability parse, from whether the device
        // reported a wireless MAC address: null or empty gives false, and any text gives true.
        if (PrinterCommunicator.printerIDInfo.WirelessMAC == null || PrinterCommunicator.printerIDInfo.WirelessMAC.Length == 0)
          PrinterCommunicator.printerCaps.WirelessAvailable = false;
        else
          PrinterCommunicator.printerCaps.WirelessAvailable = true;
        // Laminator serial, firmware and media-board versions are written straight into the static
        // identity cache. This happens only when the job exposes a Laminator and the parsed
        // capabilities say one is present; otherwise the previous values stay.
        if (this.job.Laminator != null && PrinterCommunicator.printerCaps.laminatorPresent)
          this.job.Laminator.GetLaminatorInfo(out PrinterCommunicator.printerIDInfo.lamSerialNo, out PrinterCommunicator.printerIDInfo.lamFwVersion, out PrinterCommunicator.printerIDInfo.lamMabVersion);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Opens a Job on strPrintername. If that fails, job becomes null and error.description holds
    /// the full exception text, but errorCode stays COMM_OK, so callers must rely on the return
    /// value. If the open works but reading the configuration or classifying the link throws, the
    /// method returns false with the exception message while job stays set.
    /// </summary>
    public bool Open(ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        // A new Job replaces any earlier one without closing it first, so callers should Close
        // before opening again.
        this.job = new Job();
        this.job.Open(this.strPrintername);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        this.job = (Job) null;
        return false;
      }
      try
      {
        this.device = this.job.Device;
        // The caches must be filled before the comparisons below, since they read the serial
        // number and both IP addresses from them.
        this.ReadPrinterConfig();
        if (PrinterCommunicator.printerIDInfo.serialNumber.Equals(this.strPrintername))
        {
          this.commInterface = CommInterface.usb;
          this.ipAddress = "";
        }
        else if (PrinterCommunicator.printerConfig.network.ipv4Address.Equals(this.strPrintername))
        {
          this.commInterface = CommInterface.ethernet;
          this.ipAddress = this.strPrintername;
        }
        else if (PrinterCommunicator.printerConfig.wireless.ipAddress.Equals(this.strPrintername))
        {
          this.commInterface = CommInterface.wireless;
          this.ipAddress = this.strPrintername;
        }
      }
      catch (Exception ex)
      {
        error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same steps as Open(ref error), but with the name passed in. strPrintername is not updated,
    /// so a later parameterless Open still uses the older name.
    /// </summary>
    public bool Open(string PrinterName, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job = new Job();
        this.job.Open(PrinterName);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        this.job = (Job) null;
        return false;
      }
      try
      {
        this.device = this.job.Device;
        this.ReadPrinterConfig();
        if (PrinterCommunicator.printerIDInfo.serialNumber.Equals(PrinterName))
        {
          this.commInterface = CommInterface.usb;
          this.ipAddress = "";
        }
        else if (PrinterCommunicator.printerConfig.network.ipv4Address.Equals(PrinterName))
        {
          this.commInterface = CommInterface.ethernet;
          this.ipAddress = PrinterName;
        }
        else if (PrinterCommunicator.printerConfig.wireless.ipAddress.Equals(PrinterName))
        {
          this.commInterface = CommInterface.wireless;
          this.ipAddress = PrinterName;
        }
      }
      catch (Exception ex)
      {
        error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// USB links answer "Success" without any network traffic. For Ethernet and wireless it pings
    /// the stored address and returns the IPStatus name, such as "Success" or "TimedOut".
    /// Exceptions from Ping.Send, for example with an empty ipAddress, reach the caller.
    /// </summary>
    public string PingPrinter()
    {
      if (this.commInterface != CommInterface.ethernet && this.commInterface != CommInterface.wireless)
        return "Success";
      return new Ping().Send(this.ipAddress).Status.ToString();
    }

    /// <summary>
    /// Returns the media capability data parsed at the last ReadPrinterConfig, not a fresh device
    /// read.
    /// </summary>
    public ZMMediaInfo GetCardDetails()
    {
      return this.allMediaInfo;
    }

    /// <summary>
    /// job is set to null whether or not Job.Close throws, so after any call a new Open is needed
    /// before other methods work.
    /// </summary>
    public bool Close(ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job.Close();
        this.job = (Job) null;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        this.job = (Job) null;
        return false;
      }
      return true;
    }

    public bool RestoreDefaultLUT(ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        // Brings back the printer's default calibration table (slot 1) and its name, which the
        // Calibrate page reads from the configuration.
        this.device.ActiveLUTTable = CalibrationTableEnum.LUT1Installed;
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Builds the dashboard summary. It reads the general status first, and because
    /// GetPrinterStatus marks the printer offline when its device call throws, an unreachable
    /// printer takes the offline branch. Otherwise it refreshes the caches and maps the interface,
    /// transfer side, laminator side, encoder kinds, card counts and error-recovery mode to display
    /// text.
    /// </summary>
    public bool GetDashboardPrinterInformation(ref Dashboard_PrinterInformation objInformation, ref CommError objError)
    {
      objError.description = "";
      objError.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        ZMGeneralStatus generalStatus = new ZMGeneralStatus();
        // The bool result is not checked. On failure objError.description keeps the status read's
        // message while status is OFFLINE, so this method still returns true with "None" fields.
        this.GetPrinterStatus(ref generalStatus, ref objError);
        objInformation.OCPStatus = PrinterCommunicator.PrinterstatusToString(generalStatus.status, generalStatus.error);
        if (generalStatus.status == ZMPrinterStatus.PRINTER_STATUS_OFFLINE)
        {
          objInformation.FWVersion = "None";
          objInformation.HCBVersion = "None";
          objInformation.MABVersion = "None";
          objInformation.LamMABVersion = "None";
          objInformation.LamVersion = "None";
          objInformation.Interface = "None";
          objInformation.TransferType = "None";
          objInformation.Serialno = "None";
          objInformation.LamSerialno = "None";
          objInformation.Gateway = "None";
          objInformation.IPV4Address = "None";
          objInformation.IPV6Address = "";
          objInformation.MACAddress = "None";
          objInformation.SubnetMask = "None";
          objInformation.LaminatorType = "None";
          objInformation.CardsPrinted = "None";
          objInformation.CardsLaminated = "None";
          objInformation.ErrorRecovery = "None";
          // Resetting the shared counter makes the first ConfigurationChanged after the printer
          // returns report a change, unless the device counter is itself 0.
          PrinterCommunicator.printerConfigChangeCount = 0;
          return true;
        }
        // Refreshed here so the fields below reflect the printer's current identity and
        // configuration.
        this.ReadPrinterConfig();
        objInformation.FWVersion = PrinterCommunicator.printerIDInfo.fwVersion;
        objInformation.HCBVersion = PrinterCommunicator.printerIDInfo.heaterVersion;
        objInformation.MABVersion = PrinterCommunicator.printerIDInfo.mediaVersion;
        objInformation.LamMABVersion = PrinterCommunicator.printerIDInfo.lamMabVersion;
        objInformation.LamVersion = PrinterCommunicator.printerIDInfo.lamFwVersion;
        // commInterface is the value Open classified; a printer whose identity matched none of the
        // three options shows "None" here only if the field holds some other value.
        switch (this.commInterface)
        {
          case CommInterface.usb:
            objInformation.Interface = "USB";
            break;
          case CommInterface.ethernet:
            objInformation.Interface = "Ethernet";
            break;
          case CommInterface.wireless:
            objInformation.Interface = "Wireless Network";
            break;
          default:
            objInformation.Interface = "None";
            break;
        }
        switch (PrinterCommunicator.printerConfig.imageTransfer.side)
        {
          case PrinterSides.PRINTER_SINGLE_SIDED:
            objInformation.TransferType = "Single sided";
            break;
          case PrinterSides.PRINTER_DUAL_SIDED:
            objInformation.TransferType = "Double sided";
            break;
          default:
            objInformation.TransferType = "None";
            break;
        }
        objInformation.Serialno = PrinterCommunicator.printerIDInfo.serialNumber;
        objInformation.LamSerialno = PrinterCommunicator.printerIDInfo.lamSerialNo;
        objInformation.Gateway = PrinterCommunicator.printerConfig.network.gateway;
        objInformation.IPV4Address = PrinterCommunicator.printerConfig.network.ipv4Address;
        objInformation.IPV6Address = "";
        objInformation.MACAddress = PrinterCommunicator.printerConfig.macAddress;
        objInformation.SubnetMask = PrinterCommunicator.printerConfig.network.netMask;
        switch (PrinterCommunicator.printerCaps.lamType)
        {
          case PrinterSides.PRINTER_SINGLE_SIDED:
            objInformation.LaminatorType = "Single sided";
            break;
          case PrinterSides.PRINTER_DUAL_SIDED:
            objInformation.LaminatorType = "Double sided";
            break;
          default:
            objInformation.LaminatorType = "None";
            break;
        }
        objInformation.MagneticEncodeType = PrinterCommunicator.printerCaps.magEncoderType.ToString();
        // Precedence, checked in order: contact plus any contactless encoder gives
        // "Contact/Mifare"; contact alone gives "Contact"; contactless alone gives "Contactless";
        // with neither, a configured contact station gives "Contact station"; otherwise "None".
        if (PrinterCommunicator.printerCaps.internalEncoder.contactEncode && PrinterCommunicator.printerCaps.internalEncoder.contactlessEncoder != 0)
          objInformation.SmartcardEncodeType = "Contact/Mifare";
        else if (PrinterCommunicator.printerCaps.internalEncoder.contactEncode)
          objInformation.SmartcardEncodeType = "Contact";
        else if (!PrinterCommunicator.printerCaps.internalEncoder.contactEncode && PrinterCommunicator.printerCaps.internalEncoder.contactlessEncoder != 0)
          objInformation.SmartcardEncodeType = "Contactless";
        else if (PrinterCommunicator.printerConfig.ContactStation)
          objInformation.SmartcardEncodeType = "Contact station";
        else
          objInformation.SmartcardEncodeType = "None";
        // Printed cards come from the cached configuration counter, while laminated cards come
        // from the device. GetCardCounts reads the printer total before the laminator count, so
        // without a laminator its failure leaves cardsLaminated at 0 and the page shows "0".
        objInformation.CardsPrinted = PrinterCommunicator.printerConfig.numCardsPrinted.ToString();
        int cardsPrinted = 0;
        int cardsLaminated = 0;
        int cardsProcessed = 0;
        CommError error = new CommError();
        // Errors go into a local CommError that is discarded, so a failed count does not affect
        // objError or the return value.
        this.GetCardCounts(ref cardsPrinted, ref cardsLaminated, ref cardsProcessed, ref error);
        objInformation.CardsLaminated = cardsLaminated.ToString();
        switch (PrinterCommunicator.printerConfig.controlValue)
        {
          case ErrorControl.FULL_ERROR_RECOVERY:
            objInformation.ErrorRecovery = "Full error recovery";
            break;
          case ErrorControl.STD_ERROR_RECOVERY:
            objInformation.ErrorRecovery = "Standard error recovery";
            break;
          case ErrorControl.NO_ERROR_RECOVERY:
            objInformation.ErrorRecovery = "No error recovery";
            break;
          default:
            objInformation.ErrorRecovery = "None";
            break;
        }
      }
      catch (Exception ex)
      {
        objError.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Fills the printer information page purely from the static caches, with no device call, so
    /// the values are those of the last ReadPrinterConfig. Unlike the dashboard, a contact encoder
    /// shows as "Contact" even when a contactless encoder is also present.
    /// </summary>
    public bool GetPrintersInformation(ref PrinterPageInformation printerInformation, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        printerInformation.cardsPrinted = PrinterCommunicator.printerConfig.numCardsPrinted;
        printerInformation.gateway = PrinterCommunicator.printerConfig.network.gateway;
        printerInformation.ipv4Address = PrinterCommunicator.printerConfig.network.ipv4Address;
        printerInformation.ipv6Address = "";
        printerInformation.macAddress = PrinterCommunicator.printerConfig.macAddress;
        printerInformation.netmask = PrinterCommunicator.printerConfig.network.netMask;
        switch (PrinterCommunicator.printerConfig.imageTransfer.side)
        {
          case PrinterSides.PRINTER_SINGLE_SIDED:
            printerInformation.transferType = "Single sided";
            break;
          case PrinterSides.PRINTER_DUAL_SIDED:
            printerInformation.transferType = "Double sided";
            break;
          default:
            printerInformation.transferType = "None";
            break;
        }
        switch (this.commInterface)
        {
          case CommInterface.usb:
            printerInformation.commInterface = "USB";
            break;
          case CommInterface.ethernet:
            printerInformation.commInterface = "Ethernet";
            break;
          case CommInterface.wireless:
            printerInformation.commInterface = "Wireless Network";
            break;
          default:
            printerInformation.transferType = "None";
            break;
        }
        printerInformation.firmwareVersion = PrinterCommunicator.printerIDInfo.fwVersion;
        printerInformation.hcbVersion = PrinterCommunicator.printerIDInfo.heaterVersion;
        printerInformation.mabVersion = PrinterCommunicator.printerIDInfo.mediaVersion;
        printerInformation.serialNo = PrinterCommunicator.printerIDInfo.serialNumber;
        switch (PrinterCommunicator.printerCaps.lamType)
        {
          case PrinterSides.PRINTER_SINGLE_SIDED:
            printerInformation.laminatorType = "Single sided";
            break;
          case PrinterSides.PRINTER_DUAL_SIDED:
            printerInformation.laminatorType = "Double sided";
            break;
          default:
            printerInformation.laminatorType = "None";
            break;
        }
        printerInformation.magEncodeType = PrinterCommunicator.printerCaps.magEncoderType.ToString();
        // Contact is checked first, so a printer with both encoders reports only "Contact" on this
        // page.
        if (PrinterCommunicator.printerCaps.internalEncoder.contactEncode)
          printerInformation.smartcardEncoderType = "Contact";
        else if (PrinterCommunicator.printerCaps.internalEncoder.contactlessEncoder != 0)
          printerInformation.smartcardEncoderType = "Contactless";
        else
          printerInformation.smartcardEncoderType = "None";
        printerInformation.lamMabVersion = PrinterCommunicator.printerIDInfo.lamMabVersion;
        printerInformation.lamSerialNo = PrinterCommunicator.printerIDInfo.lamSerialNo;
        printerInformation.lamVersion = PrinterCommunicator.printerIDInfo.lamFwVersion;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Fills one sensor structure from two reads: states first, then values. Both helpers catch
    /// their own exceptions and report through Error, and their bool results are not checked here,
    /// so the return value is true whenever the two calls return.
    /// </summary>
    public bool GetDashboard_SensorInformation(ref Dashboard_SensorInformation SensorInfo, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        this.GetSensorStates(ref SensorInfo, ref Error);
        this.GetSensorValues(ref SensorInfo, ref Error);
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Collects ribbon, film and laminate supply data into the media page. The ribbon description
    /// is normalised to a fixed display name, the film read has its own try so a missing film
    /// supply does not stop the rest, and laminate data is read only when the job exposes a
    /// laminator.
    /// </summary>
    public bool GetDashboard_MediaInformation(ref Dashboard_Mediaformation MediaInfo, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        int type = 0;
        string partNumber = "";
        string strOEM = "";
        int initialSize = 0;
        string description;
        int panelsRemaining;
        // type, partNumber, strOEM and initialSize are reused as output targets by every later
        // supply read, so only the values copied into MediaInfo right after each call matter.
        this.device.GetRibbonParams(out type, out partNumber, out description, out strOEM, out initialSize, out panelsRemaining);
        MediaInfo.ribbonDescription = description;
        MediaInfo.ribbonInitialsize = initialSize;
        MediaInfo.ribbonRemaining = panelsRemaining;
        string ribbonName;
        // Matching is case-insensitive through ToLower, and any text not listed, including
        // "monochrome" itself, ends as "Monochrome". For example, "ymcuvk" becomes "YMCUvK". A
        // null description throws here and the method returns false.
        switch (MediaInfo.ribbonDescription.ToLower())
        {
          case "ymc":
            ribbonName = "YMC";
            break;
          case "ymck":
            ribbonName = "YMCK";
            break;
          case "ymckk":
            ribbonName = "YMCKK";
            break;
          case "ymckh":
            ribbonName = "YMCKH";
            break;
          case "ymcki":
            ribbonName = "YMCKI";
            break;
          case "ymckki":
            ribbonName = "YMCKKI";
            break;
          case "ymcuvk":
            ribbonName = "YMCUvK";
            break;
          case "ymcuvkh":
            ribbonName = "YMCUvKH";
            break;
          case "monochrome":
          case "black mono":
            ribbonName = "Monochrome";
            break;
          default:
            ribbonName = "Monochrome";
            break;
        }
        MediaInfo.ribbonDescription = ribbonName;
        string filmDescription;
        int filmRemaining;
        // A failed film read is ignored and leaves the film fields of MediaInfo unchanged, while
        // the laminate reads still run.
        try
        {
          this.device.GetFilmParams(out type, out partNumber, out filmDescription, out strOEM, out initialSize, out filmRemaining);
          MediaInfo.filmInitialsize = initialSize;
          MediaInfo.filmDescription = filmDescription;
          MediaInfo.filmRemaining = filmRemaining;
        }
        catch (Exception ex)
        {
        }
        Laminator laminator = this.job.Laminator;
        if (laminator != null)
        {
          string topLaminateDescription;
          int topLaminateInitialSize;
          int topLaminateRemaining;
          // The first argument selects the laminate side: true reads the top laminate and false
          // the bottom one.
          laminator.GetLaminateParams(true, out type, out partNumber, out topLaminateDescription, out strOEM, out topLaminateInitialSize, out topLaminateRemaining);
          string bottomLaminateDescription;
          int bottomLaminateInitialSize;
          int bottomLaminateRemaining;
          laminator.GetLaminateParams(false, out type, out partNumber, out bottomLaminateDescription, out strOEM, out bottomLaminateInitialSize, out bottomLaminateRemaining);
          MediaInfo.topLaminateDescription = topLaminateDescription;
          MediaInfo.topLaminateRemaining = topLaminateRemaining;
          MediaInfo.topLaminateInitialsize = topLaminateInitialSize;
          MediaInfo.bottomLaminateDescription = bottomLaminateDescription;
          MediaInfo.bottomLaminateRemaining = bottomLaminateRemaining;
          MediaInfo.bottomLaminateInitialsize = bottomLaminateInitialSize;
        }
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Fills the laminator page from status, sensor, counter and odometer reads. Without a
    /// laminator only the fixed warning and fault texts are set.
    /// </summary>
    public bool GetLaminatorInformation(ref Dashboard_LaminatorPageInformation laminatorInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        int timingStatus = 0;
        int jobsPending = 0;
        int jobsCompleted = 0;
        int jobsErrors = 0;
        int jobsTotal = 0;
        int topMediaRaw = 0;
        int bottomMediaRaw = 0;
        // A null Laminator skips all laminator reads, leaving only the sensor-state and fixed-text
        // steps below.
        Laminator laminator = this.job.Laminator;
        if (laminator != null)
        {
          string statusText = "";
          laminatorInfo.LCBVersion = PrinterCommunicator.printerIDInfo.lamFwVersion;
          laminatorInfo.MABVersion = PrinterCommunicator.printerIDInfo.lamMabVersion;
          string rawStatus;
          // The status call also returns media, job and timing values, but only the status text is
          // used; the rest are overwritten or left unread.
          laminator.GetLaminatorStatus(out rawStatus, out topMediaRaw, out bottomMediaRaw, out jobsPending, out jobsCompleted, out jobsErrors, out jobsTotal, out timingStatus);
          laminatorInfo.Status = rawStatus;
          // Lower-cased device tokens map to display text, and anything unlisted becomes
          // "Unknown". For example, "door_open" becomes "Laminator cover open".
          switch (laminatorInfo.Status.ToLower())
          {
            case "uninitialized":
              statusText = "Uninitialized";
              break;
            case "initializing":
              statusText = "Initializing";
              break;
            case "ready":
              statusText = "Ready";
              break;
            case "standby":
              statusText = "Standby";
              break;
            case "laminating":
              statusText = "Laminating";
              break;
            case "not_ready":
              statusText = "Not ready";
              break;
            case "not_used":
              statusText = "Not used";
              break;
            case "init_error":
              statusText = "Initialization error";
              break;
            case "comm_error":
              statusText = "Communication error";
              break;
            case "fault_error":
              statusText = "Fault error";
              break;
            case "door_open":
              statusText = "Laminator cover open";
              break;
            default:
              statusText = "Unknown";
              break;
          }
          laminatorInfo.Status = statusText;
          object sensorValues;
          laminator.GetLaminatorSensorValues(out sensorValues);
          if (sensorValues != null)
          {
            Array array = (Array) sensorValues;
            // Each entry is "Key: value", and the value starts two characters after the colon. For
            // example, "TopTemperature: 165" stores "165" with no unit. An entry with no colon
            // makes IndexOf return -1, Substring(0, -1) throws, and the whole method returns
            // false.
            for (int index = 0; index < array.GetLength(0); ++index)
            {
              string str = (string) array.GetValue(index);
              int length = str.IndexOf(':');
              switch (str.Substring(0, length))
              {
                case "BottomMediaRaw":
                  laminatorInfo.bottomMediaRaw = int.Parse(str.Substring(length + 2));
                  continue;
                case "BottomTemperature":
                  laminatorInfo.botTemp = str.Substring(length + 2);
                  continue;
                case "TopMediaRaw":
                  laminatorInfo.topMediaRaw = int.Parse(str.Substring(length + 2));
                  continue;
                case "TopTemperature":
                  laminatorInfo.topTemp = str.Substring(length + 2);
                  continue;
                case "VoltageAC":
                  laminatorInfo.LineVoltage = str.Substring(length + 2);
                  continue;
                default:
                  continue;
              }
            }
          }
          // This call replaces the completed and total counts from the status read; the page then
          // shows laminated and processed cards from it.
          laminator.GetLaminatorCardCount(out jobsCompleted, out jobsTotal);
          laminatorInfo.cardsLaminated = jobsCompleted.ToString();
          laminatorInfo.cardsProcessed = jobsTotal.ToString();
        }
        // Runs with or without a laminator, because the helper checks for null itself. Its outcome
        // is written into error, which this method then overwrites only if something later throws.
        this.GetLaminatorSensorStates(ref laminatorInfo, ref error);
        object odometerValues = null;
        if (laminator != null)
          laminator.GetLaminatorOdometerValues(out odometerValues);
        if (odometerValues != null)
        {
          Array array = (Array) odometerValues;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "BottomBulbOnTime":
                // Odometer values are seconds, divided by 86400 and formatted with up to two
                // decimals. For example, 129600 becomes "1.5 days" and 86400 becomes "1 days".
                double bottomBulbSeconds = double.Parse(str.Substring(length + 2));
                double bottomBulbDays = bottomBulbSeconds / 86400.0;
                laminatorInfo.BottomBulpontime = string.Format("{0:0.##} days", bottomBulbDays);
                continue;
              case "TopBulbOnTime":
                double topBulbSeconds = double.Parse(str.Substring(length + 2));
                double topBulbDays = topBulbSeconds / 86400.0;
                laminatorInfo.TopBulpontime = string.Format("{0:0.##} days", topBulbDays);
                continue;
              case "TotalUpTime":
                double totalUpSeconds = double.Parse(str.Substring(length + 2));
                double totalUpDays = totalUpSeconds / 86400.0;
                laminatorInfo.TotalUptime = string.Format("{0:0.##} days", totalUpDays);
                continue;
              default:
                continue;
            }
          }
        }
        laminatorInfo.Warnings = "None";
        laminatorInfo.Faults = "None";
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Builds the wireless dashboard from three sources: the device's wireless parameters for
    /// addressing and security, the parsed wireless status for signal and packet counters, and the
    /// parsed radio status for frame counters. The MAC address comes from the cached identity
    /// instead of a device read.
    /// </summary>
    public bool GetDashboard_WirelessNetworkInformation(ref Dashboard_WirelessNetWorkInformation WirelessNetworkInfo, ref CommError Error)
    {
      bool snmpEnabled;
      bool dhcpEnabled;
      string ipAddress;
      string netMask;
      string gateway;
      bool radioEnabled;
      WirelessSecurityTypeEnum wirelessSecurity;
      WirelessCryptoTypeEnum wirelessCrypto;
      string ssid;
      string bssid;
      byte channel;
      NetworkPageInformation pageInformation = new NetworkPageInformation();
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        this.device.GetNetworkParams(out pageInformation.wiredNetwork.mac, out pageInformation.wiredNetwork.ipv4Address, out pageInformation.wiredNetwork.netMask, out pageInformation.wiredNetwork.gateway, out pageInformation.wiredNetwork.dhcpEnabled);
        this.device.GetWirelessParams(out snmpEnabled, out dhcpEnabled, out ipAddress, out netMask, out gateway, out radioEnabled, out wirelessSecurity, out wirelessCrypto, out ssid, out bssid, out channel);
        // Both helpers clear Error on entry and catch their own exceptions, so a failed status
        // read leaves its structure at default values rather than failing this method.
        this.GetWirelessStatus(ref pageInformation.wirelessSensorValues, ref Error);
        this.GetWirelessRadioStatus(ref pageInformation.wirelessRadioStatus, ref Error);
        // State is "Connected" only when the status read saw exactly "connected"; a missing State
        // entry leaves radioStatus false and shows "Not Connected".
        WirelessNetworkInfo.state = !pageInformation.wirelessSensorValues.radioStatus ? "Not Connected" : "Connected";
        WirelessNetworkInfo.noiseFloor = pageInformation.wirelessSensorValues.noiseFloor;
        WirelessNetworkInfo.channel = channel;
        // Only the two pre-shared-key kinds get special labels. Other security values, such as
        // WEP104, show their enum name unchanged.
        if (wirelessSecurity == WirelessSecurityTypeEnum.WPA2)
          WirelessNetworkInfo.wirelessSecurity = "WPA2-PSK";
        else if (wirelessSecurity == WirelessSecurityTypeEnum.WPA)
          WirelessNetworkInfo.wirelessSecurity = "WPA-PSK";
        else
          WirelessNetworkInfo.wirelessSecurity = wirelessSecurity.ToString();
        WirelessNetworkInfo.receiveSignalStrength = pageInformation.wirelessSensorValues.receiveSignalStrength;
        if (wirelessCrypto == WirelessCryptoTypeEnum.NoCrypto)
          WirelessNetworkInfo.wirelessCrypto = "None";
        else
          WirelessNetworkInfo.wirelessCrypto = wirelessCrypto.ToString();
        WirelessNetworkInfo.signalToNoiseRatio = pageInformation.wirelessSensorValues.signalToNoiseRatio;
        WirelessNetworkInfo.rate = pageInformation.wirelessSensorValues.rate;
        WirelessNetworkInfo.linkLost = pageInformation.wirelessSensorValues.linkLost;
        WirelessNetworkInfo.bssid = bssid;
        WirelessNetworkInfo.ssid = ssid;
        WirelessNetworkInfo.failed = pageInformation.wirelessRadioStatus.failed;
        WirelessNetworkInfo.rtsFailure = pageInformation.wirelessRadioStatus.rtsFailure;
        WirelessNetworkInfo.ackFailure = pageInformation.wirelessRadioStatus.ackFailure;
        WirelessNetworkInfo.retry = pageInformation.wirelessRadioStatus.retry;
        WirelessNetworkInfo.rxFrag = pageInformation.wirelessRadioStatus.rxFrag;
        WirelessNetworkInfo.multiRetry = pageInformation.wirelessRadioStatus.multiRetry;
        WirelessNetworkInfo.frameDuplicate = pageInformation.wirelessRadioStatus.frameDuplicate;
        WirelessNetworkInfo.frameCheckSeqError = pageInformation.wirelessRadioStatus.frameCheckSeqError;
        WirelessNetworkInfo.txSuccessRate = pageInformation.wirelessRadioStatus.txSuccessRate;
        WirelessNetworkInfo.txRetryRate = pageInformation.wirelessRadioStatus.txRetryRate;
        WirelessNetworkInfo.rxSuccessRate = pageInformation.wirelessRadioStatus.rxSuccessRate;
        WirelessNetworkInfo.rxDuplicateRate = pageInformation.wirelessRadioStatus.rxDuplicateRate;
        WirelessNetworkInfo.rtsSuccess = pageInformation.wirelessRadioStatus.rtsSuccess;
        WirelessNetworkInfo.rtsSuccessRate = pageInformation.wirelessRadioStatus.rtsSuccessRate;
        WirelessNetworkInfo.txFrame = pageInformation.wirelessRadioStatus.txFrame;
        WirelessNetworkInfo.multicastRxFrame = pageInformation.wirelessRadioStatus.multicastRxFrame;
        WirelessNetworkInfo.multicastTransmissionFrame = pageInformation.wirelessRadioStatus.multicastTransmissionFrame;
        WirelessNetworkInfo.ipAddress = ipAddress;
        WirelessNetworkInfo.netMask = netMask;
        WirelessNetworkInfo.gateway = gateway;
        // This MAC address comes from the identity cache filled at the last ReadPrinterConfig.
        WirelessNetworkInfo.macAddress = PrinterCommunicator.printerIDInfo.WirelessMAC;
        WirelessNetworkInfo.bytesSent = pageInformation.wirelessSensorValues.bytesSent;
        WirelessNetworkInfo.sendErrors = pageInformation.wirelessSensorValues.sendErrors;
        WirelessNetworkInfo.nonUnicastPacketsSent = pageInformation.wirelessSensorValues.nonUnicastPacketsSent;
        WirelessNetworkInfo.unicastPacketsSent = pageInformation.wirelessSensorValues.unicastPacketsSent;
        WirelessNetworkInfo.discardedPacketsSent = pageInformation.wirelessSensorValues.discardedPacketsSent;
        WirelessNetworkInfo.bytesReceived = pageInformation.wirelessSensorValues.bytesReceived;
        WirelessNetworkInfo.receiveErrors = pageInformation.wirelessSensorValues.receiveErrors;
        WirelessNetworkInfo.nonUnicastPacketsReceived = pageInformation.wirelessSensorValues.nonUnicastPacketsReceived;
        WirelessNetworkInfo.unicastPacketsReceived = pageInformation.wirelessSensorValues.unicastPacketsReceived;
        WirelessNetworkInfo.discardedPacketsReceived = pageInformation.wirelessSensorValues.discardedPacketsReceived;
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Copies the panel language, LCD contrast and error-recovery mode from the cached
    /// configuration. The recovery labels are the exact strings StringToErrorControl parses back,
    /// so a change to one must be made in both places. A recovery value outside the three cases
    /// leaves ErrorRecoveryMode as the caller passed it.
    /// </summary>
    public bool PrinterConfiguration_GetFirmwareSettings(ref Configuration_FirmwareAndSettings FirmwareAndSettings, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        FirmwareAndSettings.OCPLanguage = PrinterCommunicator.printerConfig.ocpLanguage.name;
        FirmwareAndSettings.Type = PrinterCommunicator.printerConfig.ocpLanguage.type;
        FirmwareAndSettings.LCDContrast = PrinterCommunicator.printerConfig.lcdContrast.val;
        switch (PrinterCommunicator.printerConfig.controlValue)
        {
          case ErrorControl.NO_ERROR_RECOVERY:
            FirmwareAndSettings.ErrorRecoveryMode = "No error recovery (None)";
            break;
          case ErrorControl.STD_ERROR_RECOVERY:
            FirmwareAndSettings.ErrorRecoveryMode = "Standard error recovery (Medium)";
            break;
          case ErrorControl.FULL_ERROR_RECOVERY:
            FirmwareAndSettings.ErrorRecoveryMode = "Full error recovery (High)";
            break;
        }
      }
      catch (Exception ex)
      {
      }
      return true;
    }

    /// <summary>
    /// Inverse of the labels written by PrinterConfiguration_GetFirmwareSettings. The match is
    /// exact and case-sensitive, and null or any other text falls back to standard recovery.
    /// </summary>
    private ErrorControl StringToErrorControl(string ErrorRecoveryMode)
    {
      string str;
      if ((str = ErrorRecoveryMode) != null)
      {
        if (str == "No error recovery (None)")
          return ErrorControl.NO_ERROR_RECOVERY;
        if (str == "Full error recovery (High)")
          return ErrorControl.FULL_ERROR_RECOVERY;
        if (str == "Standard error recovery (Medium)")
          return ErrorControl.STD_ERROR_RECOVERY;
      }
      // Reached for null and for unmatched text; for example, "full error recovery (high)" in
      // lower case selects standard recovery.
      return ErrorControl.STD_ERROR_RECOVERY;
    }

    /// <summary>
    /// Maps the lower-case strings used by the wireless page back to the enum, including "wpa-psk" /
    /// "wpa2-psk" as produced by PrinterConfiguration_GetWirelessNetwork. Mixed WPA/WPA2 maps to
    /// WPA2. Unknown text falls back to Open. A null argument throws.
    /// </summary>
    private WirelessSecurityTypeEnum GetSecurity(string Security)
    {
      if (Security.CompareTo("open") == 0 || Security.CompareTo("none") == 0)
        return WirelessSecurityTypeEnum.Open;
      if (Security.CompareTo("WEP104") == 0 || Security.CompareTo("wep104") == 0)
        return WirelessSecurityTypeEnum.WEP104;
      if (Security.CompareTo("WEP") == 0 || Security.CompareTo("wep") == 0)
        return WirelessSecurityTypeEnum.WEP40;
      if (Security.CompareTo("WEP40") == 0 || Security.CompareTo("wep40") == 0)
        return WirelessSecurityTypeEnum.WEP40;
      if (Security.CompareTo("WPA_WPA2") == 0 || Security.CompareTo("WPA2_WPA") == 0 || (Security.CompareTo("wpa_wpa2") == 0 || Security.CompareTo("wpa2_wpa") == 0))
        return WirelessSecurityTypeEnum.WPA2;
      if (Security.CompareTo("WPA") == 0 || Security.CompareTo("wpa") == 0 || Security.CompareTo("wpa-psk") == 0)
        return WirelessSecurityTypeEnum.WPA;
      if (Security.CompareTo("WPA2") == 0 || Security.CompareTo("wpa2") == 0 || Security.CompareTo("wpa2-psk") == 0)
        return WirelessSecurityTypeEnum.WPA2;
      return WirelessSecurityTypeEnum.Open;
    }

    /// <summary>
    /// Maps the lower-case names produced by PrinterConfiguration_GetWirelessNetwork back to the
    /// enum; for example, "ccmp" gives CCMP. "none" matches only in lower case, though any unknown
    /// text also ends as NoCrypto. A null argument throws.
    /// </summary>
    private WirelessCryptoTypeEnum GetCrypto(string Crypto)
    {
      if (Crypto.CompareTo("none") == 0)
        return WirelessCryptoTypeEnum.NoCrypto;
      if (Crypto.CompareTo("RC4") == 0 || Crypto.CompareTo("rc4") == 0)
        return WirelessCryptoTypeEnum.RC4;
      if (Crypto.CompareTo("TKIP") == 0 || Crypto.CompareTo("tkip") == 0)
        return WirelessCryptoTypeEnum.TKIP;
      if (Crypto.CompareTo("CCMP") == 0 || Crypto.CompareTo("ccmp") == 0)
        return WirelessCryptoTypeEnum.CCMP;
      if (Crypto.CompareTo("TKIP_CCMP") == 0 || Crypto.CompareTo("CCMP_TKIP") == 0 || (Crypto.CompareTo("tkip_ccmp") == 0 || Crypto.CompareTo("ccmp_tkip") == 0))
        return WirelessCryptoTypeEnum.TKIP;
      return WirelessCryptoTypeEnum.NoCrypto;
    }

    /// <summary>
    /// Composes XML from the configuration passed in, not from the cache, for the section
    /// configType selects. The writer's description output is discarded, and configXML holds the
    /// result only when the call returns true.
    /// </summary>
    public bool PrinterConfiguration_GetConfigurationXML(ZMConfiguration oConfiguration, ConfigXMLWriter.ConfigType configType, ref string configXML, ref CommError Error)
    {
      Error.errorCode = CommErrorCodes.COMM_OK;
      Error.description = "";
      try
      {
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string description = "";
        configXmlWriter.ComposeSetConfigXML(oConfiguration, configType, ref configXML, ref description);
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Parses ConfigXML into the caller's configuration object; the parser's log text is discarded,
    /// so only an exception signals a failure.
    /// </summary>
    public bool PrinterConfiguration_GetConfigurationStructure(string ConfigXML, ref ZMConfiguration oConfig, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        string log = "";
        new ConfigXMLParser().ParseConfiguration(ref oConfig, ref ConfigXML, ref log);
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Writes the firmware-page values into the shared cache, composes just the
    /// firmware-and-settings section, sends it, then re-reads the configuration. The cache is
    /// changed before sending, so if SetConfiguration throws it holds unsent values until the next
    /// ReadPrinterConfig.
    /// </summary>
    public bool PrinterConfiguration_SetFirmwareSettings(Configuration_FirmwareAndSettings FirmwareAndSettings, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.ocpLanguage.name = FirmwareAndSettings.OCPLanguage;
        PrinterCommunicator.printerConfig.ocpLanguage.type = FirmwareAndSettings.Type;
        PrinterCommunicator.printerConfig.lcdContrast.val = FirmwareAndSettings.LCDContrast;
        // An unrecognised label here becomes standard error recovery, as StringToErrorControl
        // defines.
        PrinterCommunicator.printerConfig.controlValue = this.StringToErrorControl(FirmwareAndSettings.ErrorRecoveryMode);
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        // The writer reports through Error.description, so that text can be non-empty even when
        // the method returns true.
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_FIRMWARE_N_SETTINGS, ref configXML, ref Error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the wired network settings from the cached configuration only; nothing is fetched from
    /// the device.
    /// </summary>
    public bool PrinterConfiguration_GetWiredNetwork(ref Configuration_Wirednetwork WiredNetwork, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        WiredNetwork.DHCP = PrinterCommunicator.printerConfig.network.dhcpEnabled;
        WiredNetwork.SNMP = PrinterCommunicator.printerConfig.network.snmpEnabled;
        WiredNetwork.IPAddress = PrinterCommunicator.printerConfig.network.ipv4Address;
        WiredNetwork.Subnetmask = PrinterCommunicator.printerConfig.network.netMask;
        WiredNetwork.Gateway = PrinterCommunicator.printerConfig.network.gateway;
        WiredNetwork.MACAddress = PrinterCommunicator.printerConfig.macAddress;
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same cache-edit, compose, send and re-read sequence as the firmware setter, using the
    /// network section. If the printer is reached over Ethernet, a changed address can make later
    /// calls to the old address fail.
    /// </summary>
    public bool PrinterConfiguration_SetWiredNetwork(Configuration_Wirednetwork WiredNetwork, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.network.dhcpEnabled = WiredNetwork.DHCP;
        PrinterCommunicator.printerConfig.network.snmpEnabled = WiredNetwork.SNMP;
        PrinterCommunicator.printerConfig.network.ipv4Address = WiredNetwork.IPAddress;
        PrinterCommunicator.printerConfig.network.netMask = WiredNetwork.Subnetmask;
        PrinterCommunicator.printerConfig.network.gateway = WiredNetwork.Gateway;
        PrinterCommunicator.printerConfig.macAddress = WiredNetwork.MACAddress;
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        // Only the network section of the whole cached configuration is composed, so other cached
        // fields are not sent by this call.
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_NETWORK, ref configXML, ref Error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Produces the text forms that PrinterConfiguration_SetWirelessNetwork accepts back, so values
    /// round-trip through GetCrypto and GetSecurity.
    /// </summary>
    public bool PrinterConfiguration_GetWirelessNetwork(ref Configuration_WirelessNetwork WirelessNetwork, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        WirelessNetwork.BSSID = PrinterCommunicator.printerConfig.wireless.bssid;
        WirelessNetwork.Channel = PrinterCommunicator.printerConfig.wireless.channel;
        WirelessNetwork.DHCP = PrinterCommunicator.printerConfig.wireless.dhcpEnabled;
        // The enum name is lower-cased, with "NoCrypto" first turned into "none"; for example,
        // TKIP becomes "tkip".
        WirelessNetwork.Encryption = PrinterCommunicator.printerConfig.wireless.wirelessCrypto.ToString();
        if (WirelessNetwork.Encryption.CompareTo("NoCrypto") == 0)
          WirelessNetwork.Encryption = "none";
        WirelessNetwork.Encryption = WirelessNetwork.Encryption.ToLower();
        WirelessNetwork.Gateway = PrinterCommunicator.printerConfig.wireless.gateway;
        WirelessNetwork.IPAddress = PrinterCommunicator.printerConfig.wireless.ipAddress;
        WirelessNetwork.Subnetmask = PrinterCommunicator.printerConfig.wireless.netMask;
        WirelessNetwork.SSID = PrinterCommunicator.printerConfig.wireless.ssid;
        WirelessNetwork.SNMP = PrinterCommunicator.printerConfig.wireless.snmpEnabled;
        string securityMode;
        // WPA and WPA2 become "wpa-psk" and "wpa2-psk"; any other security value is its
        // lower-cased enum name, such as WEP104 becoming "wep104".
        switch (PrinterCommunicator.printerConfig.wireless.wirelessSecurity.ToString())
        {
          case "WPA":
            securityMode = "wpa-psk";
            break;
          case "WPA2":
            securityMode = "wpa2-psk";
            break;
          default:
            securityMode = PrinterCommunicator.printerConfig.wireless.wirelessSecurity.ToString().ToLower();
            break;
        }
        WirelessNetwork.Security = securityMode;
        WirelessNetwork.PassPhrase = PrinterCommunicator.printerConfig.wireless.wirelessKey;
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Updates the shared cache, sends its wireless settings to the printer through
    /// SetWirelessParams, then re-reads the configuration.
    /// </summary>
    public bool PrinterConfiguration_SetWirelessNetwork(Configuration_WirelessNetwork WirelessNetwork, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        // Every wireless field of the cache is overwritten before sending, so the caller must pass
        // the full set of values, not just the ones that changed.
        PrinterCommunicator.printerConfig.wireless.bssid = WirelessNetwork.BSSID;
        PrinterCommunicator.printerConfig.wireless.channel = WirelessNetwork.Channel;
        PrinterCommunicator.printerConfig.wireless.dhcpEnabled = WirelessNetwork.DHCP;
        // GetCrypto and GetSecurity throw on null text, which is caught below and returns false
        // after the earlier fields were already changed in the cache.
        PrinterCommunicator.printerConfig.wireless.wirelessCrypto = this.GetCrypto(WirelessNetwork.Encryption);
        PrinterCommunicator.printerConfig.wireless.gateway = WirelessNetwork.Gateway;
        PrinterCommunicator.printerConfig.wireless.ipAddress = WirelessNetwork.IPAddress;
        PrinterCommunicator.printerConfig.wireless.netMask = WirelessNetwork.Subnetmask;
        PrinterCommunicator.printerConfig.wireless.ssid = WirelessNetwork.SSID;
        PrinterCommunicator.printerConfig.wireless.snmpEnabled = WirelessNetwork.SNMP;
        PrinterCommunicator.printerConfig.wireless.wirelessSecurity = this.GetSecurity(WirelessNetwork.Security);
        PrinterCommunicator.printerConfig.wireless.wirelessKey = WirelessNetwork.PassPhrase;
        // On failure Error already holds the exception text from SetWirelessParams, and the cache
        // keeps the new values without a re-read.
        if (!this.SetWirelessParams(PrinterCommunicator.printerConfig.wireless, ref Error))
          return false;
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the raw stored power values. By contrast, GetColorAdjustments and
    /// GetBlackOptimizationIntensity shift yellow, magenta, cyan and the resin K values down by
    /// 100.
    /// </summary>
    public bool AdvancedSettings_GetPowerAdjustments(ref AdvancedSettings_PowerAdjustments Power, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        Power.yellow = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.yellow.val;
        Power.magenta = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.magenta.val;
        Power.cyan = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.cyan.val;
        Power.kDye = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kDye.val;
        Power.kFront = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinFront.val;
        Power.kBack = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinBack.val;
        Power.helper = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.helper.val;
        Power.uvFront = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.uvFront.val;
        Power.uvBack = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.uvBack.val;
        Power.inhibit = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.inhibit.val;
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Copies the mechanical offsets from the cache; ribbonsensoroffset sits directly on the
    /// configuration, while the others are under mechAdjustments.
    /// </summary>
    public bool AdvancedSettings_GetMechanicalAdjustments(ref AdvancedSettings_MechanicalAdjustments Mech, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        Mech.cardMagXOffset = PrinterCommunicator.printerConfig.mechAdjustments.cardMagXOffset.val;
        Mech.cardSmartcardXOffset = PrinterCommunicator.printerConfig.mechAdjustments.smartCardXOffset.val;
        Mech.cardTransferEndYOffset = PrinterCommunicator.printerConfig.mechAdjustments.transferEndYOffset.val;
        Mech.cardTransferRollYOffset = PrinterCommunicator.printerConfig.mechAdjustments.transferRollYOffset.val;
        Mech.cardTransferStartYOffset = PrinterCommunicator.printerConfig.mechAdjustments.transferStartYOffset.val;
        Mech.filmEndTransferOffset = PrinterCommunicator.printerConfig.mechAdjustments.filmEndRollTransferOffset.val;
        Mech.filmPrintStartOffset = PrinterCommunicator.printerConfig.mechAdjustments.filmTransferStartOffset.val;
        Mech.ribbonsensoroffset = PrinterCommunicator.printerConfig.ribbonSensorOffset.val;
        Mech.filmExtraTransferTakeupMove = PrinterCommunicator.printerConfig.mechAdjustments.filmExtraTransferTakeupMove.val;
        Mech.CardCenterXOffset = PrinterCommunicator.printerConfig.mechAdjustments.cardCenterXOffset.val;
        Mech.CardCenterYOffset = PrinterCommunicator.printerConfig.mechAdjustments.cardCenterYOffset.val;
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Loads the laminator's stored parameters. Any exception, including the null reference when no
    /// laminator is present, gives false, and Error is not written either way.
    /// </summary>
    public bool ReadLaminatorSettings(ref CommError Error)
    {
      bool loaded = false;
      try
      {
        this.job.Laminator.LoadParameters();
        loaded = true;
      }
      catch (Exception ex)
      {
        loaded = false;
      }
      return loaded;
    }

    /// <summary>
    /// Fills the laminator adjustment page from the cache. SetLaminatorAdjustments negates the
    /// leading-edge margins back when saving, so a cached fine offset of 3 appears here as -3 and
    /// is stored again as 3.
    /// </summary>
    public bool AdvancedSettings_GetLaminatorAdjustments(ref AdvancedSettings_LaminatorAdjustments Laminator, ref CommError Error)
    {
      Error.errorCode = CommErrorCodes.COMM_OK;
      Error.description = "";
      try
      {
        // The page gets its own copies of the margins, so negating them leaves the cached offsets as
        // they are.
        Laminator.BottomLeadingEdgeMargin = new MinMaxVal() { min = PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.xAdjFineOffset.min, max = PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.xAdjFineOffset.max };
        Laminator.BottomLeadingEdgeMargin.val = -PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.xAdjFineOffset.val;
        Laminator.BottomRollerTempOffset = PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.tempAdjust;
        Laminator.LaminatorSpeedOffset = PrinterCommunicator.printerConfig.lamination.common.speedAdjust;
        Laminator.PatchPlacementAdjust = PrinterCommunicator.printerConfig.lamination.common.coarseXOffset;
        Laminator.TopLeadingEdgeMargin = new MinMaxVal() { min = PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.xAdjFineOffset.min, max = PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.xAdjFineOffset.max };
        Laminator.TopLeadingEdgeMargin.val = -PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.xAdjFineOffset.val;
        Laminator.TopRollerTempOffset = PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.tempAdjust;
        Laminator.TrailingEdgeMargin = PrinterCommunicator.printerConfig.lamination.common.patchLengthAdj;
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the host-authentication and data-encryption flags from the device. Exceptions are
    /// swallowed and Error is left untouched, so the result is always true and the flags keep their
    /// previous values on failure.
    /// </summary>
    public bool AdvancedSettings_GetPrinterSecurity(ref ToolSettings_PrinterSecurity PrinterSecurity, ref CommError Error)
    {
      try
      {
        PrinterSecurity.EnableHostAuthkey = this.device.AuthenticationEnabled;
        PrinterSecurity.EnableDataEnckey = this.device.EncryptionEnabled;
      }
      catch (Exception ex)
      {
      }
      return true;
    }

    /// <summary>
    /// Reads transfer-temperature offsets, film print offsets and printhead resistance from the
    /// configuration cache, and the printhead serial from the identity cache. CurrentLUT and
    /// DefaultLUT name the first calibration table.
    /// </summary>
    public bool GetCalibrateSettings(ref CalOptimize_Calibrate printerSettings, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        printerSettings.TopSingle = PrinterCommunicator.printerConfig.imageTransfer.transferTemp.topSingleOffset;
        printerSettings.TopDouble = PrinterCommunicator.printerConfig.imageTransfer.transferTemp.topDoubleOffset;
        printerSettings.BottomSingle = PrinterCommunicator.printerConfig.imageTransfer.transferTemp.bottomSingleOffset;
        printerSettings.BottomDouble = PrinterCommunicator.printerConfig.imageTransfer.transferTemp.bottomDoubleOffset;
        printerSettings.FilmPrintXOffset = PrinterCommunicator.printerConfig.mechAdjustments.filmPrintXOffset;
        printerSettings.FilmPrintyOffset = PrinterCommunicator.printerConfig.mechAdjustments.filmPrintYOffset;
        printerSettings.PrintheadResistance = PrinterCommunicator.printerConfig.imagingParam.printHeadResistance;
        printerSettings.PrintheadSerialno = PrinterCommunicator.printerIDInfo.printHeadSerial;
        printerSettings.CurrentLUT = PrinterCommunicator.printerConfig.lut1.currentName;
        printerSettings.DefaultLUT = PrinterCommunicator.printerConfig.lut1.defaultName;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Saves the calibration page: it writes transfer and film offsets and head resistance into the
    /// cache, sends the printhead serial to the driver through the native call, then composes and
    /// sends the calibration section and re-reads the configuration.
    /// </summary>
    public bool SetPrinterSettings(ref CalOptimize_Calibrate printerSettings, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.imageTransfer.transferTemp.topSingleOffset = printerSettings.TopSingle;
        PrinterCommunicator.printerConfig.imageTransfer.transferTemp.topDoubleOffset = printerSettings.TopDouble;
        PrinterCommunicator.printerConfig.imageTransfer.transferTemp.bottomSingleOffset = printerSettings.BottomSingle;
        PrinterCommunicator.printerConfig.imageTransfer.transferTemp.bottomDoubleOffset = printerSettings.BottomDouble;
        PrinterCommunicator.printerConfig.mechAdjustments.filmPrintXOffset = printerSettings.FilmPrintXOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.filmPrintYOffset = printerSettings.FilmPrintyOffset;
        PrinterCommunicator.printerConfig.imagingParam.printHeadResistance = printerSettings.PrintheadResistance;
        this.StringToPrinterID(PrinterCommunicator.printerIDInfo.serialNumber);
        // The native call's result is ignored; only an exception stops the remaining steps.
        PrinterCommunicator.ZMWSetPrinterID(this.strPrinterDrivername, 3, printerSettings.PrintheadSerialno);
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        // Writer messages land in error.description, so a non-empty description does not by itself
        // mean failure.
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_CAL_N_OPTIMIZE, ref configXML, ref error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// The page shows colour power relative to 100; for example, a stored 100 shows 0 and a stored
    /// 85 shows -15. SetColorAdjustments adds 100 back.
    /// </summary>
    public bool GetColorAdjustments(ref CalOptimize_ColorAdjustments Color, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        Color.Yellow = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.yellow.val - 100;
        Color.Magenta = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.magenta.val - 100;
        Color.Cyan = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.cyan.val - 100;
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Same 100-offset view as GetColorAdjustments, applied to the front and back resin K power.
    /// </summary>
    public bool GetBlackOptimizationIntensity(ref CalOptimize_BlackOptimization Black, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        Black.FIntensity = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinFront.val - 100;
        Black.BIntensity = PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinBack.val - 100;
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Stores page values plus 100, so -15 becomes 85, then sends the power section and re-reads.
    /// Exceptions are swallowed and the result is true, so a failed send shows only through
    /// Error.description text from the writer.
    /// </summary>
    public bool SetColorAdjustments(CalOptimize_ColorAdjustments Color, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.yellow.val = Color.Yellow + 100;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.magenta.val = Color.Magenta + 100;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.cyan.val = Color.Cyan + 100;
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        // The power section carries all cached power values, including any earlier unsent edits to
        // them.
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_POWER, ref configXML, ref Error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
      }
      return true;
    }

    /// <summary>
    /// Same as SetColorAdjustments for the front and back resin K values: page value plus 100, then
    /// a send of the power section. Exceptions are swallowed and the method reports true.
    /// </summary>
    public bool SetBlackOptimizationIntensity(CalOptimize_BlackOptimization Black, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinFront.val = Black.FIntensity + 100;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinBack.val = Black.BIntensity + 100;
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_POWER, ref configXML, ref Error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
      }
      return true;
    }

    /// <summary>
    /// Stores the advanced-settings values as given, with no 100 offset, then sends the power
    /// section and re-reads. Values are expected to lie within each adjustment's min and max range;
    /// none is checked here.
    /// </summary>
    public bool SetPowerAdjustments(AdvancedSettings_PowerAdjustments Adjustments, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.yellow.val = Adjustments.yellow;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.magenta.val = Adjustments.magenta;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.cyan.val = Adjustments.cyan;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.uvFront.val = Adjustments.uvFront;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.uvBack.val = Adjustments.uvBack;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.inhibit.val = Adjustments.inhibit;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinFront.val = Adjustments.kFront;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kResinBack.val = Adjustments.kBack;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.kDye.val = Adjustments.kDye;
        PrinterCommunicator.printerConfig.imagingParam.userPowerAdjustments.helper.val = Adjustments.helper;
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        PrinterCommunicator.printerIDInfo.serialNumber.Substring(0, 3);
        byte.Parse(PrinterCommunicator.printerIDInfo.serialNumber.Substring(3, 2));
        byte.Parse(PrinterCommunicator.printerIDInfo.serialNumber.Substring(5, 2));
        short.Parse(PrinterCommunicator.printerIDInfo.serialNumber.Substring(7));
        // The power section is composed from the whole cached configuration, so the values written
        // above go out together.
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_POWER, ref configXML, ref error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Writes every mechanical offset from the page into the cache, then sends the adjustments
    /// section and re-reads the configuration.
    /// </summary>
    public bool SetMechanicalAdjustments(AdvancedSettings_MechanicalAdjustments Adjustments, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.mechAdjustments.cardMagXOffset.val = Adjustments.cardMagXOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.smartCardXOffset.val = Adjustments.cardSmartcardXOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.transferEndYOffset.val = Adjustments.cardTransferEndYOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.transferRollYOffset.val = Adjustments.cardTransferRollYOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.transferStartYOffset.val = Adjustments.cardTransferStartYOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.filmEndRollTransferOffset.val = Adjustments.filmEndTransferOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.filmTransferStartOffset.val = Adjustments.filmPrintStartOffset;
        // This offset sits outside mechAdjustments in the configuration but is set in the same
        // pass so that it goes out with the adjustments section.
        PrinterCommunicator.printerConfig.ribbonSensorOffset.val = Adjustments.ribbonsensoroffset;
        PrinterCommunicator.printerConfig.mechAdjustments.filmExtraTransferTakeupMove.val = Adjustments.filmExtraTransferTakeupMove;
        PrinterCommunicator.printerConfig.mechAdjustments.cardCenterXOffset.val = Adjustments.CardCenterXOffset;
        PrinterCommunicator.printerConfig.mechAdjustments.cardCenterYOffset.val = Adjustments.CardCenterYOffset;
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        PrinterCommunicator.printerIDInfo.serialNumber.Substring(0, 3);
        byte.Parse(PrinterCommunicator.printerIDInfo.serialNumber.Substring(3, 2));
        byte.Parse(PrinterCommunicator.printerIDInfo.serialNumber.Substring(5, 2));
        short.Parse(PrinterCommunicator.printerIDInfo.serialNumber.Substring(7));
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_ADJUSTMENTS, ref configXML, ref error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Page names map to configuration names: the side-card interval is the x-direction card path,
    /// the front-card interval the y-direction path, and the heater-roller interval the transfer
    /// rollers. It then sends the cleaning-thresholds section and re-reads.
    /// </summary>
    public bool SetPrinterCleaningIntervals(ref ToolsUtilities_CleanPrinter cleanPrinterInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.cleaningThresholds.xDirectionCardPath = cleanPrinterInfo.SidecardInterval;
        PrinterCommunicator.printerConfig.cleaningThresholds.yDirectionCardPath = cleanPrinterInfo.FrontcardInterval;
        PrinterCommunicator.printerConfig.cleaningThresholds.transferRollers = cleanPrinterInfo.HeaterrollerInterval;
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        // The cleaning-thresholds section also carries the cached laminator thresholds, which are
        // sent unchanged.
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_CLEANING_THRESHOLDS, ref configXML, ref error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Combines the configured cleaning intervals with counts derived from the clean-event log.
    /// Each "last cleaning" value is the total card count minus the cards printed since that
    /// cleaning, which gives the card count at which the cleaning happened.
    /// </summary>
    public bool GetCleanPrinterInformation(ref ToolsUtilitiesPage cleanPrinterInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        cleanPrinterInfo.CleanPrinter.SidecardInterval = PrinterCommunicator.printerConfig.cleaningThresholds.xDirectionCardPath;
        cleanPrinterInfo.CleanPrinter.FrontcardInterval = PrinterCommunicator.printerConfig.cleaningThresholds.yDirectionCardPath;
        cleanPrinterInfo.CleanPrinter.HeaterrollerInterval = PrinterCommunicator.printerConfig.cleaningThresholds.transferRollers;
        string log = "";
        // false is passed as the second argument on every log read in this class.
        this.device.GetLog(LogTypeEnum.CleanEvents, false, out log);
        ZMJCleaningLogParser cleaningLogParser = new ZMJCleaningLogParser();
        ZMCleaningLogCounts counts = new ZMCleaningLogCounts();
        cleaningLogParser.ParseCleaningLog(ref log, ref counts, ref error.description);
        int cardsPrinted = 0;
        int cardsLaminated = 0;
        int cardsProcessed = 0;
        this.GetCardCounts(ref cardsPrinted, ref cardsLaminated, ref cardsProcessed, ref error);
        // For example, 12000 cards printed and 300 since the feeder was last cleaned give 11700.
        cleanPrinterInfo.CleanPrinter.SidecardLastcleaning = cardsPrinted - counts.cardsSinceLastCleaningInFeeder;
        cleanPrinterInfo.CleanPrinter.FrontcardLastcleaning = cardsPrinted - counts.cardsSinceLastCleaningInATM;
        cleanPrinterInfo.CleanPrinter.HeaterrollerLastcleaning = cardsPrinted - counts.cardsSinceLastCleaningInTransferRoller;
        cleanPrinterInfo.CleanLaminator.CardInterval = PrinterCommunicator.printerConfig.cleaningThresholds.laminatorXDirectionCardPath;
        cleanPrinterInfo.CleanLaminator.RollerInterval = PrinterCommunicator.printerConfig.cleaningThresholds.laminatorHeatedRollers;
        // The oven interval is a fixed 5000 in a new MinMaxVal rather than a configured value;
        // only val is set.
        cleanPrinterInfo.CleanLaminator.OvenInterval = new MinMaxVal();
        cleanPrinterInfo.CleanLaminator.OvenInterval.val = 5000;
        cleaningLogParser.ParseCleaningLog(ref log, ref counts, ref error.description);
        // Laminator figures use processed or laminated counts; when the laminator count read
        // fails, both stay 0 and the results are 0 minus the log counts.
        cleanPrinterInfo.CleanLaminator.CardLastcleaning = cardsProcessed - counts.cardsSinceLastCleaningInLaminatorCardPath;
        cleanPrinterInfo.CleanLaminator.OvenLastcleaning = cardsLaminated - counts.cardsSinceLastCleaningInLaminatorOven;
        cleanPrinterInfo.CleanLaminator.RollerLastcleaning = cardsProcessed - counts.cardsSinceLastCleaningInLaminatorRollers;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Laminator-only variant of the cleaning page. The card path and rollers are measured against
    /// cards processed, and the oven against cards laminated, each minus the count since that
    /// part's last cleaning in the log.
    /// </summary>
    public bool GetCleanLaminatorInformation(ref ToolsUtilities_CleanLaminator cleanLaminatorInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        cleanLaminatorInfo.CardInterval = PrinterCommunicator.printerConfig.cleaningThresholds.laminatorXDirectionCardPath;
        cleanLaminatorInfo.RollerInterval = PrinterCommunicator.printerConfig.cleaningThresholds.laminatorHeatedRollers;
        cleanLaminatorInfo.OvenInterval = new MinMaxVal();
        cleanLaminatorInfo.OvenInterval.val = 5000;
        string log = "";
        this.device.GetLog(LogTypeEnum.CleanEvents, false, out log);
        ZMJCleaningLogParser cleaningLogParser = new ZMJCleaningLogParser();
        ZMCleaningLogCounts counts = new ZMCleaningLogCounts();
        int cardsPrinted = 0;
        int cardsLaminated = 0;
        int cardsProcessed = 0;
        // The counts are read before the log is parsed; a failure writes error.description, which
        // ParseCleaningLog may then overwrite.
        this.GetCardCounts(ref cardsPrinted, ref cardsLaminated, ref cardsProcessed, ref error);
        cleaningLogParser.ParseCleaningLog(ref log, ref counts, ref error.description);
        cleanLaminatorInfo.CardLastcleaning = cardsProcessed - counts.cardsSinceLastCleaningInLaminatorCardPath;
        cleanLaminatorInfo.OvenLastcleaning = cardsLaminated - counts.cardsSinceLastCleaningInLaminatorOven;
        cleanLaminatorInfo.RollerLastcleaning = cardsProcessed - counts.cardsSinceLastCleaningInLaminatorRollers;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Only the laminator card-path and heated-roller thresholds are taken from the page; the oven
    /// interval is not sent, since the page shows a fixed value for it.
    /// </summary>
    public bool SetLaminatorCleaningIntervals(ref ToolsUtilities_CleanLaminator cleanLaminatorInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        PrinterCommunicator.printerConfig.cleaningThresholds.laminatorXDirectionCardPath = cleanLaminatorInfo.CardInterval;
        PrinterCommunicator.printerConfig.cleaningThresholds.laminatorHeatedRollers = cleanLaminatorInfo.RollerInterval;
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
        string configXML = "";
        configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_CLEANING_THRESHOLDS, ref configXML, ref error.description);
        this.device.SetConfiguration(configXML);
        this.ReadPrinterConfig();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Copies the laminator adjustment values from the cache as stored, without the margin negation
    /// used by AdvancedSettings_GetLaminatorAdjustments.
    /// </summary>
    public bool GetLaminatorAdjustmentInformation(ref LaminatorAdjustmentInformation laminatorAdjustments, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        laminatorAdjustments.topRollerTemperatureOffset = PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.tempAdjust;
        laminatorAdjustments.bottomRollerTemperatureOffset = PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.tempAdjust;
        laminatorAdjustments.laminationSpeedOffset = PrinterCommunicator.printerConfig.lamination.common.speedAdjust;
        laminatorAdjustments.topLeadingEdgeMargin = PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.xAdjFineOffset;
        laminatorAdjustments.bottomLeadingEdgeMargin = PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.xAdjFineOffset;
        laminatorAdjustments.patchPlacementAdjust = PrinterCommunicator.printerConfig.lamination.common.coarseXOffset;
        laminatorAdjustments.trailingEdgeMargin = PrinterCommunicator.printerConfig.lamination.common.patchLengthAdj;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Applies one kind of laminator change chosen by requestType. Cases that edit the cache set
    /// configChanged, which leads to sending the laminator-adjustment section, saving the laminator
    /// parameters and re-reading. The restore and read cases act on the laminator directly and skip
    /// that send.
    /// </summary>
    public bool SetLaminatorAdjustments(ref AdvancedSettings_LaminatorAdjustments laminatorAdjustments, CommRequestType requestType, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        bool configChanged = false;
        switch (requestType)
        {
          case CommRequestType.SetLaminatorTempOffsets:
            PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.tempAdjust.val = laminatorAdjustments.TopRollerTempOffset.val;
            PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.tempAdjust.val = laminatorAdjustments.BottomRollerTempOffset.val;
            configChanged = true;
            break;
          case CommRequestType.SetLaminatorSpeedOffset:
            PrinterCommunicator.printerConfig.lamination.common.speedAdjust.val = laminatorAdjustments.LaminatorSpeedOffset.val;
            configChanged = true;
            break;
          case CommRequestType.SetLaminatorMargins:
            // The page shows margins with the opposite sign to the printer, so they are negated on
            // the way back; for example, a page value of -3 is stored as 3.
            PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.xAdjFineOffset.val = -laminatorAdjustments.TopLeadingEdgeMargin.val;
            PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.xAdjFineOffset.val = -laminatorAdjustments.BottomLeadingEdgeMargin.val;
            PrinterCommunicator.printerConfig.lamination.common.coarseXOffset.val = laminatorAdjustments.PatchPlacementAdjust.val;
            PrinterCommunicator.printerConfig.lamination.common.patchLengthAdj.val = laminatorAdjustments.TrailingEdgeMargin.val;
            configChanged = true;
            break;
          // Combines the temperature, speed and margin cases, writing every field in one pass with
          // the same margin negation.
          case CommRequestType.SaveLamAll:
            PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.tempAdjust.val = laminatorAdjustments.TopRollerTempOffset.val;
            PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.tempAdjust.val = laminatorAdjustments.BottomRollerTempOffset.val;
            PrinterCommunicator.printerConfig.lamination.common.speedAdjust.val = laminatorAdjustments.LaminatorSpeedOffset.val;
            PrinterCommunicator.printerConfig.lamination.topLaminate.laminateControl.xAdjFineOffset.val = -laminatorAdjustments.TopLeadingEdgeMargin.val;
            PrinterCommunicator.printerConfig.lamination.botLaminate.laminateControl.xAdjFineOffset.val = -laminatorAdjustments.BottomLeadingEdgeMargin.val;
            PrinterCommunicator.printerConfig.lamination.common.coarseXOffset.val = laminatorAdjustments.PatchPlacementAdjust.val;
            PrinterCommunicator.printerConfig.lamination.common.patchLengthAdj.val = laminatorAdjustments.TrailingEdgeMargin.val;
            int bottomXOffset;
            int bottomTempOffset;
            this.job.Laminator.GetBottomLaminateOffsets(out bottomXOffset, out bottomTempOffset);
            int topXOffset;
            int topTempOffset;
            this.job.Laminator.GetTopLaminateOffsets(out topXOffset, out topTempOffset);
            int patchLength;
            int coarseXOffset;
            this.job.Laminator.GetLaminatorOffsets(out patchLength, out coarseXOffset);
            int lamSpeed;
            int passThroughSpeed;
            this.job.Laminator.GetLaminationSpeedOffsets(out lamSpeed, out passThroughSpeed);
            configChanged = true;
            break;
          // Both laminator cases throw a null reference when no laminator is present, which
          // returns false through the catch below.
          case CommRequestType.RestoreLaminatorDefaults:
            this.job.Laminator.RestoreDefaultConfiguration();
            break;
          case CommRequestType.ReadLaminatorSettingsFromEEPROM:
            this.job.Laminator.LoadParameters();
            break;
          case CommRequestType.WriteLaminatorSettingsToEEPROM:
            break;
        }
        // Order matters here: the printer gets the new section first, the laminator saves its
        // parameters next, and the re-read last makes the cache show the result.
        if (configChanged)
        {
          ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(false);
          string configXML = "";
          configXmlWriter.ComposeSetConfigXML(PrinterCommunicator.printerConfig, ConfigXMLWriter.ConfigType.CONFIG_TYPE_LAM_ADJUSTMENTS, ref configXML, ref error.description);
          this.device.SetConfiguration(configXML);
          this.job.Laminator.SaveParameters();
          this.ReadPrinterConfig();
        }
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Fetches the configuration XML and parses it into the caller's object. ReadPrinterConfig
    /// passes the static cache by reference, so the parser fills the shared configuration directly.
    /// </summary>
    public bool GetConfiguration(ref ZMConfiguration printerConfig, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        string configXML = "";
        string log = "";
        this.device.GetConfiguration(out configXML);
        new ConfigXMLParser().ParseConfiguration(ref printerConfig, ref configXML, ref log);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// capsType 0 parses general capabilities into printerCaps, and 1 parses media data into
    /// mediaInfo. Any other value fetches the XML of that report type but parses nothing, leaving
    /// both outputs unchanged.
    /// </summary>
    public bool GetCapabilities(int capsType, ref ZMCaps printerCaps, ref ZMMediaInfo mediaInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        string capabilitiesXML = "";
        string log = "";
        this.device.GetCapabilities((CapabilitiesReportTypeEnum) capsType, out capabilitiesXML);
        if (capsType == 0)
        {
          GeneralCapabilitiesXMLParser capabilitiesXmlParser = new GeneralCapabilitiesXMLParser();
          capabilitiesXmlParser.ParseCapabilities(capabilitiesXML, ref printerCaps, ref log);
        }
        else if (capsType == 1)
          new MediaCapabilitiesXMLParser().ParseMedia(capabilitiesXML, ref mediaInfo, ref log);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the device identity fields through out parameters into printerInfo, then reads the
    /// wireless MAC from a separate property. ReadPrinterConfig passes the static identity cache
    /// here.
    /// </summary>
    public bool GetPrinterInfo(ref PrinterIDInfo printerInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        this.device.GetDeviceInfo(out printerInfo.vendor, out printerInfo.model, out printerInfo.serialNumber, out printerInfo.mac, out printerInfo.printHeadSerial, out printerInfo.oemCode, out printerInfo.fwVersion, out printerInfo.mediaVersion, out printerInfo.heaterVersion, out printerInfo.zMotifVersion);
        printerInfo.WirelessMAC = this.device.WirelessMACAddress;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Writes four pieces to one file in a fixed order: configuration XML, general capabilities
    /// XML, printer-ID XML, then the serial number wrapped in a printer_serialno element.
    /// RestorePrinterSettings finds the parts by these tags, so the order must not change. There is
    /// no try block, so device or file errors reach the caller.
    /// </summary>
    public bool SavePrinterSettings(string strFilename)
    {
      string configXML = "";
      string capabilitiesXML = "";
      string printerXML = "";
      string description = "";
      PrinterIDInfo printerIdInfo = new PrinterIDInfo();
      this.device.GetConfiguration(out configXML);
      this.device.GetCapabilities(CapabilitiesReportTypeEnum.General, out capabilitiesXML);
      this.device.GetDeviceInfo(out printerIdInfo.vendor, out printerIdInfo.model, out printerIdInfo.serialNumber, out printerIdInfo.mac, out printerIdInfo.printHeadSerial, out printerIdInfo.oemCode, out printerIdInfo.fwVersion, out printerIdInfo.mediaVersion, out printerIdInfo.heaterVersion, out printerIdInfo.zMotifVersion);
      SetPrinterID setPrinterId = new SetPrinterID();
      setPrinterId.ComposePrinterXML(printerIdInfo, out printerXML, out description);
      // An existing file is overwritten. The writer is closed only on the normal path.
      StreamWriter streamWriter = new StreamWriter(strFilename);
      streamWriter.Write(configXML);
      streamWriter.Write(capabilitiesXML);
      streamWriter.Write(printerXML);
      // The serial is appended after the printer-ID block as plain text inside its own tag.
      streamWriter.Write("<printer_serialno>");
      streamWriter.Write(printerIdInfo.serialNumber);
      streamWriter.Write("</printer_serialno>");
      streamWriter.Close();
      return true;
    }

    /// <summary>
    /// Reads a file written by SavePrinterSettings. The text before the configuration end tag is
    /// sent as configuration and the cache re-read, and the printer-ID block after the capabilities
    /// end tag is parsed for the serial. applied becomes true when either part is used. File errors
    /// reach the caller.
    /// </summary>
    public bool RestorePrinterSettings(string strFilename)
    {
      bool applied = false;
      string configXML = "";
      string printerXML = "";
      StreamReader streamReader = new StreamReader(strFilename);
      string end = streamReader.ReadToEnd();
      streamReader.Close();
      // A capabilities tag at a position greater than 0 shows that configuration text precedes it.
      int capabilitiesStart = end.IndexOf("<capabilities>");
      if (capabilitiesStart > 0)
      {
        int length = end.IndexOf("</configuration>");
        if (length > 0)
        {
          // 16 is the length of "</configuration>", so the slice ends just after the closing tag;
          // for example, a tag found at index 5000 gives Substring(0, 5016).
          configXML = end.Substring(0, length + 16);
          this.device.SetConfiguration(configXML);
          this.ReadPrinterConfig();
          applied = true;
        }
      }
      // 15 below is the length of "</capabilities>", so capabilitiesEnd becomes the index just
      // past that tag, where the printer-ID XML starts.
      int capabilitiesEnd = end.IndexOf("</capabilities>");
      if (capabilitiesEnd > 0)
      {
        capabilitiesEnd += 15;
        end.Substring(capabilitiesStart, capabilitiesEnd - capabilitiesStart);
      }
      if (capabilitiesEnd > 0)
      {
        int printerIdTagIndex = end.IndexOf("</printer_id>");
        if (printerIdTagIndex > 0)
        {
          int printerIdEnd = printerIdTagIndex + 13;
          // 13 is the length of "</printer_id>", so the slice runs from the end of the
          // capabilities block through the end of the printer-ID element.
          printerXML = end.Substring(capabilitiesEnd, printerIdEnd - capabilitiesEnd);
          SetPrinterID setPrinterId = new SetPrinterID();
          PrinterIDInfo printerIdInfo = new PrinterIDInfo();
          // Only a successful parse of the ID block marks the restore as applied.
          if (setPrinterId.GetPrinterIDInformation(printerXML, ref printerIdInfo))
          {
            this.StringToPrinterID(printerIdInfo.serialNumber);
            applied = true;
          }
        }
      }
      return applied;
    }

    /// <summary>
    /// Parses "Key: value" sensor states into the dashboard structure, title-casing each value with
    /// en-US rules; for example, "not blocked" becomes "Not Blocked". Keys not listed are ignored,
    /// and an entry without a colon or a non-numeric TricolorError throws, returning false.
    /// </summary>
    public bool GetSensorStates(ref Dashboard_SensorInformation SensorStates, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object SensorStates1;
        this.device.GetSensorStates(out SensorStates1);
        if (SensorStates1 != null)
        {
          // No key updates lockSensorOpen, so it is set to "None" whenever the device returned a
          // state array.
          SensorStates.lockSensorOpen = "None";
          Array array = (Array) SensorStates1;
          // Title casing uses fixed en-US rules so the result does not depend on the machine's
          // culture.
          TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "CardEdgeBlocked":
                SensorStates.cardEdgeBlocked = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
              case "CardFeederBlocked":
                SensorStates.cardFeederBlocked = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
              case "DoorOpen":
                SensorStates.doorOpen = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
              // Both film stripe sensors write one field, so the later entry in the array wins.
              case "FilmStripe1Blocked":
              case "FilmStripe2Blocked":
                SensorStates.filmStripeBlocked = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
              case "FilmTakeupEncoder":
                SensorStates.filmTakeupEnc = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
              case "HeadCamBlocked":
                SensorStates.headCamBlocked = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
              case "RibbonPayoutEncoder":
                SensorStates.ribbonPayoutEnc = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
              case "TricolorError":
                // TricolorError is stored as a number and parsed with the current culture.
                SensorStates.tricolorError = int.Parse(str.Substring(length + 2));
                break;
              case "TricolorState":
                SensorStates.tricolorState = textInfo.ToTitleCase(str.Substring(length + 2));
                break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Dashboard variant of the sensor reader: values stay as text with a unit appended, so
    /// "Voltage24: 23.9" becomes "23.9 V" and "PrintheadTemperature: 42" becomes "42 ºC". Only
    /// TricolorError is parsed as a number.
    /// </summary>
    public bool GetSensorValues(ref Dashboard_SensorInformation SensorValues, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object sensorValues;
        this.device.GetSensorValues(out sensorValues);
        if (sensorValues != null)
        {
          Array array = (Array) sensorValues;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "BottomTransferTemperature":
                SensorValues.bottomTransferTemp = str.Substring(length + 2) + " ºC";
                continue;
              case "PrintheadTemperature":
                SensorValues.printHeadTemp = str.Substring(length + 2) + " ºC";
                continue;
              case "TopTransferTemperature":
                SensorValues.topTransferTemp = str.Substring(length + 2) + " ºC";
                continue;
              case "TricolorError":
                SensorValues.tricolorError = int.Parse(str.Substring(length + 2));
                continue;
              case "Voltage24":
                SensorValues.volt24 = str.Substring(length + 2) + " V";
                continue;
              case "VoltageAC":
                SensorValues.voltAC = str.Substring(length + 2) + " V";
                continue;
              default:
                continue;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Numeric variant of the sensor reader used for the SensorValues structure. Temperatures,
    /// TricolorError and AC voltage are parsed as integers with the current culture, so a reading
    /// such as "118.5" throws and the method returns false.
    /// </summary>
    public bool GetSensorValues(ref SensorValues SensorValues, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object sensorValues;
        this.device.GetSensorValues(out sensorValues);
        if (sensorValues != null)
        {
          Array array = (Array) sensorValues;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "BottomTransferTemperature":
                SensorValues.bottomTransferTemp = int.Parse(str.Substring(length + 2));
                continue;
              case "PrintheadTemperature":
                SensorValues.printHeadTemp = int.Parse(str.Substring(length + 2));
                continue;
              case "TopTransferTemperature":
                SensorValues.topTransferTemp = int.Parse(str.Substring(length + 2));
                continue;
              case "TricolorError":
                SensorValues.tricolorError = int.Parse(str.Substring(length + 2));
                continue;
              case "Voltage24":
                // Voltage24 is the only reading parsed as a float, and it uses the invariant
                // culture, so "23.9" parses the same on any locale.
                SensorValues.volt24 = float.Parse(str.Substring(length + 2), CultureInfo.InvariantCulture);
                continue;
              case "VoltageAC":
                SensorValues.voltAC = int.Parse(str.Substring(length + 2));
                continue;
              default:
                continue;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Maps the laminator's entry, exit, staging and door sensors to "Yes" or "No". Only the exact
    /// text "yes" gives "Yes", so "Yes" or "YES" would show "No". Without a laminator the fields
    /// are left unchanged and the method returns true.
    /// </summary>
    public bool GetLaminatorSensorStates(ref Dashboard_LaminatorPageInformation LamSensorStates, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object SensorStates = null;
        Laminator laminator;
        laminator = this.job.Laminator;
        if (laminator != null)
          laminator.GetLaminatorSensorStates(out SensorStates);
        if (laminator != null && SensorStates != null)
        {
          Array array = (Array) SensorStates;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "EntryBlocked":
                // The value starts two characters after the colon, so "EntryBlocked: yes" compares
                // "yes".
                LamSensorStates.entryBlocked = !str.Substring(length + 2).Equals("yes") ? "No" : "Yes";
                break;
              case "ExitBlocked":
                LamSensorStates.exitBlocked = !str.Substring(length + 2).Equals("yes") ? "No" : "Yes";
                break;
              case "StagingBlocked":
                LamSensorStates.stagingBlocked = !str.Substring(length + 2).Equals("yes") ? "No" : "Yes";
                break;
              case "DoorOpen":
                LamSensorStates.lamDoorOpen = !str.Substring(length + 2).Equals("yes") ? "No" : "Yes";
                break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    public bool GetRibbonTakeupMotor(ref Dashboard_SensorInformation LamSensorValues, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      return true;
    }

    /// <summary>
    /// Dashboard variant: laminate temperatures get " ºC" appended as text, while the raw media
    /// readings are parsed as integers. A missing laminator returns true and leaves every field
    /// unchanged.
    /// </summary>
    public bool GetLaminatorSensorValues(ref Dashboard_LaminatorPageInformation LamSensorValues, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object sensorValues = null;
        Laminator laminator;
        laminator = this.job.Laminator;
        if (laminator != null)
          laminator.GetLaminatorSensorValues(out sensorValues);
        if (laminator != null && sensorValues != null)
        {
          Array array = (Array) sensorValues;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "BottomMediaRaw":
                LamSensorValues.bottomMediaRaw = int.Parse(str.Substring(length + 2));
                continue;
              case "BottomTemperature":
                LamSensorValues.botTemp = str.Substring(length + 2) + " ºC";
                continue;
              case "TopMediaRaw":
                LamSensorValues.topMediaRaw = int.Parse(str.Substring(length + 2));
                continue;
              case "TopTemperature":
                LamSensorValues.topTemp = str.Substring(length + 2) + " ºC";
                continue;
              default:
                continue;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Numeric variant of the laminator sensor reader: all four readings are parsed as integers, so
    /// a decimal temperature such as "165.5" throws and returns false.
    /// </summary>
    public bool GetLaminatorSensorValues(ref LaminatorSensorValues LamSensorValues, ref CommError Error)
    {
      Error.description = "";
      Error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object sensorValues = null;
        Laminator laminator;
        laminator = this.job.Laminator;
        if (laminator != null)
          laminator.GetLaminatorSensorValues(out sensorValues);
        if (laminator != null && sensorValues != null)
        {
          Array array = (Array) sensorValues;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "BottomMediaRaw":
                LamSensorValues.bottomMediaRaw = int.Parse(str.Substring(length + 2));
                continue;
              case "BottomTemperature":
                LamSensorValues.bottomTemperature = int.Parse(str.Substring(length + 2));
                continue;
              case "TopMediaRaw":
                LamSensorValues.topMediaRaw = int.Parse(str.Substring(length + 2));
                continue;
              case "TopTemperature":
                LamSensorValues.topTemperature = int.Parse(str.Substring(length + 2));
                continue;
              default:
                continue;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the laminator's raw status token, not the display text that GetLaminatorInformation
    /// makes. It fails with a null reference, reported in error, when no laminator is present.
    /// </summary>
    public bool GetLaminatorStatus(ref string lamStatus, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        int topMediaRaw = 0;
        int bottomMediaRaw = 0;
        int jobsPending = 0;
        int jobsCompleted = 0;
        int jobsErrors = 0;
        int jobsTotal = 0;
        int timingStatus = 0;
        this.job.Laminator.GetLaminatorStatus(out lamStatus, out topMediaRaw, out bottomMediaRaw, out jobsPending, out jobsCompleted, out jobsErrors, out jobsTotal, out timingStatus);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Unlike most methods, errorCode is not reset here. The printer total is read before the
    /// laminator counts, so when the laminator read fails, cardsPrinted is already filled while the
    /// other two keep their incoming values.
    /// </summary>
    public bool GetCardCounts(ref int cardsPrinted, ref int cardsLaminated, ref int cardsProcessed, ref CommError error)
    {
      error.description = "";
      try
      {
        this.device.GetTotalCardCount(out cardsPrinted);
        // Throws a null reference when the job has no laminator, which is caught below and returns
        // false.
        this.job.Laminator.GetLaminatorCardCount(out cardsLaminated, out cardsProcessed);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Passes the laminator's serial, firmware and media-board versions straight to the caller; a
    /// missing laminator makes it return false.
    /// </summary>
    public bool GetLaminatorInfo(ref string lamSerialNumber, ref string lamFirmwareVersion, ref string lamMediaVersion, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        this.job.Laminator.GetLaminatorInfo(out lamSerialNumber, out lamFirmwareVersion, out lamMediaVersion);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Fills ribbon, film and both laminate entries of mediaInfo directly from the device. A ribbon
    /// failure returns false, a film failure is ignored, and with no laminator the laminate entries
    /// are left as they were.
    /// </summary>
    public bool GetMediaStatus(ref AllMediaInfo mediaInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        this.device.GetRibbonParams(out mediaInfo.ribbon.type, out mediaInfo.ribbon.partNumber, out mediaInfo.ribbon.description, out mediaInfo.ribbon.oem, out mediaInfo.ribbon.initialSize, out mediaInfo.ribbon.panelsRemaining);
        // The film read has its own catch so printers without film still report ribbon and
        // laminate data.
        try
        {
          this.device.GetFilmParams(out mediaInfo.film.type, out mediaInfo.film.partNumber, out mediaInfo.film.description, out mediaInfo.film.oem, out mediaInfo.film.initialSize, out mediaInfo.film.panelsRemaining);
        }
        catch (Exception ex)
        {
        }
        Laminator laminator = this.job.Laminator;
        // Returning here with no laminator still counts as success.
        if (laminator == null)
          return true;
        laminator.GetLaminateParams(true, out mediaInfo.topLaminate.type, out mediaInfo.topLaminate.partNumber, out mediaInfo.topLaminate.description, out mediaInfo.topLaminate.oem, out mediaInfo.topLaminate.initialSize, out mediaInfo.topLaminate.panelsRemaining);
        laminator.GetLaminateParams(false, out mediaInfo.bottomLaminate.type, out mediaInfo.bottomLaminate.partNumber, out mediaInfo.bottomLaminate.description, out mediaInfo.bottomLaminate.oem, out mediaInfo.bottomLaminate.initialSize, out mediaInfo.bottomLaminate.panelsRemaining);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Parses the wireless status array into counters. State is true only for exactly "connected",
    /// every other listed key is parsed as an int, and keys not listed are ignored. A counter
    /// beyond the int range, or an entry without a colon, throws and returns false with earlier
    /// fields already set.
    /// </summary>
    public bool GetWirelessStatus(ref WirelessSensorValues wirelessSensorValues, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object wirelessSensorValues1;
        this.device.GetWirelessStatus(out wirelessSensorValues1);
        if (wirelessSensorValues1 != null)
        {
          Array array = (Array) wirelessSensorValues1;
          int index = 0;
          while (index < array.GetLength(0))
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            string key = str.Substring(0, length);
            switch (key)
            {
              case "State":
                wirelessSensorValues.radioStatus = str.Substring(length + 2).Equals("connected");
                break;
              case "ReceiveSignalStrength":
                wirelessSensorValues.receiveSignalStrength = int.Parse(str.Substring(length + 2));
                break;
              case "SignalToNoiseRatio":
                wirelessSensorValues.signalToNoiseRatio = int.Parse(str.Substring(length + 2));
                break;
              case "NoiseFloor":
                wirelessSensorValues.noiseFloor = int.Parse(str.Substring(length + 2));
                break;
              case "Rate":
                wirelessSensorValues.rate = int.Parse(str.Substring(length + 2));
                break;
              case "BytesReceived":
                wirelessSensorValues.bytesReceived = int.Parse(str.Substring(length + 2));
                break;
              case "UnicastPacketsReceived":
                wirelessSensorValues.unicastPacketsReceived = int.Parse(str.Substring(length + 2));
                break;
              case "NonUnicastPacketsReceived":
                wirelessSensorValues.nonUnicastPacketsReceived = int.Parse(str.Substring(length + 2));
                break;
              case "DiscardedPacketsReceived":
                wirelessSensorValues.discardedPacketsReceived = int.Parse(str.Substring(length + 2));
                break;
              case "ReceiveErrors":
                wirelessSensorValues.receiveErrors = int.Parse(str.Substring(length + 2));
                break;
              case "BytesSent":
                wirelessSensorValues.bytesSent = int.Parse(str.Substring(length + 2));
                break;
              case "UnicastPacketsSent":
                wirelessSensorValues.unicastPacketsSent = int.Parse(str.Substring(length + 2));
                break;
              case "NonUnicastPacketsSent":
                wirelessSensorValues.nonUnicastPacketsSent = int.Parse(str.Substring(length + 2));
                break;
              case "DiscardedPacketsSent":
                wirelessSensorValues.discardedPacketsSent = int.Parse(str.Substring(length + 2));
                break;
              case "SendErrors":
                wirelessSensorValues.sendErrors = int.Parse(str.Substring(length + 2));
                break;
              case "LinkLost":
                wirelessSensorValues.linkLost = int.Parse(str.Substring(length + 2));
                break;
            }
            ++index;
          }
        }
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Copies the device's wireless parameters into the caller's structure. The channel is widened
    /// from byte to int, and wirelessKey is not read, so it keeps whatever the structure already
    /// held.
    /// </summary>
    public bool GetWirelessParams(ref WirelessParams wirelessParams, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        bool snmpEnabled;
        bool dhcpEnabled;
        string ipAddress;
        string netMask;
        string gateway;
        bool radioEnabled;
        WirelessSecurityTypeEnum wirelessSecurity;
        WirelessCryptoTypeEnum wirelessCrypto;
        string ssid;
        string bssid;
        byte channel;
        this.device.GetWirelessParams(out snmpEnabled, out dhcpEnabled, out ipAddress, out netMask, out gateway, out radioEnabled, out wirelessSecurity, out wirelessCrypto, out ssid, out bssid, out channel);
        wirelessParams.bssid = bssid;
        wirelessParams.channel = (int) channel;
        wirelessParams.dhcpEnabled = dhcpEnabled;
        wirelessParams.gateway = gateway;
        wirelessParams.ipAddress = ipAddress;
        wirelessParams.netMask = netMask;
        wirelessParams.radioEnabled = radioEnabled;
        wirelessParams.snmpEnabled = snmpEnabled;
        wirelessParams.ssid = ssid;
        wirelessParams.wirelessCrypto = wirelessCrypto;
        wirelessParams.wirelessSecurity = wirelessSecurity;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Parses the radio counter array into radioStatus, each value as an int from two characters
    /// after the colon. The device key "MulticastTXFrame" fills multicastTransmissionFrame, and
    /// unknown keys are skipped.
    /// </summary>
    public bool GetWirelessRadioStatus(ref WirelessRadioStatus radioStatus, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        object RadioStatus;
        this.device.GetWirelessRadioStatus(out RadioStatus);
        if (RadioStatus != null)
        {
          Array array = (Array) RadioStatus;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int length = str.IndexOf(':');
            switch (str.Substring(0, length))
            {
              case "ACKFailure":
                radioStatus.ackFailure = int.Parse(str.Substring(length + 2));
                continue;
              case "Failed":
                radioStatus.failed = int.Parse(str.Substring(length + 2));
                continue;
              case "FrameCheckSeqError":
                radioStatus.frameCheckSeqError = int.Parse(str.Substring(length + 2));
                continue;
              case "FrameDuplicate":
                radioStatus.frameDuplicate = int.Parse(str.Substring(length + 2));
                continue;
              case "MulticastRxFrame":
                radioStatus.multicastRxFrame = int.Parse(str.Substring(length + 2));
                continue;
              case "MulticastTXFrame":
                radioStatus.multicastTransmissionFrame = int.Parse(str.Substring(length + 2));
                continue;
              case "MultiRetry":
                radioStatus.multiRetry = int.Parse(str.Substring(length + 2));
                continue;
              case "RTSFailure":
                radioStatus.rtsFailure = int.Parse(str.Substring(length + 2));
                continue;
              case "RTSSuccess":
                radioStatus.rtsSuccess = int.Parse(str.Substring(length + 2));
                continue;
              case "RTSSuccessRate":
                radioStatus.rtsSuccessRate = int.Parse(str.Substring(length + 2));
                continue;
              case "Retry":
                radioStatus.retry = int.Parse(str.Substring(length + 2));
                continue;
              case "RxDuplicateRate":
                radioStatus.rxDuplicateRate = int.Parse(str.Substring(length + 2));
                continue;
              case "RxFrag":
                radioStatus.rxFrag = int.Parse(str.Substring(length + 2));
                continue;
              case "RxSuccessRate":
                radioStatus.rxSuccessRate = int.Parse(str.Substring(length + 2));
                continue;
              case "TxFrame":
                radioStatus.txFrame = int.Parse(str.Substring(length + 2));
                continue;
              case "TxRetryRate":
                radioStatus.txRetryRate = int.Parse(str.Substring(length + 2));
                continue;
              case "TxSuccessRate":
                radioStatus.txSuccessRate = int.Parse(str.Substring(length + 2));
                continue;
              default:
                continue;
            }
          }
        }
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads free flash memory first and RAM second; if the RAM read fails, flashMemory is already
    /// filled when false is returned.
    /// </summary>
    public bool GetMemoryDetails(ref int flashMemory, ref int ramMemory, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        this.device.GetAvailableMemory(MemorySourceEnum.MemFlash, out flashMemory);
        this.device.GetAvailableMemory(MemorySourceEnum.MemRAM, out ramMemory);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Passes the device's three cleaning intervals straight through; the cached configuration is
    /// not consulted or updated.
    /// </summary>
    public bool GetCleaningIntervals(ref int feederPath, ref int atmPath, ref int transferPath, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.GetCleaningIntervals(out feederPath, out atmPath, out transferPath);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the custom card configuration XML stored in the printer under the given card number.
    /// </summary>
    public bool GetCustomCardXML(byte cardNo, ref string cardXML, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.GetCustomCardConfiguration(cardNo, out cardXML);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the cleaning, error, event and service logs in that order; a failure stops at that log
    /// and leaves the later ones unread.
    /// </summary>
    public bool GetPrinterLogs(ref PrinterLogs printerLogs, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.GetLog(LogTypeEnum.CleanEvents, false, out printerLogs.cleaningLog);
        this.device.GetLog(LogTypeEnum.Errors, false, out printerLogs.errorLog);
        this.device.GetLog(LogTypeEnum.Events, false, out printerLogs.eventLog);
        this.device.GetLog(LogTypeEnum.Service, false, out printerLogs.serviceLog);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Maps the encoder head type token to MagHeadType, with unknown tokens giving NONE. It then
    /// reads the start-sentinel offset of each of the three tracks.
    /// </summary>
    public bool GetMagneticEncoderConfiguration(ref MagEncoderInfo magEncoderInfo, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        string location;
        string headType;
        this.device.GetMagneticEncoderConfiguration(out headType, out location);
        switch (headType)
        {
          case "aamva":
            magEncoderInfo.magHeadType = MagHeadType.AAMVA;
            break;
          case "binary":
            magEncoderInfo.magHeadType = MagHeadType.BINARY;
            break;
          case "custom":
            magEncoderInfo.magHeadType = MagHeadType.CUSTOM;
            break;
          case "iso":
            magEncoderInfo.magHeadType = MagHeadType.ISO;
            break;
          case "jisii":
            magEncoderInfo.magHeadType = MagHeadType.JISII;
            break;
          default:
            magEncoderInfo.magHeadType = MagHeadType.NONE;
            break;
        }
        // Only the exact text "front" gives Front; any other location, including an empty one, is
        // treated as Both.
        magEncoderInfo.stripeLocation = !location.Equals("front") ? StripeLocation.Both : StripeLocation.Front;
        this.device.GetMagStartSentinelOffset(MagTrackNumberEnum.MagTrack1, out magEncoderInfo.track1SentinelOffset);
        this.device.GetMagStartSentinelOffset(MagTrackNumberEnum.MagTrack2, out magEncoderInfo.track2SentinelOffset);
        this.device.GetMagStartSentinelOffset(MagTrackNumberEnum.MagTrack3, out magEncoderInfo.track3SentinelOffset);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Fills the wired MAC, address, mask, gateway and DHCP flag directly from the device rather
    /// than from the cached configuration.
    /// </summary>
    public bool GetNetworkDetails(ref WiredParams wiredParams, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.GetNetworkParams(out wiredParams.mac, out wiredParams.ipv4Address, out wiredParams.netMask, out wiredParams.gateway, out wiredParams.dhcpEnabled);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the printer's NVM data as XML text; SetNVMXML and RestoreNVM send such text back.
    /// </summary>
    public bool GetNVMXML(ref string nvmXML, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.GetNVMEMData(out nvmXML);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the printer status token and job counters, and maps the token to ZMPrinterStatus.
    /// Unknown tokens give PRINTER_STATE_UNKNOWN. Any exception sets the status to offline, which
    /// GetDashboardPrinterInformation relies on to show its offline page.
    /// </summary>
    public bool GetPrinterStatus(ref ZMGeneralStatus generalStatus, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        string currentStatus = "";
        this.device.GetPrinterStatus(out currentStatus, out generalStatus.error, out generalStatus.jobsPending, out generalStatus.jobsActive, out generalStatus.jobsComplete, out generalStatus.jobsErrors, out generalStatus.jobsTotal, out generalStatus.nextActionID);
        // Tokens are matched exactly in lower case; for example, "xfer_rollers_heating" gives
        // PRINTER_STATUS_XFER_ROLLERS_HEATING.
        switch (currentStatus)
        {
          case "initializing":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_INITIALIZING;
            break;
          case "idle":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_IDLE;
            break;
          case "xfer_rollers_heating":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_XFER_ROLLERS_HEATING;
            break;
          case "standby":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_STANDBY;
            break;
          case "printing":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_PRINTING;
            break;
          case "alarm_handling":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_ALARM_HANDLING;
            break;
          case "offline":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_OFFLINE;
            break;
          case "canceling":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_CANCELING;
            break;
          case "temp_out_of_range":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_TEMP_OUT_OF_RANGE;
            break;
          case "mag_ops":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_MAG_OPS;
            break;
          case "contact_ops":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_CONTACT_OPS;
            break;
          case "contactless_ops":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_CONTACTLESS_OPS;
            break;
          case "config_data":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_CONFIG_DATA;
            break;
          case "job_data":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_JOB_DATA;
            break;
          case "diagnostic_mode":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_DIAGNOSTIC_MODE;
            break;
          case "xfer_rollers_cooling":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_XFER_ROLLERS_COOLING;
            break;
          case "insert_card":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_INSERT_CARD;
            break;
          case "printing_heating":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_PRINTING_HEATING;
            break;
          case "printing_cooling":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_PRINTING_COOLING;
            break;
          case "laminating":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATE_LAMINATING;
            break;
          case "laminating_heating":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATE_LAMINATING_HEATING;
            break;
          case "pausing":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATE_PAUSING;
            break;
          case "paused":
            generalStatus.status = ZMPrinterStatus.PRINTER_STATE_PAUSED;
            break;
          default:
            generalStatus.status = ZMPrinterStatus.PRINTER_STATE_UNKNOWN;
            break;
        }
      }
      catch (Exception ex)
      {
        // Marking offline on failure lets callers treat an unreachable device like one that
        // reports offline.
        generalStatus.status = ZMPrinterStatus.PRINTER_STATUS_OFFLINE;
        error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Turns a status value into display text. Only the alarm state uses nErrorCode, looking up its
    /// text; every other state has fixed text, and values outside the list give "Unknown".
    /// </summary>
    public static string PrinterstatusToString(ZMPrinterStatus status, int nErrorCode)
    {
      string str = "";
      switch (status)
      {
        case ZMPrinterStatus.PRINTER_STATUS_INITIALIZING:
          str = "Initializing";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_IDLE:
          str = "Ready";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_XFER_ROLLERS_HEATING:
          str = "Printer warming up";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_STANDBY:
          str = "Standby";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_PRINTING:
          str = "Printing";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_ALARM_HANDLING:
          str = ZXPS9Error.GetErrorString(nErrorCode);
          break;
        case ZMPrinterStatus.PRINTER_STATUS_OFFLINE:
          str = "Offline";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_CANCELING:
          str = "Canceling";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_TEMP_OUT_OF_RANGE:
          str = "Temperature out of range";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_MAG_OPS:
          str = "Mag operation";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_CONTACT_OPS:
          str = "Contact operation";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_CONTACTLESS_OPS:
          str = "Contactless operation";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_CONFIG_DATA:
          str = "config_data";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_JOB_DATA:
          str = "Job data";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_DIAGNOSTIC_MODE:
          str = "Diagnostic";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_XFER_ROLLERS_COOLING:
          str = "Cooling";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_INSERT_CARD:
          str = "Insert card";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_PRINTING_HEATING:
          str = "Printing heating";
          break;
        case ZMPrinterStatus.PRINTER_STATUS_PRINTING_COOLING:
          str = "Printing cooling";
          break;
        case ZMPrinterStatus.PRINTER_STATE_LAMINATING:
          str = "Laminating";
          break;
        case ZMPrinterStatus.PRINTER_STATE_LAMINATING_HEATING:
          str = "Laminate heating";
          break;
        case ZMPrinterStatus.PRINTER_STATE_PAUSING:
          str = "Pausing";
          break;
        case ZMPrinterStatus.PRINTER_STATE_PAUSED:
          str = "Paused";
          break;
        default:
          str = "Unknown";
          break;
      }
      return str;
    }

    /// <summary>
    /// The lock key property must be set before LockPrinter, which uses the key the device then
    /// holds.
    /// </summary>
    public bool LockPrinter(string lockKey, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.PrinterLockKey = lockKey;
        this.device.LockPrinter();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// The key is set before the unlock call, as with LockPrinter; unlockTimeout is passed through
    /// unchanged.
    /// </summary>
    public bool UnLockPrinter(string lockKey, int unlockTimeout, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.PrinterLockKey = lockKey;
        this.device.UnlockPrinter(unlockTimeout);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Prepares security and then uploads firmware. An optional encryption key is sent as ASCII
    /// bytes, an optional passkey is given to the driver as both current and new value, then a
    /// backup-configuration restore with argument 1 runs before UpgradeFirmware reads the file.
    /// </summary>
    public bool FirmwareUpload(string encryptionKey, string PassKey, string firmwareFile, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        // A null key skips this step; an empty string sets a zero-length key.
        if (encryptionKey != null)
          this.device.PrinterEncryptionKey = Encoding.ASCII.GetBytes(encryptionKey);
        if (PassKey != null)
          ZXPS9Invoke.SetPasskey(this.strPrinterDrivername, PassKey, PassKey);
        // This restore runs even when both keys are null, and always before the upgrade starts.
        ZXPS9Invoke.RestoreBackupConfiguration(this.strPrinterDrivername, 1);
        this.device.UpgradeFirmware(firmwareFile);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    public bool WakeupPrinter(CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.ResumeFromStandby();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Asks the device to scan for wireless access points, passing 3 as the first argument, and
    /// returns the result text in aps.
    /// </summary>
    public bool ScanAPs(ref string aps, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.ScanWirelessAccessPoints(3, out aps);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends the three cleaning intervals directly to the device; the cached configuration is not
    /// updated or re-read afterwards.
    /// </summary>
    public bool SetCleaningIntervals(int feederPath, int atmPath, int transferPath, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.SetCleaningIntervals(feederPath, atmPath, transferPath);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends the section chosen by configOption, composed from the configuration passed in rather
    /// than the cache, with isPhoenix passed to the writer. The cache is not re-read afterwards.
    /// </summary>
    public bool SetConfiguration(ZMConfiguration printerConfig, bool isPhoenix, ConfigXMLWriter.ConfigType configOption, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ConfigXMLWriter configXmlWriter = new ConfigXMLWriter(isPhoenix);
        string configXML = "";
        string description = "";
        configXmlWriter.ComposeSetConfigXML(printerConfig, configOption, ref configXML, ref description);
        this.device.SetConfiguration(configXML);
        // The wireless radio is switched on after every configuration sent through this method,
        // whatever the section.
        ZXPS9Invoke.SetWirelessRadioState(this.strPrinterDrivername, true);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends custom card XML unchanged to the device; nothing is parsed or checked here.
    /// </summary>
    public bool SetCustomCardConfiguration(string customCardXML, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.SetCustomCardConfiguration(customCardXML);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Tracks are set one after another, so a failure on track 2 leaves track 1 already changed.
    /// </summary>
    public bool SetMagOffsets(short track1Offset, short track2Offset, short track3Offset, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.SetMagStartSentinelOffset(MagTrackNumberEnum.MagTrack1, track1Offset);
        this.device.SetMagStartSentinelOffset(MagTrackNumberEnum.MagTrack2, track2Offset);
        this.device.SetMagStartSentinelOffset(MagTrackNumberEnum.MagTrack3, track3Offset);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Only address, mask, gateway and DHCP are sent; the mac field of wiredParams is not used. The
    /// bool becomes BoolTypeEnum.Yes or No.
    /// </summary>
    public bool SetNetworkParams(WiredParams wiredParams, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.SetNetworkParams(wiredParams.ipv4Address, wiredParams.netMask, wiredParams.gateway, wiredParams.dhcpEnabled ? BoolTypeEnum.Yes : BoolTypeEnum.No);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads an NVM XML file and sends its content. The lines are joined with no line breaks, so
    /// lines "&lt;a&gt;" and "&lt;/a&gt;" become "&lt;a&gt;&lt;/a&gt;". An empty file produces an
    /// empty string, and nothing is sent.
    /// </summary>
    public bool SetNVMXML(string xmlFile, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        string end = "";
        try
        {
          StreamReader streamReader = new StreamReader(xmlFile);
          try
          {
            // ReadLine returns null on an empty file, and appending null leaves end empty, which
            // the length check below then skips.
            do
            {
              end += streamReader.ReadLine();
            }
            while (streamReader.Peek() != -1);
            if (end.Length > 0)
              this.device.SetNVMEMData(end);
          }
          catch (Exception ex)
          {
            error.description = ex.ToString();
            return false;
          }
          finally
          {
            streamReader.Close();
          }
        }
        catch (Exception ex)
        {
          error.description = ex.ToString();
          return false;
        }
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends wireless parameters including the key, converting each bool flag to BoolTypeEnum.
    /// </summary>
    public bool SetWirelessParams(WirelessParams wirelessParams, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        // The channel is cast to byte, so only 0 to 255 pass unchanged; for example, 300 would
        // become 44.
        this.device.SetWirelessParams(wirelessParams.snmpEnabled ? BoolTypeEnum.Yes : BoolTypeEnum.No, wirelessParams.dhcpEnabled ? BoolTypeEnum.Yes : BoolTypeEnum.No, wirelessParams.ipAddress, wirelessParams.netMask, wirelessParams.gateway, wirelessParams.radioEnabled ? BoolTypeEnum.Yes : BoolTypeEnum.No, wirelessParams.wirelessSecurity, wirelessParams.wirelessCrypto, wirelessParams.ssid, wirelessParams.bssid, wirelessParams.wirelessKey, (byte) wirelessParams.channel);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Driver-level command by printer driver name; the panel number passes straight through.
    /// </summary>
    public bool PanelCommand(int Panel, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.AdvanceMedia(this.strPrinterDrivername, Panel);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Starts a printer cleaning routine for the given path number through the driver.
    /// </summary>
    public bool CleanCommand(int path, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.CleanPrinter(this.strPrinterDrivername, path);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Starts a laminator cleaning routine for the given path number through the driver.
    /// </summary>
    public bool CleanLaminatorCommand(int path, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.CleanLaminator(this.strPrinterDrivername, path);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Engages or releases the numbered component through the driver.
    /// </summary>
    public bool EngageCommand(int component, bool engage, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.EngageComponent(this.strPrinterDrivername, component, engage);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Asks the driver to initialise the numbered subsystem.
    /// </summary>
    public bool InitializeSystem(int system, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.InitializeSystem(this.strPrinterDrivername, system);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Drives one motor through the driver. speed is truncated to an int, so 12.9 becomes 12, while
    /// rpm passes as a double. Note that the driver call takes rpm before duration, unlike this
    /// method's parameter order.
    /// </summary>
    public bool MotorCommands(int motor, int motorState, bool direction, double speed, int duration, double rpm, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.MotorControl(this.strPrinterDrivername, motor, motorState, direction, (int) speed, rpm, duration);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    public bool EnableContactlessReader(bool enable, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends NVM XML text directly, without reading a file as SetNVMXML does.
    /// </summary>
    public bool RestoreNVM(string xml, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.device.SetNVMEMData(xml);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Saves the current configuration XML to FileName, then asks the driver to restore a backup
    /// configuration with argument 2. Exceptions are swallowed and the method returns true.
    /// </summary>
    public bool RestoreFactoryDefault(string FileName)
    {
      string configXML = "";
      try
      {
        // The current configuration is written to the file before the restore, so the file holds
        // the settings as they were.
        this.device.GetConfiguration(out configXML);
        StreamWriter streamWriter = new StreamWriter(FileName);
        streamWriter.Write(configXML);
        streamWriter.Close();
        ZXPS9Invoke.RestoreBackupConfiguration(this.strPrinterDrivername, 2);
      }
      catch (Exception ex)
      {
      }
      return true;
    }

    /// <summary>
    /// Runs the numbered calibration routine and type through the driver, passing speed and torque
    /// as given.
    /// </summary>
    public bool RunCalibrationRoutine(int calRoutine, int calType, double speed, double torque, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.Calibrate(this.strPrinterDrivername, calRoutine, calType, speed, torque);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    public bool SendNDCCommand(string ndc, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      return true;
    }

    /// <summary>
    /// Sets the clutch state through the driver.
    /// </summary>
    public bool SendClutchCommand(bool state, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.SetClutchState(this.strPrinterDrivername, state);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Converts pairs of hex digits to bytes; for example, "0AFF" gives 0x0A and 0xFF.
    /// </summary>
    private bool StringToByteArray(string hex, ref byte[] array)
    {
      int length = hex.Length;
      // The array must hold at least half as many bytes as there are characters. An odd length
      // passes this check, but the last Substring(index, 2) then throws; for example, "ABC" fails
      // on its last pair.
      if (array.Length < length / 2)
        return false;
      for (int startIndex = 0; startIndex < length; startIndex += 2)
        array[startIndex / 2] = Convert.ToByte(hex.Substring(startIndex, 2), 16);
      return true;
    }

    /// <summary>
    /// Sets each key whose flag is on, in order: encryption, host authentication, lock, then
    /// passkey. Each call is authorised by the current passkey, and the lock key change also needs
    /// the current lock key.
    /// </summary>
    public bool SetNewKey(PrinterKeys keys, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      int lastResult = 0;
      try
      {
        if (keys.encryptionKey)
          lastResult = ZXPS9Invoke.SetEncryptionKey(this.strPrinterDrivername, keys.curPassKey, keys.newEncKey);
        if (keys.hostAuthKey)
          lastResult = ZXPS9Invoke.SetHostAuthenticationKey(this.strPrinterDrivername, keys.curPassKey, keys.newHostAuthKey);
        if (keys.lockKey)
          lastResult = ZXPS9Invoke.SetPrinterLockKey(this.strPrinterDrivername, keys.curPassKey, keys.curLockKey, keys.newLockKey);
        if (keys.passKey)
          lastResult = ZXPS9Invoke.SetPasskey(this.strPrinterDrivername, keys.curPassKey, keys.newPassKey);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      // Only the last call's result decides the outcome. For example, an encryption call returning
      // 0 followed by a passkey call returning 1 gives true, and with no flags set the result is
      // false.
      return lastResult == 1;
    }

    /// <summary>
    /// Switches the numbered fan on or off through the driver.
    /// </summary>
    public bool SendFanCommand(int fan, bool enabled, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.SetFanState(this.strPrinterDrivername, fan, enabled);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    public bool SetLaminatorSN(int laminatorSN, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      return true;
    }

    public bool SetMACAddress(string mac, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      return true;
    }

    /// <summary>
    /// Sends the media authentication configuration byte through the driver.
    /// </summary>
    public bool SetMediaAuthConfig(byte config, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.SetMediaAuthConfiguration(this.strPrinterDrivername, config);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    public bool SetPrinterSN(PrinterIDInfo printerInfo, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.StringToPrinterID(printerInfo.serialNumber);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sets the numbered radio's enable and module flags through the driver.
    /// </summary>
    public bool SendRFIDCommand(int radio, bool enable, bool module, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.SetRFState(this.strPrinterDrivername, radio, enable, module);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    public bool SetServiceCode(short serviceCode, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      return true;
    }

    public bool SetSmartCardCaps(int channel, SmartCardTypeEnum type, bool _internal, bool external, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      return true;
    }

    /// <summary>
    /// Turns the wireless radio on or off through the driver; the cached configuration is not
    /// re-read.
    /// </summary>
    public bool EnableWirelessRadio(bool enable, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.SetWirelessRadioState(this.strPrinterDrivername, enable);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Fields of a packed 32-bit serial number. The attribute widths add up to 32, and
    /// StringToPrinterID and SerialNumberToString place Unit in bits 0 to 12, Week in 13 to 18,
    /// Year in 19 to 24 and Prefix in 25 to 31 using shifts that match these widths.
    /// </summary>
    public struct ZXPSerialNumber
    {
      [BitfieldLength(13)]
      public uint Unit;
      [BitfieldLength(6)]
      public uint Week;
      [BitfieldLength(6)]
      public uint Year;
      [BitfieldLength(7)]
      public uint Prefix;
    }

    /// <summary>
    /// Records a field's bit width; it may appear once per field, and only on fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    private sealed class BitfieldLengthAttribute : Attribute
    {
      private uint length;

      public BitfieldLengthAttribute(uint length)
      {
        this.length = length;
      }

      public uint Length
      {
        get
        {
          return this.length;
        }
      }
    }

    /// <summary>
    /// Packs a serial made of three prefix characters, two year digits, two week digits and five
    /// unit digits into one value. For example, a prefix at table index 4 with year 15, week 22 and
    /// unit 01234 gives (4&lt;&lt;25)|(15&lt;&lt;19)|(22&lt;&lt;13)|1234 = 142263506. Text shorter
    /// than twelve characters, or non-digit parts, throws.
    /// </summary>
    public uint StringToPrinterID(string szSerialNumber)
    {
      bool prefixFound = false;
      PrinterCommunicator.ZXPSerialNumber zxpSerialNumber = new PrinterCommunicator.ZXPSerialNumber();
      string szPrefix = szSerialNumber.Substring(0, 3);
      for (uint index = 0; (long) index < (long) this.szPrefixes.Length; ++index)
      {
        if (this.szPrefixes[(int) index].CompareTo(szPrefix) == 0)
        {
          zxpSerialNumber.Prefix = index;
          prefixFound = true;
          break;
        }
      }
      // A prefix missing from the table packs as index 7.
      if (!prefixFound)
        zxpSerialNumber.Prefix = 7U;
      string yearDigits = szSerialNumber.Substring(3, 2);
      zxpSerialNumber.Year = (uint) Convert.ToInt32(yearDigits);
      string weekDigits = szSerialNumber.Substring(5, 2);
      zxpSerialNumber.Week = (uint) Convert.ToInt32(weekDigits);
      string unitDigits = szSerialNumber.Substring(7, 5);
      zxpSerialNumber.Unit = (uint) Convert.ToInt32(unitDigits);
      // The fields are OR-ed without masking, so year and week must be at most 63 and unit at most
      // 8191. Larger values overlap the next field.
      return zxpSerialNumber.Prefix << 25 | zxpSerialNumber.Year << 19 | zxpSerialNumber.Week << 13 | zxpSerialNumber.Unit;
    }

    /// <summary>
    /// Reverses StringToPrinterID. 142263506 yields prefix 4, year 15, week 22 and unit 1234,
    /// written as the table entry at index 4 followed by "15", "22" and "01234".
    /// </summary>
    public void SerialNumberToString(int SerialNumber, ref string wszSerialNumber)
    {
      PrinterCommunicator.ZXPSerialNumber zxpSerialNumber = new PrinterCommunicator.ZXPSerialNumber();
      // The int is treated as unsigned, so a value with its top bit set still yields a prefix
      // field of 64 or more instead of a negative number.
      zxpSerialNumber.Prefix = (uint) SerialNumber >> 25;
      zxpSerialNumber.Year = (uint) SerialNumber >> 19 & 63U;
      zxpSerialNumber.Week = (uint) SerialNumber >> 13 & 63U;
      zxpSerialNumber.Unit = (uint) SerialNumber & 8191U;
      string format = "{0}{1:00}{2:00}{3:00000}";
      // A prefix index past the table prints "000". The year and week are padded to two digits and
      // the unit to five.
      object[] objArray = new object[4]
      {
        zxpSerialNumber.Prefix < (uint) this.szPrefixes.Length ? (object) this.szPrefixes[zxpSerialNumber.Prefix] : (object) "000",
        (object) zxpSerialNumber.Year,
        (object) zxpSerialNumber.Week,
        (object) zxpSerialNumber.Unit
      };
      wszSerialNumber = string.Format(format, objArray);
    }

    public bool SetSecureActionValue(SecureAct Act, ref CommError error)
    {
      error.description = "";
      return true;
    }

    public bool PerformNDC(bool start, ref int funcPtr, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends the numbered transport command through the driver.
    /// </summary>
    public bool SendTransportCommand(int transport, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        ZXPS9Invoke.SendTransportCommand(this.strPrinterDrivername, transport);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the calibration table data of the given type as text from the device.
    /// </summary>
    public bool GetLUTData(CalibrationTableEnum Type, ref string data, ref CommError Error)
    {
      Error.errorCode = CommErrorCodes.COMM_OK;
      Error.description = "";
      try
      {
        this.device.GetCalibrationTableData(Type, out data);
      }
      catch (Exception ex)
      {
        Error.description = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sets the card geometry and job control settings from devmode, then loads the calibration
    /// table XML into the device. Errors from the job control step go into error but do not stop
    /// the load.
    /// </summary>
    public bool UpdateLUT(ZMotifDevMode devmode, string strXML, ref int actionID, string Passkey, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        // An orientation of 2 means landscape and anything else portrait, the same rule used by
        // ConfigureMagJob and FeedCard.
        OrientationEnum orientation = devmode.dm.dmOrientation == (short) 2 ? OrientationEnum.Landscape : OrientationEnum.Portrait;
        // A paper size of 0 selects the smaller card size, and anything else selects the ID-1
        // size.
        CardSize cardSize = devmode.dm.dmPaperSize == (short) 0 ? CardSize.CARD_SIZE_P640I : CardSize.CARD_SIZE_ID1;
        this.GetCardDimensions(cardSize, orientation, ref this.cardWidth, ref this.cardHeight, ref this.leftOffset, ref this.topOffset);
        this.InitializeJobControlSettings(devmode, Passkey, ref error);
        this.device.LoadCalibrationTableData(strXML);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Runs the laminator's laminate calibration; it fails with a null reference when no laminator
    /// is present.
    /// </summary>
    public bool LamMediaCalibration(ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job.Laminator.CalibrateLaminate();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends the patch length and coarse x offset straight to the laminator, bypassing the
    /// configuration XML path.
    /// </summary>
    public bool SetLaminatorOffsets(int patchLength, int coarseXOffset, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job.Laminator.SetLaminatorOffsets(patchLength, coarseXOffset);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Sends lamination and pass-through speed offsets straight to the laminator.
    /// </summary>
    public bool SetLaminationSpeedOffsets(int lamSpeed, int passThroughSpeed, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job.Laminator.SetLaminationSpeedOffsets(lamSpeed, passThroughSpeed);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// This overload sets the x and temperature offsets of one laminate side: top when top is true,
    /// bottom otherwise.
    /// </summary>
    public bool SetLaminationSpeedOffsets(bool top, int xOffset, int tempOffset, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        Laminator laminator = this.job.Laminator;
        if (top)
          laminator.SetTopLaminateOffsets(xOffset, tempOffset);
        else
          laminator.SetBottomLaminateOffsets(xOffset, tempOffset);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Restores the laminator's default configuration directly; the cached configuration is not
    /// re-read here.
    /// </summary>
    public bool RestoreLamDefaults(ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job.Laminator.RestoreDefaultConfiguration();
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads the tracks selected in magData.tracks and fills the three track strings and the action
    /// id.
    /// </summary>
    public bool ReadMagData(ref MagDataInfo magData, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job.ReadMagData(magData.tracks, out magData.track1, out magData.track2, out magData.track3, out magData.actionID);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Starts the printer's test print with fixed arguments and returns its action id for status
    /// polling.
    /// </summary>
    public bool TestPrint(ref int actionID, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        this.job.TestPrint(0, 1, true, out actionID);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Looks up the description of the first cached media card whose type number matches. With no
    /// match cardType keeps its incoming value, which is an empty string from
    /// InitializeJobControlSettings. Exceptions, such as from a null card list, are ignored.
    /// </summary>
    private void GetCardType(ref string cardType, int cardTypeNumber)
    {
      try
      {
        for (int index = 0; index < this.allMediaInfo.cards.Count; ++index)
        {
          CustomCardInfo card = this.allMediaInfo.cards[index];
          if (card.type == cardTypeNumber)
          {
            cardType = card.description;
            break;
          }
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Copies devmode print options onto the job's JobControl in one pass: encryption, K-panel and
    /// mono settings per side, orientation and rotation, card thickness and type, passphrase,
    /// preheat levels, deletion, destination, feeder and print mode. These must be set before the
    /// job action that uses them.
    /// </summary>
    private bool InitializeJobControlSettings(ZMotifDevMode devmode, string Passkey, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      try
      {
        JobControl jobControl = this.job.JobControl;
        // devmode.encryptionEnabled selects AES with both flags on, otherwise no encryption with
        // both flags off.
        if (devmode.encryptionEnabled)
          jobControl.ConfigureDataEncryption(EncryptionTypeEnum.AES, true, true);
        else
          jobControl.ConfigureDataEncryption(EncryptionTypeEnum.NoEncryption, false, false);
        jobControl.SetKPanelOptimization(SideEnum.Front, devmode.frontMono.kMode);
        jobControl.SetKPanelOptimization(SideEnum.Back, devmode.backMono.kMode);
        jobControl.SetMonoConvType(SideEnum.Front, devmode.frontMono.monoOption);
        jobControl.SetMonoConvType(SideEnum.Back, devmode.backMono.monoOption);
        OrientationEnum orient = devmode.dm.dmOrientation == (short) 2 ? OrientationEnum.Landscape : OrientationEnum.Portrait;
        jobControl.SideConfiguration(SideEnum.Front, orient, devmode.frontRotation, devmode.sharpeningFilter);
        jobControl.SideConfiguration(SideEnum.Back, orient, devmode.backRotation, devmode.sharpeningFilter);
        jobControl.CardThickness = devmode.thickness;
        string CardType = "";
        // The card type is sent as the description text from the cached media list, not as the
        // devmode number.
        this.GetCardType(ref CardType, (int) devmode.cardType);
        jobControl.CardType = CardType;
        if (Passkey != null)
          jobControl.PassPhrase = Passkey;
        jobControl.ColorPreheatLevel = devmode.colorPreHeat;
        jobControl.DeleteAfter = devmode.eraseCardImmediately != (byte) 0;
        jobControl.Destination = devmode.destination;
        jobControl.EnableOCPReprint = true;
        // The feeder source is the devmode default source minus 256; for example, 257 gives 1.
        jobControl.FeederSource = (FeederSourceEnum) (devmode.dm.dmDefaultSource - (short) 256);
        jobControl.KPreheatLevelFront = devmode.frontMono.kPreHeat;
        jobControl.KPreheatLevelBack = devmode.backMono.kPreHeat;
        // devmode.bestPrintQuality picks best quality, otherwise the fastest print speed.
        jobControl.PrintOptimizationMode = devmode.bestPrintQuality ? PrintOptimizationModeEnum.Best_Quality : PrintOptimizationModeEnum.Fastest_Print_Speed;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Re-encodes any Image as BMP bytes, whatever its source format, for the graphics helper.
    /// </summary>
    private byte[] imageToByteArray(Image imageIn)
    {
      MemoryStream memoryStream = new MemoryStream();
      imageIn.Save((Stream) memoryStream, ImageFormat.Bmp);
      byte[] bmpBytes = memoryStream.ToArray();
      memoryStream.Close();
      return bmpBytes;
    }

    /// <summary>
    /// Renders a side's main image onto a card-size canvas, choosing the ribbon type from the
    /// colour flags, then applies the devmode brightness, contrast, saturation, gamma and colour
    /// scale. Flags of 0 return null with no error. On an exception it returns null with the text
    /// in error, and the finally block clears the graphics object.
    /// </summary>
    private byte[] BuildMainImage(bool front, SideImageInfo imageInfo, ZMotifDevMode devmode, int color, ref CommError error)
    {
      error.errorCode = CommErrorCodes.COMM_OK;
      error.description = "";
      ZMTGraphics.ZMotifGraphics objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
      if (color == 0)
        return (byte[]) null;
      try
      {
        objMotifGraphics = new ZMTGraphics.ZMotifGraphics();
        Image imageIn = Image.FromFile(imageInfo.mainImage);
        byte[] ImageInput1 = this.imageToByteArray(imageIn);
        ZMTGraphics.ZMotifGraphics.ImageOrientationEnum orient = devmode.dm.dmOrientation == (short) 1 ? ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.PORTRAIT : ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.LANDSCAPE;
        ZMTGraphics.ZMotifGraphics.RibbonTypeEnum RibbonType = ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_YMC;
        // Bit 2 is checked first, so flags 3 (bits 1 and 2) give the YMC ribbon. Bit 1 alone gives
        // mono K with the side's conversion, and bit 16 alone gives mono helper. Flags with none
        // of these keep the default YMC.
        if ((color & 2) == 2)
          RibbonType = ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_YMC;
        else if ((color & 1) == 1)
        {
          MonoOptions monoOptions = front ? devmode.frontMono : devmode.backMono;
          if (monoOptions.monoOption == MonoConvTypeEnum.MONO_OPT_SIMPLE)
            objMotifGraphics.MonoImageConversion = ZMTGraphics.ZMotifGraphics.MonochromeConversion.MONO_IMAGE_SIMPLE;
          else if (monoOptions.monoOption == MonoConvTypeEnum.MONO_OPT_SMOOTH)
            objMotifGraphics.MonoImageConversion = ZMTGraphics.ZMotifGraphics.MonochromeConversion.MONO_IMAGE_SMOOTHED_DUAL;
          else
            objMotifGraphics.MonoImageConversion = ZMTGraphics.ZMotifGraphics.MonochromeConversion.MONO_IMAGE_ENHANCE_DARK;
          RibbonType = ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_MONO_K;
        }
        else if ((color & 16) == 16)
          RibbonType = ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_MONO_HELPER;
        // The canvas uses the card geometry from GetCardDimensions, so that must have run for this
        // job.
        objMotifGraphics.InitGraphics(this.cardWidth, this.cardHeight, orient, RibbonType);
        objMotifGraphics.DrawImage(ref ImageInput1, (float) this.leftOffset, (float) this.topOffset, imageIn.Width, imageIn.Height, 0.0f);
        // Adjustments are applied after the image is drawn, so they act on the drawn card.
        objMotifGraphics.AdjustBrightness((int) devmode.brightness);
        objMotifGraphics.AdjustContrast((int) devmode.contrast);
        objMotifGraphics.AdjustSaturation((int) devmode.saturation);
        objMotifGraphics.AdjustGamma((int) devmode.gamma);
        objMotifGraphics.AdjustColorScale((int) devmode.red, (int) devmode.green, (int) devmode.blue);
        int OutputImageLength;
        byte[] bitmap = objMotifGraphics.CreateBitmap(out OutputImageLength);
        imageIn.Dispose();
        objMotifGraphics.ClearGraphics();
        objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        return bitmap;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return (byte[]) null;
      }
      finally
      {
        // Reached only when an exception left the graphics object alive; the normal path already
        // cleared and nulled it.
        if (objMotifGraphics != null)
        {
          objMotifGraphics.ClearGraphics();
          objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        }
      }
    }

    /// <summary>
    /// Maps an area index to the K panel's area fields 0 to 5; any other index gives Area0, so an
    /// areaCnt above 6 repeats the first area.
    /// </summary>
    private RECTF GetKPanelRect(int i, KPanel panel)
    {
      switch (i)
      {
        case 0:
          return panel.Area0;
        case 1:
          return panel.Area1;
        case 2:
          return panel.Area2;
        case 3:
          return panel.Area3;
        case 4:
          return panel.Area4;
        case 5:
          return panel.Area5;
        default:
          return panel.Area0;
      }
    }

    /// <summary>
    /// Same index mapping as GetKPanelRect, for UV areas; any index outside 0 to 5 gives Area0.
    /// </summary>
    private RECTF GetUvRect(int i, Uv panel)
    {
      switch (i)
      {
        case 0:
          return panel.Area0;
        case 1:
          return panel.Area1;
        case 2:
          return panel.Area2;
        case 3:
          return panel.Area3;
        case 4:
          return panel.Area4;
        case 5:
          return panel.Area5;
        default:
          return panel.Area0;
      }
    }

    /// <summary>
    /// Splits the main image into colour and black images. It then optionally limits the black to
    /// listed areas (inclusion) or removes it from them (exclusion). The result is true once the
    /// split succeeds, even if the area work later throws, so callers check blackImage rather than
    /// the result.
    /// </summary>
    private bool ExtractKImage(ref byte[] mainImage, ZMotifDevMode devmode, CardImageInfo imageInfo, bool front, out byte[] colorImage, out byte[] blackImage, ref CommError error)
    {
      bool extracted = false;
      ZMTGraphics.ZMotifGraphics objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
      colorImage = (byte[]) null;
      blackImage = (byte[]) null;
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        KPanel panel = front ? devmode.frontK : devmode.backK;
        // Extraction is skipped when monoExtraction is 0 or disableExtraction is 1. Both outputs
        // are then null and the result is false.
        if (panel.monoExtraction == 0 || panel.disableExtraction == 1)
          return extracted;
        objMotifGraphics = new ZMTGraphics.ZMotifGraphics();
        ZMTGraphics.ZMotifGraphics.ImageOrientationEnum orient = devmode.dm.dmOrientation == (short) 1 ? ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.PORTRAIT : ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.LANDSCAPE;
        ZMTGraphics.ZMotifGraphics.RibbonTypeEnum RibbonType = ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_MONO_K;
        objMotifGraphics.InitGraphics(this.cardWidth, this.cardHeight, orient, RibbonType);
        objMotifGraphics.SetBlackExtractionLevels((int) panel.nearBlackLevel.rgbRed, (int) panel.nearBlackLevel.rgbGreen, (int) panel.nearBlackLevel.rgbBlue);
        // Black-level thresholds come from the panel's near-black RGB, and the split fills
        // colorImage and blackImage as BMP bytes.
        objMotifGraphics.ExtractBlackData(ref mainImage, ref colorImage, ref blackImage);
        objMotifGraphics.ClearGraphics();
        objMotifGraphics.Dispose();
        objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        extracted = true;
        // A colour-extraction value equal to K_EXTRACT_COLOR_BITMAP keeps the split images as they
        // are.
        if (panel.colorExtraction != DevModeParser.K_EXTRACT_COLOR_BITMAP)
        {
          MemoryStream memoryStream1 = new MemoryStream(mainImage);
          Bitmap originalBitmap = new Bitmap((Stream) memoryStream1);
          Graphics colorGraphics = (Graphics) null;
          MemoryStream memoryStream2 = new MemoryStream(colorImage);
          Bitmap colorBitmap = new Bitmap((Stream) memoryStream2);
          bool skipColorRewrite = false;
          // With the YMC composite bit, the colour layer is left unchanged in the areas and only
          // the black layer is limited.
          if ((panel.monoExtraction & DevModeParser.K_EXTRACT_YMC_COMPOSITE) == DevModeParser.K_EXTRACT_YMC_COMPOSITE)
            skipColorRewrite = true;
          else if ((panel.monoExtraction & DevModeParser.K_EXTRACT_NO_COMPOSITE) == DevModeParser.K_EXTRACT_NO_COMPOSITE)
            skipColorRewrite = false;
          MemoryStream memoryStream3 = new MemoryStream(blackImage);
          Bitmap extractedBlackBitmap = new Bitmap((Stream) memoryStream3);
          Bitmap blackBitmap = new Bitmap(extractedBlackBitmap.Width, extractedBlackBitmap.Height);
          Graphics blackGraphics = Graphics.FromImage((Image) blackBitmap);
          bool keepBlackInAreas = false;
          bool clearBlackInAreas = false;
          // Inclusion: the black layer starts white and receives extracted black only inside the
          // areas, while the original image gets colour-only content in those areas, so black
          // outside them prints through the colour layer.
          if ((panel.colorExtraction & DevModeParser.K_EXTRACT_INCLUSION) == DevModeParser.K_EXTRACT_INCLUSION)
          {
            keepBlackInAreas = true;
            clearBlackInAreas = false;
            blackGraphics.FillRectangle(Brushes.White, 0, 0, extractedBlackBitmap.Width, extractedBlackBitmap.Height);
            colorGraphics = Graphics.FromImage((Image) originalBitmap);
          }
          else if ((panel.colorExtraction & DevModeParser.K_EXTRACT_EXCLUSION) == DevModeParser.K_EXTRACT_EXCLUSION)
          {
            // Exclusion: the black layer starts as the full extraction and is whited out in the
            // areas, while the colour image gets the original pixels back inside them.
            keepBlackInAreas = false;
            clearBlackInAreas = true;
            blackGraphics.DrawImage((Image) extractedBlackBitmap, 0, 0, extractedBlackBitmap.Width, extractedBlackBitmap.Height);
            colorGraphics = Graphics.FromImage((Image) colorBitmap);
          }
          else
          {
            // Neither bit set leaves the split images as produced.
            keepBlackInAreas = false;
            clearBlackInAreas = false;
          }
          if (keepBlackInAreas || clearBlackInAreas)
          {
            for (int i = 0; i < panel.areaCnt; ++i)
            {
              RECTF kpanelRect = this.GetKPanelRect(i, panel);
              // RECTF edges are truncated to int. For example, left 10.7 and right 110.2 give x 10
              // and width (int)99.5 = 99.
              System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int) kpanelRect.left, (int) kpanelRect.top, (int) ((double) kpanelRect.right - (double) kpanelRect.left), (int) ((double) kpanelRect.bottom - (double) kpanelRect.top));
              if (!skipColorRewrite)
              {
                if (keepBlackInAreas)
                {
                  // Inclusion pastes the colour-only area over the original, so black inside the
                  // area moves to the black layer.
                  Bitmap areaBitmap = colorBitmap.Clone(rect, colorBitmap.PixelFormat);
                  colorGraphics.FillRectangle(Brushes.White, rect);
                  colorGraphics.DrawImage((Image) areaBitmap, rect);
                }
                else if (clearBlackInAreas)
                {
                  // Exclusion pastes the original area into the colour-only image, so black inside
                  // the area stays in the colour layer.
                  Bitmap areaBitmap = originalBitmap.Clone(rect, colorBitmap.PixelFormat);
                  colorGraphics.FillRectangle(Brushes.White, rect);
                  colorGraphics.DrawImage((Image) areaBitmap, rect);
                }
                colorGraphics.Save();
              }
              // Keeps extracted black only inside the area on the white black layer.
              if (keepBlackInAreas)
              {
                Bitmap areaBitmap = extractedBlackBitmap.Clone(rect, extractedBlackBitmap.PixelFormat);
                blackGraphics.DrawImage((Image) areaBitmap, rect);
              }
              else if (clearBlackInAreas)
              {
                // Removes black from the area on the black layer.
                blackGraphics.FillRectangle(Brushes.White, rect);
              }
              blackGraphics.Save();
            }
            colorGraphics.Dispose();
            blackGraphics.Dispose();
            if (front)
            {
              originalBitmap.Save("c:\\programdata\\Front_original.bmp");
              colorBitmap.Save("c:\\programdata\\Front_Color.bmp");
              blackBitmap.Save("C:\\programdata\\Front_Black.bmp");
            }
            else
            {
              originalBitmap.Save("c:\\programdata\\Back_Original.bmp");
              colorBitmap.Save("c:\\programdata\\Back_Color.bmp");
              blackBitmap.Save("C:\\programdata\\Back_Black.bmp");
            }
            MemoryStream memoryStream4 = new MemoryStream();
            // The black layer is converted to monochrome, then stored as BMP bytes for the K
            // panel.
            Bitmap monoBlackBitmap = BitmapExtension.ConvertToMonochromeTiff(blackBitmap);
            monoBlackBitmap.Save((Stream) memoryStream4, ImageFormat.Bmp);
            blackImage = memoryStream4.ToArray();
            MemoryStream memoryStream5 = new MemoryStream();
            // Inclusion returns the edited original as the colour layer; exclusion returns the
            // edited colour-only image.
            if (keepBlackInAreas)
            {
              originalBitmap.Save((Stream) memoryStream5, ImageFormat.Bmp);
              colorImage = memoryStream5.ToArray();
            }
            else
            {
              colorBitmap.Save((Stream) memoryStream5, ImageFormat.Bmp);
              colorImage = memoryStream5.ToArray();
            }
          }
        }
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
      }
      finally
      {
        if (objMotifGraphics != null)
        {
          objMotifGraphics.Dispose();
          objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        }
      }
      return extracted;
    }

    /// <summary>
    /// Builds a side's UV layer for translucent or opaque UV. The source is the main image
    /// (translucent with extract on) or a separate UV image; an optional security-ID text is
    /// overlaid, and the result is rendered, optionally inverted, and optionally limited to areas.
    /// It returns null when no UV applies or on error.
    /// </summary>
    private byte[] CreateUvImage(bool front, ZMotifDevMode devmode, SideImageInfo imageInfo, ref CommError error)
    {
      ZMTGraphics.ZMotifGraphics objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
      // When printing the front on the back side, the UV settings are swapped so each physical
      // side uses the other side's settings.
      Uv oUv = front ? devmode.frontUv : devmode.backUv;
      if (devmode.printFrontOnBackSide)
        oUv = !front ? devmode.frontUv : devmode.backUv;
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      // Only translucent and opaque types render; every other type returns null with no error.
      if (oUv.type == UvType.UV_NONE)
        return (byte[]) null;
      if (oUv.type != UvType.UV_TRANSLUCENT && oUv.type != UvType.UV_OPAQUE)
        return (byte[]) null;
      try
      {
        objMotifGraphics = new ZMTGraphics.ZMotifGraphics();
        Image image = (Image) null;
        // Translucent UV with extract set traces the main image; every other case needs a UV image
        // path, and a null or empty one gives null.
        if (oUv.type == UvType.UV_TRANSLUCENT && oUv.extract == 1)
        {
          image = Image.FromFile(imageInfo.mainImage);
        }
        else
        {
          if (imageInfo.uvImage == null || imageInfo.uvImage.Length <= 0)
            return (byte[]) null;
          image = Image.FromFile(imageInfo.uvImage);
        }
        // The text is drawn onto a copy of the image; the inverted option draws it mirrored on a
        // white box.
        if (oUv.securityIdEnabled == 1)
        {
          string securityId = this.GetUvSecurityID(oUv, front);
          Bitmap securityIdBitmap = new Bitmap(image.Width, image.Height);
          Graphics graphics = Graphics.FromImage((Image) securityIdBitmap);
          graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height));
          Font font = new Font("Arial", 36f, FontStyle.Regular);
          SizeF size = graphics.MeasureString(securityId, font);
          // GetRect's Width and Height hold right and bottom edges for some corners, so the size
          // is taken as Width minus X and Height minus Y.
          System.Drawing.Rectangle rect = this.GetRect(oUv.securityID.location, size, (int) devmode.dm.dmOrientation);
          int width = rect.Width - rect.X;
          int height = rect.Height - rect.Y;
          // Left-hand corners (0 and 2) get 25 extra pixels of width.
          if (oUv.securityID.location == 0 || oUv.securityID.location == 2)
            width += 25;
          // Inverted text is drawn on its own white bitmap and flipped horizontally before being
          // pasted at the corner.
          if (oUv.securityID.invertText == 1)
          {
            Bitmap invertedTextBitmap = new Bitmap(width, height);
            Brush brush = Brushes.Brown;
            Graphics invertedTextGraphics = Graphics.FromImage((Image) invertedTextBitmap);
            invertedTextGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            RectangleF rectangleF = new RectangleF(0.0f, 0.0f, (float) width, (float) height);
            invertedTextGraphics.DrawRectangle(Pens.White, new System.Drawing.Rectangle(0, 0, width, height));
            invertedTextGraphics.FillRectangle(Brushes.White, rectangleF);
            invertedTextGraphics.DrawString(securityId, font, brush, rectangleF);
            invertedTextBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            Image invertedTextImage = Image.FromHbitmap(invertedTextBitmap.GetHbitmap());
            graphics.DrawImage(invertedTextImage, rect.X, rect.Y);
          }
          else
            graphics.DrawString(securityId, font, Brushes.Black, (RectangleF) rect);
          graphics.Save();
          // The composite's pixels are wrapped in a new Bitmap that uses the locked buffer and the
          // source pixel format.
          BitmapData bitmapdata = securityIdBitmap.LockBits(new System.Drawing.Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);
          image = (Image) new Bitmap(image.Width, image.Height, bitmapdata.Stride, image.PixelFormat, bitmapdata.Scan0);
          graphics.Dispose();
          graphics = (Graphics) null;
        }
        byte[] ImageInput = this.imageToByteArray(image);
        ZMTGraphics.ZMotifGraphics.ImageOrientationEnum orient = devmode.dm.dmOrientation == (short) 1 ? ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.PORTRAIT : ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.LANDSCAPE;
        // Glossy grayscale uses the gray UV ribbon, and every other option uses mono UV.
        ZMTGraphics.ZMotifGraphics.RibbonTypeEnum RibbonType = oUv.uvOptions != UvOption.UV_Glossy_Finish_Grayscale ? ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_MONO_UV : ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_GRAY_UV;
        objMotifGraphics.InitGraphics(this.cardWidth, this.cardHeight, orient, RibbonType);
        // Dither-threshold maps to smoothed-dual conversion and mono-simple to enhance-dark; other
        // options keep the helper's default.
        if (oUv.uvOptions == UvOption.UV_Glossy_Finish_Color_Dither_Threshold)
          objMotifGraphics.MonoImageConversion = ZMTGraphics.ZMotifGraphics.MonochromeConversion.MONO_IMAGE_SMOOTHED_DUAL;
        else if (oUv.uvOptions == UvOption.UV_Glossy_Finish_Mono_Simple)
          objMotifGraphics.MonoImageConversion = ZMTGraphics.ZMotifGraphics.MonochromeConversion.MONO_IMAGE_ENHANCE_DARK;
        // rotationEnabled set to 1 rotates the UV image 180 degrees.
        if (oUv.rotationEnabled == 1)
          objMotifGraphics.ImageRotation = ZMTGraphics.ZMotifGraphics.RotationTypeEnum.ROTATE_180;
        objMotifGraphics.DrawImage(ref ImageInput, ZMTGraphics.ZMotifGraphics.ImagePositionEnum.FULLCARD, image.Width, image.Height, 0.0f);
        int OutputImageLength;
        byte[] buffer = objMotifGraphics.CreateBitmap(out OutputImageLength);
        // Inversion works on the BMP bytes in place, by pixel format; other formats are left as
        // they are.
        if (oUv.invert == 1)
        {
          MemoryStream memoryStream = new MemoryStream(buffer);
          Bitmap outputBitmap = new Bitmap((Stream) memoryStream);
          if (outputBitmap.PixelFormat == PixelFormat.Format8bppIndexed)
          {
            // 8-bit data from index 1075 on is subtracted from 255; for example, 0x10 becomes
            // 0xEF.
            for (int index = 1075; index < buffer.Length; ++index)
              buffer[index] = (byte) ((uint) byte.MaxValue - (uint) buffer[index]);
          }
          else if (outputBitmap.PixelFormat == PixelFormat.Format1bppIndexed)
          {
            // 1-bit data from index 61 on has every bit flipped, so 0x0F becomes 0xF0.
            for (int index = 61; index < buffer.Length; ++index)
              buffer[index] = (byte) ~buffer[index];
          }
        }
        // Full translucent UV stops here; other subtypes limit the UV to listed areas or blank
        // them.
        if (oUv.type == UvType.UV_TRANSLUCENT && oUv.subType != DevModeParser.UV_SUBTYPE_FULL)
        {
          Graphics graphics = (Graphics) null;
          MemoryStream memoryStream = new MemoryStream(buffer);
          Bitmap outputBitmap = new Bitmap((Stream) memoryStream);
          Bitmap uvBitmap = new Bitmap(outputBitmap.Width, outputBitmap.Height);
          // Selected-area UV starts from a fresh bitmap with nothing drawn on it and copies only
          // the listed areas; the other subtypes start from the whole rendered UV image.
          if (oUv.subType == DevModeParser.UV_SUBTYPE_SELECTED_AREA_UV)
            graphics = Graphics.FromImage((Image) uvBitmap);
          else
          {
            graphics = Graphics.FromImage((Image) uvBitmap);
            graphics.DrawImage((Image) outputBitmap, new System.Drawing.Rectangle(0, 0, outputBitmap.Width, outputBitmap.Height));
          }
          for (int i = 0; i < oUv.areaCnt; ++i)
          {
            RECTF uvRect = this.GetUvRect(i, oUv);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int) uvRect.left, (int) uvRect.top, (int) ((double) uvRect.right - (double) uvRect.left), (int) ((double) uvRect.bottom - (double) uvRect.top));
            // Areas whose top or bottom edge is 0 are skipped.
            if (rect.Bottom != 0 && rect.Top != 0)
            {
              if (oUv.subType == DevModeParser.UV_SUBTYPE_SELECTED_AREA_UV)
              {
                // Copies the rendered UV of the area onto the fresh bitmap over a white fill.
                Bitmap areaBitmap = outputBitmap.Clone(rect, outputBitmap.PixelFormat);
                graphics.FillRectangle(Brushes.White, rect);
                graphics.DrawImage((Image) areaBitmap, rect);
              }
              else if (oUv.subType == DevModeParser.UV_SUBTYPE_SELECTED_AREA_BLANK)
                graphics.FillRectangle(Brushes.White, rect);
              graphics.Save();
            }
          }
          MemoryStream memoryStream1 = new MemoryStream();
          // 1-bit output is converted back to monochrome so the layer keeps the same bit depth as
          // the rendered image.
          if (outputBitmap.PixelFormat == PixelFormat.Format1bppIndexed)
            uvBitmap = BitmapExtension.ConvertToMonochromeTiff(uvBitmap);
          uvBitmap.Save((Stream) memoryStream1, ImageFormat.Bmp);
          buffer = memoryStream1.ToArray();
          if (graphics != null)
            graphics.Dispose();
        }
        // Normal-path cleanup; the finally block repeats it only when an exception left the object
        // alive.
        objMotifGraphics.ClearGraphics();
        objMotifGraphics.Dispose();
        objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        return buffer;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
      }
      finally
      {
        if (objMotifGraphics != null)
        {
          objMotifGraphics.ClearGraphics();
          objMotifGraphics.Dispose();
          objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        }
      }
      return (byte[]) null;
    }

    /// <summary>
    /// Picks the security-ID text from the identity cache: the MAC address or the serial number.
    /// Any other text type, custom text included, gives an empty string.
    /// </summary>
    public string GetUvSecurityID(Uv oUv, bool Front)
    {
      string str = "";
      switch (oUv.securityID.textType)
      {
        case DevModeParser.UV_AUTOPRINT_TEXT_MACADDRESS:
          str = PrinterCommunicator.printerIDInfo.mac;
          break;
        case DevModeParser.UV_AUTOPRINT_TEXT_SERIALNUMBER:
          str = PrinterCommunicator.printerIDInfo.serialNumber;
          break;
        case DevModeParser.UV_AUTOPRINT_TEXT_CUSTOMTEXT:
          break;
      }
      return str;
    }

    /// <summary>
    /// Places a text box of size sz in a corner of a fixed-size canvas: 0 is top-left, 1 top-right,
    /// 2 bottom-left and 3 bottom-right. Any other location gives an empty rectangle.
    /// </summary>
    private System.Drawing.Rectangle GetRect(int Location, SizeF sz, int orient)
    {
      int cardWidthPixels = 1006;
      int cardHeightPixels = 640;
      // Orientation 2 uses the wide canvas and every other value the tall one, with width and
      // height swapped.
      if (orient == 2)
      {
        cardWidthPixels = 1006;
        cardHeightPixels = 640;
      }
      else
      {
        cardHeightPixels = 1006;
        cardWidthPixels = 640;
      }
      System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle();
      switch (Location)
      {
        case 0:
          rectangle.X = 25;
          rectangle.Y = 0;
          rectangle.Width = (int) sz.Width;
          rectangle.Height = (int) sz.Height;
          break;
        // For location 1 on the wide canvas with a 200 by 50 text, X is 1006 minus 225 = 781,
        // Width is 982 and Height 49. CreateUvImage then uses 201 by 49.
        case 1:
          rectangle.X = (int) (cardWidthPixels - (sz.Width + 25.0));
          rectangle.Width = cardWidthPixels - 24;
          rectangle.Y = 0;
          rectangle.Height = (int) sz.Height - 1;
          break;
        // Bottom corners set Y to the canvas height minus the text height, and Height to the
        // canvas height minus one.
        case 2:
          rectangle.X = 25;
          rectangle.Y = (int) (cardHeightPixels - (double) sz.Height);
          rectangle.Width = (int) sz.Width + 24;
          rectangle.Height = cardHeightPixels - 1;
          break;
        case 3:
          rectangle.X = (int) (cardWidthPixels - (sz.Width + 25.0));
          rectangle.Width = cardWidthPixels - 24;
          rectangle.Y = (int) (cardHeightPixels - (double) sz.Height);
          rectangle.Height = cardHeightPixels - 1;
          break;
      }
      return rectangle;
    }

    /// <summary>
    /// Renders the inhibit image for pattern and the two UV text types onto a full-card blue-ribbon
    /// canvas. Other types, or a null inhibit image path, give null.
    /// </summary>
    private byte[] CreateInhibitImage(bool front, Inhibit oInhibit, ZMotifDevMode devmode, SideImageInfo imageInfo, ref CommError error)
    {
      ZMTGraphics.ZMotifGraphics objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
      Inhibit inhibit = oInhibit;
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      if (inhibit.type == InhibitType.INHIBIT_NONE)
        return (byte[]) null;
      // Only these three inhibit types produce an image; all others return null with no error.
      if (inhibit.type != InhibitType.INHIBIT_CLEAR_UV_TEXT && inhibit.type != InhibitType.INHIBIT_MATCH_PATTERN_UV_TEXT && inhibit.type != InhibitType.INHIBIT_PATTERN)
        return (byte[]) null;
      if (imageInfo.inhibitImage != null)
      {
        try
        {
          objMotifGraphics = new ZMTGraphics.ZMotifGraphics();
          Image image = Image.FromFile(imageInfo.inhibitImage);
          byte[] ImageInput = this.imageToByteArray(image);
          ZMTGraphics.ZMotifGraphics.ImageOrientationEnum orient = devmode.dm.dmOrientation == (short) 1 ? ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.PORTRAIT : ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.LANDSCAPE;
          ZMTGraphics.ZMotifGraphics.RibbonTypeEnum RibbonType = ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_BLUE;
          objMotifGraphics.InitGraphics(this.cardWidth, this.cardHeight, orient, RibbonType);
          objMotifGraphics.DrawImage(ref ImageInput, ZMTGraphics.ZMotifGraphics.ImagePositionEnum.FULLCARD, image.Width, image.Height, 0.0f);
          int OutputImageLength;
          byte[] bitmap = objMotifGraphics.CreateBitmap(out OutputImageLength);
          objMotifGraphics.ClearGraphics();
          objMotifGraphics.Dispose();
          objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
          return bitmap;
        }
        catch (Exception ex)
        {
          error.description = ex.ToString();
        }
        finally
        {
          if (objMotifGraphics != null)
          {
            objMotifGraphics.ClearGraphics();
            objMotifGraphics.Dispose();
            objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
          }
        }
      }
      return (byte[]) null;
    }

    /// <summary>
    /// Builds a helper layer by filling a rectangle the size of the whole card canvas, with colour
    /// argument -1, on a mono K canvas. It returns that bitmap, or null with error text on failure.
    /// </summary>
    private byte[] CreateYMCKHImage(bool front, ZMotifDevMode devmode, SideImageInfo imageInfo, ref CommError error)
    {
      ZMTGraphics.ZMotifGraphics objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        objMotifGraphics = new ZMTGraphics.ZMotifGraphics();
        ZMTGraphics.ZMotifGraphics.ImageOrientationEnum orient = devmode.dm.dmOrientation == (short) 1 ? ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.PORTRAIT : ZMTGraphics.ZMotifGraphics.ImageOrientationEnum.LANDSCAPE;
        ZMTGraphics.ZMotifGraphics.RibbonTypeEnum RibbonType = ZMTGraphics.ZMotifGraphics.RibbonTypeEnum.RIBBON_MONO_K;
        objMotifGraphics.InitGraphics(this.cardWidth, this.cardHeight, orient, RibbonType);
        objMotifGraphics.DrawFillRectangle(0.0f, 0.0f, (float) this.cardWidth, (float) this.cardHeight, -1);
        int OutputImageLength;
        byte[] bitmap = objMotifGraphics.CreateBitmap(out OutputImageLength);
        objMotifGraphics.ClearGraphics();
        objMotifGraphics.Dispose();
        objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        return bitmap;
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
      }
      finally
      {
        if (objMotifGraphics != null)
        {
          objMotifGraphics.ClearGraphics();
          objMotifGraphics.Dispose();
          objMotifGraphics = (ZMTGraphics.ZMotifGraphics) null;
        }
      }
      return (byte[]) null;
    }

    /// <summary>
    /// Assembles one card side's graphics layers on the job. It picks the colour flags and physical
    /// side, renders the main image, optionally splits out black, then adds the colour and K, UV,
    /// inhibit and helper layers in that order.
    /// </summary>
    private bool BuildSide(bool front, ZMotifDevMode devmode, CardImageInfo imageInfo, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        // Normally the front uses frontColor and the back backColor. When printing the front on
        // the back side with both sides printed, the two are swapped.
        int colorFlags = !devmode.printFrontOnBackSide || devmode.printSide != PrintSide.PRINT_BOTH ? (!front ? (int) devmode.backColor : (int) devmode.frontColor) : (!front ? (int) devmode.frontColor : (int) devmode.backColor);
        // With front-on-back and back-only printing, backColor applies whichever side is being
        // built.
        if (devmode.printFrontOnBackSide && devmode.printSide == PrintSide.PRINT_BACK)
          colorFlags = (int) devmode.backColor;
        SideImageInfo imageInfo1 = !front ? imageInfo.back : imageInfo.front;
        byte[] mainImage = this.BuildMainImage(front, imageInfo1, devmode, colorFlags, ref error);
        byte[] colorImage = (byte[]) null;
        byte[] blackImage = (byte[]) null;
        // Extraction runs only when both bits 1 and 2 are set.
        if ((colorFlags & 3) == 3)
          this.ExtractKImage(ref mainImage, devmode, imageInfo, front, out colorImage, out blackImage, ref error);
        // With both sides printed, the physical side follows front unless front-on-back swaps it;
        // with a single side, it is that side regardless of front.
        SideEnum sidetype = !(devmode.printSide == PrintSide.PRINT_BOTH) ? (!(devmode.printSide == PrintSide.PRINT_FRONT) ? SideEnum.Back : SideEnum.Front) : (!devmode.printFrontOnBackSide ? (!front ? SideEnum.Back : SideEnum.Front) : (!front ? SideEnum.Front : SideEnum.Back));
        KPanel frontPanel = sidetype == SideEnum.Front ? devmode.frontK : devmode.backK;
        Uv frontUv = sidetype == SideEnum.Front ? devmode.frontUv : devmode.backUv;
        if (blackImage != null)
        {
          // With the YMC composite bit, the unsplit main image is the colour layer; otherwise the
          // colour-only image is.
          if ((frontPanel.monoExtraction & DevModeParser.K_EXTRACT_YMC_COMPOSITE) == DevModeParser.K_EXTRACT_YMC_COMPOSITE)
          {
            this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.Color, 0, 0, 0, 16777215, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, mainImage);
            this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.MonoK, 0, 0, 0, 0, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, blackImage);
          }
          else
          {
            this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.Color, 0, 0, 0, 16777215, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, colorImage);
            this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.MonoK, 0, 0, 0, 0, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, blackImage);
          }
        }
        else if ((colorFlags & DevModeParser.PRINT_TYPE_COLOR) == DevModeParser.PRINT_TYPE_COLOR)
          this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.Color, 0, 0, 1, 16777215, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, mainImage);
        else
          this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.MonoK, 0, 0, 1, 0, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, mainImage);
        // The UV, inhibit and helper layers are each added only when their flag bit is set and
        // their builder returns an image.
        if ((colorFlags & DevModeParser.PRINT_TYPE_UV) == DevModeParser.PRINT_TYPE_UV)
        {
          byte[] uvImage = this.CreateUvImage(front, devmode, front ? imageInfo.front : imageInfo.back, ref error);
          if (uvImage != null)
          {
            // Glossy grayscale goes as a GrayUV layer, and every other option as MonoUV.
            if (frontUv.uvOptions != UvOption.UV_Glossy_Finish_Grayscale)
              this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.MonoUV, 0, 0, 0, 0, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, uvImage);
            else
              this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.GrayUV, 0, 0, 0, 16777215, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, uvImage);
          }
        }
        // Inhibit settings come from the physical side.
        if ((colorFlags & DevModeParser.PRINT_TYPE_INHIBIT) == DevModeParser.PRINT_TYPE_INHIBIT)
        {
          Inhibit inhibit = sidetype == SideEnum.Front ? devmode.frontInhibit : devmode.backInhibit;
          if (inhibit.type == InhibitType.INHIBIT_PATTERN)
          {
            byte[] inhibitImage = this.CreateInhibitImage(front, inhibit, devmode, front ? imageInfo.front : imageInfo.back, ref error);
            if (inhibitImage != null)
              this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.Inhibit, 0, 0, 0, 0, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, inhibitImage);
          }
          else if (inhibit.type == InhibitType.INHIBIT_CLEAR_UV_TEXT || inhibit.type == InhibitType.INHIBIT_MATCH_PATTERN_UV_TEXT)
          {
            // The UV-text types take their image from the physical side, while the pattern type
            // takes it from the front argument.
            SideImageInfo i = sidetype == SideEnum.Front ? imageInfo.front : imageInfo.back;
            byte[] inhibitImage = this.CreateInhibitImage(front, inhibit, devmode, i, ref error);
            if (inhibitImage != null)
              this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.Inhibit, 0, 0, 0, 0, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.BMP, inhibitImage);
          }
        }
        // The helper layer is added only for YMCKH media with the helper bit set.
        if (devmode.dm.dmMediaType == (short) MediaType.DMMEDIA_YMCKH && (colorFlags & DevModeParser.PRINT_TYPE_HELPER) == DevModeParser.PRINT_TYPE_HELPER)
        {
          byte[] helperImage = this.CreateYMCKHImage(front, devmode, front ? imageInfo.front : imageInfo.back, ref error);
          if (helperImage != null)
            this.job.BuildGraphicsLayersEx(sidetype, PrintTypeEnum.Helper, 0, 0, 0, 16777215, PanelDirectionEnum.AdvancePanel, PanelCountEnum.OnePanel, 0, false, GraphicTypeEnum.NA, helperImage);
        }
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reads a DWORD value from the printer's key under HKLM\SOFTWARE and returns 0 when the key is
    /// missing. The key is opened for writing, so the call needs write access; a missing value
    /// gives null, and the cast then throws.
    /// </summary>
    private int GetSLESignatureCardType()
    {
      int cardType = 0;
      RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Zebra\\ZXP Series 9 Card Printer", true);
      if (registryKey != null)
      {
        cardType = (int) registryKey.GetValue("SignatureCardType");
        registryKey.Close();
      }
      return cardType;
    }

    /// <summary>
    /// Same registry read as GetSLESignatureCardType, for a different value name, with the same 0
    /// default for a missing key and a throw for a missing value.
    /// </summary>
    private int GetSLE4428CardType()
    {
      int cardType = 0;
      RegistryKey localMachine = Registry.LocalMachine;
      RegistryKey registryKey = localMachine.OpenSubKey("SOFTWARE\\Zebra\\ZXP Series 9 Card Printer", true);
      if (registryKey != null)
      {
        cardType = (int) registryKey.GetValue("SLE4428CardType");
        registryKey.Close();
      }
      return cardType;
    }

    /// <summary>
    /// Sets the canvas size and offsets for the card size. Portrait swaps width with height and
    /// left offset with top offset; for example, ID-1 portrait gives 648 by 1024 with offsets 0,
    /// and the smaller size in portrait gives 578 by 952 with left 31 and top 27.
    /// </summary>
    private void GetCardDimensions(CardSize cardSize, OrientationEnum orientation, ref int cardWidth, ref int cardHeight, ref int leftOffset, ref int topOffset)
    {
      if (cardSize == CardSize.CARD_SIZE_P640I)
      {
        cardWidth = 952;
        cardHeight = 578;
        leftOffset = 27;
        topOffset = 31;
      }
      else
      {
        cardWidth = 1024;
        cardHeight = 648;
        leftOffset = 0;
        topOffset = 0;
      }
      if (orientation != OrientationEnum.Portrait)
        return;
      int originalWidth = cardWidth;
      cardWidth = cardHeight;
      cardHeight = originalWidth;
      int originalLeftOffset = leftOffset;
      leftOffset = topOffset;
      topOffset = originalLeftOffset;
    }

    /// <summary>
    /// Scans a log format such as "%T...|%D1|..." and sets a flag for each field it names. Date and
    /// time codes skip 6 extra characters. %D is followed by a track digit, and %T copies static
    /// text up to the separator.
    /// </summary>
    private void parseJobLog(string Logformat, char szSeperator, ref Configuration_Joblog JobLog)
    {
      int position = 0;
      // The first pass after a token takes the separator from the format itself, replacing the
      // passed one.
      bool separatorTaken = false;
      int length = Logformat.Length;
      char[] charArray = Logformat.ToCharArray(0, Logformat.Length);
      char[] dst = new char[length];
      while (position < length)
      {
        // 37 is the character code of '%', which starts a field code.
        if ((int) charArray[position] == 37)
        {
          ++position;
          if (position < length)
          {
            switch (charArray[position])
            {
              case 'A':
              case 'B':
              case 'Y':
              case 'a':
              case 'b':
              case 'd':
              case 'm':
              case 'y':
                JobLog.Date = true;
                // The jump skips the rest of a date or time group; for example, "%Y:%m:%d|" moves
                // past "%d" to the separator.
                position += 6;
                break;
              case 'H':
              case 'I':
              case 'M':
              case 'S':
                JobLog.Time = true;
                position += 6;
                break;
              // %D reads the next character: 1, 2 or 3 marks that magnetic track, and other digits
              // are ignored.
              case 'D':
                ++position;
                if (position < length)
                {
                  switch (charArray[position])
                  {
                    case '1':
                      JobLog.MagneticTrack1 = true;
                      break;
                    case '2':
                      JobLog.MagneticTrack2 = true;
                      break;
                    case '3':
                      JobLog.MagneticTrack3 = true;
                      break;
                  }
                }
                break;
              case 'P':
                JobLog.IPAddress = true;
                break;
              case 'R':
                ++position;
                if (position < length)
                  JobLog.MagEncoder = true;
                break;
              // For "%TShop|%D1" with '|', StaticTextVal becomes "Shop" and position stops on the
              // 'p', so the step below lands on the separator.
              case 'T':
                JobLog.StaticText = true;
                int val2 = position + 1;
                int index;
                for (index = 0; val2 < length && (int) charArray[val2] != (int) szSeperator; ++val2)
                {
                  dst[index] = charArray[val2];
                  ++index;
                }
                JobLog.StaticTextVal = new string(dst, 0, index);
                position = val2 - 1;
                break;
              case 'U':
                JobLog.UserName = true;
                break;
              case 'Z':
                JobLog.ZMJJobID = true;
                break;
              case 's':
                JobLog.PrinterSerialNo = true;
                break;
            }
          }
        }
        else
        {
          // Plain text is measured against the first separator in the whole format; a run longer
          // than one character sets StaticText.
          int separatorIndex = Array.IndexOf<char>(charArray, szSeperator);
          if (separatorIndex >= 0)
          {
            int literalLength = separatorIndex - position;
            if (literalLength > 1 && !JobLog.StaticText)
            {
              Array.Copy((Array) charArray, position, (Array) dst, 0, literalLength);
              JobLog.StaticText = true;
              position += literalLength - 2;
            }
            else
              --position;
          }
        }
        // After the first field, the step over the separator also reads it; later fields skip two
        // characters.
        if (!separatorTaken)
        {
          ++position;
          if (position < length)
            szSeperator = charArray[position];
          ++position;
          separatorTaken = true;
        }
        else
          position += 2;
      }
    }

    /// <summary>
    /// Parses the devmode log format to decide which fields to write, and, when logging is enabled,
    /// appends one line to a log file under the all-users profile. With logging off only the parse
    /// runs, and the method always returns true.
    /// </summary>
    public bool CreateJobLog(ZMotifDevMode devmode, int nJobId, string Track1 = "", string Track2 = "", string Track3 = "")
    {
      Configuration_Joblog JobLog = new Configuration_Joblog();
      JobLog.EnableLogging = devmode.logEnabled;
      JobLog.createLogEachDay = devmode.createEachDay;
      JobLog.LogFileName = devmode.logFileName;
      JobLog.Seperator = devmode.separatorChar;
      char szSeperator = '|';
      // The parse uses only the first separator character, or '|' when none is set; the line
      // itself is joined with the whole separator string.
      if (devmode.separatorChar.Length > 0)
        szSeperator = devmode.separatorChar[0];
      this.parseJobLog(devmode.logFormat, szSeperator, ref JobLog);
      if (devmode.logEnabled)
      {
        string logLine = string.Empty;
        string logFilePath;
        // A daily log gets a name built from the year, month and day joined by underscores;
        // otherwise devmode.logFileName is used.
        if (JobLog.createLogEachDay)
        {
          logFilePath = "ZXPLog_" + DateTime.Now.ToString("yyyy") + "_" + DateTime.Now.ToString("MM") + "_" + DateTime.Now.ToString("dd");
          logFilePath = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\" + logFilePath;
        }
        else
          logFilePath = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\" + devmode.logFileName;
        // ".log" is appended when missing, so "jobs" becomes "jobs.log".
        if (!logFilePath.EndsWith(".log"))
          logFilePath += ".log";
        // Fields are appended in a fixed order (time, date, serial, static text, IP, tracks, user,
        // job id) regardless of their order in the format.
        if (JobLog.Time)
        {
          DateTime now = DateTime.Now;
          logLine += now.ToString("HH:mm:ss");
          logLine += JobLog.Seperator;
        }
        if (JobLog.Date)
        {
          DateTime date = DateTime.Today.Date;
          logLine += date.ToString("yyyy:MM:dd");
          logLine += JobLog.Seperator;
        }
        if (JobLog.PrinterSerialNo)
        {
          logLine += printerIDInfo.serialNumber;
          logLine += JobLog.Seperator;
        }
        if (JobLog.StaticText)
        {
          logLine += JobLog.StaticTextVal;
          logLine += JobLog.Seperator;
        }
        if (JobLog.IPAddress)
        {
          logLine += printerConfig.network.ipv4Address;
          logLine += JobLog.Seperator;
        }
        if (JobLog.MagneticTrack1)
        {
          logLine += Track1;
          logLine += JobLog.Seperator;
        }
        if (JobLog.MagneticTrack2)
        {
          logLine += Track2;
          logLine += JobLog.Seperator;
        }
        if (JobLog.MagneticTrack3)
        {
          logLine += Track3;
          logLine += JobLog.Seperator;
        }
        if (JobLog.UserName)
        {
          logLine += Environment.UserName;
          logLine += JobLog.Seperator;
        }
        // Only the job-id field ends the line with CRLF, so lines without it are written without a
        // line break.
        if (JobLog.ZMJJobID)
        {
          string jobUuid = "";
          // Polls up to 25 times one second apart, so this can block for about 25 seconds.
          for (int index = 0; index < 25; ++index)
          {
            Thread.Sleep(1000);
            string printingStatus;
            string cardPosition;
            int errorCode;
            int copiesCompleted;
            int copiesRequested;
            string magStatus;
            string contactStatus;
            string contactlessStatus;
            this.job.GetJobStatus(nJobId, out jobUuid, out printingStatus, out cardPosition, out errorCode, out copiesCompleted, out copiesRequested, out magStatus, out contactStatus, out contactlessStatus);
            // Polling stops at the first UUID that differs from the all-zero UUID.
            if (!jobUuid.Equals("00000000-0000-0000-0000-000000000000"))
              break;
          }
          logLine += jobUuid;
          logLine += "\r\n";
        }
        // The line is re-encoded and written through the native log call.
        string Contents = PrinterCommunicator.Utf8ToUtf16(logLine);
        PrinterCommunicator.ZMWSaveLog(logFilePath, Contents);
      }
      return true;
    }

    /// <summary>
    /// Gets the string's bytes in the system default code page, reads those bytes as UTF-8,
    /// converts them to UTF-16, and returns them decoded as a .NET string.
    /// </summary>
    public static string Utf8ToUtf16(string utf8String)
    {
      byte[] bytes = Encoding.Default.GetBytes(utf8String);
      byte[] unicodeBytes = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, bytes);
      Encoding.Unicode.GetString(unicodeBytes);
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append(Encoding.Unicode.GetString(unicodeBytes));
      return Encoding.Unicode.GetString(unicodeBytes);
    }

    /// <summary>
    /// Hands the front and back main image paths to the driver's print call and returns its job id
    /// in JobID. The result is always true.
    /// </summary>
    public bool PrintCard(ZMotifDevMode devmode, CardImageInfo imageInfo, out int JobID, string passkey, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      JobID = 0;
      JobID = ZXPS9Invoke.PrintCard(this.strPrinterDrivername, imageInfo.front.mainImage, imageInfo.back.mainImage);
      return true;
    }

    /// <summary>
    /// Status tokens are matched case-sensitively. "reading" and "mag_read" both map to Mag_Read,
    /// and anything unlisted maps to Unknown.
    /// </summary>
    public JobStatusEnum StringToJobStatus(ref string jobStatusText)
    {
      switch (jobStatusText)
      {
        case "at_station":
          return JobStatusEnum.At_Station;
        case "black":
          return JobStatusEnum.Black;
        case "cancelled_by_error":
          return JobStatusEnum.Cancel_By_Error;
        case "cancelled_by_user":
          return JobStatusEnum.Cancel_By_User;
        case "clear":
          return JobStatusEnum.Clear;
        case "cleaning_up":
          return JobStatusEnum.Cleaning_Up;
        case "cyan":
          return JobStatusEnum.Cyan;
        case "done_error":
          return JobStatusEnum.Done_Error;
        case "done_ok":
          return JobStatusEnum.Done_Ok;
        case "in_progress":
          return JobStatusEnum.In_Progress;
        case "initializing":
          return JobStatusEnum.Initializing;
        case "magenta":
          return JobStatusEnum.Magenta;
        case "mag_retrace":
          return JobStatusEnum.Mag_Retrace;
        case "mag_write":
          return JobStatusEnum.Mag_Write;
        case "no":
          return JobStatusEnum.No;
        case "paused":
          return JobStatusEnum.Paused;
        case "pausing":
          return JobStatusEnum.Pausing;
        case "parsed":
          return JobStatusEnum.Parsed;
        case "read_error":
          return JobStatusEnum.Mag_Read_Error;
        case "read_ein_error":
          return JobStatusEnum.Mag_Read_Ein_Error;
        case "reading":
        case "mag_read":
          return JobStatusEnum.Mag_Read;
        case "receive_error":
          return JobStatusEnum.Receive_Error;
        case "receive_ok":
          return JobStatusEnum.Receive_Ok;
        case "receive_offline":
          return JobStatusEnum.Receive_Offline;
        case "receiving":
          return JobStatusEnum.Receiving;
        case "retrace_error":
          return JobStatusEnum.Mag_Retrace_Error;
        case "write_error":
          return JobStatusEnum.Mag_Write_Error;
        case "yellow":
          return JobStatusEnum.Yellow;
        case "yes":
          return JobStatusEnum.Yes;
        case "encoding":
          return JobStatusEnum.Mag_Encoding;
        case "verifying":
          return JobStatusEnum.Mag_Verifying;
        default:
          return JobStatusEnum.Unknown;
      }
    }

    /// <summary>
    /// Reads the extended job status for an action id. Each of the five status strings is mapped
    /// through StringToJobStatus, so unknown text in any of them becomes Unknown.
    /// </summary>
    public bool GetJobStatus(int actionID, ref JobStatus jobStatus, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        string printingStatusText = "";
        string cardPositionText = "";
        string magStatusText = "";
        string contactStatusText = "";
        string contactlessStatusText = "";
        this.job.GetJobStatusEx(actionID, out jobStatus.jobUuid, out jobStatus.readyForNextJob, out printingStatusText, out cardPositionText, out jobStatus.errorCode, out jobStatus.copiesCompleted, out jobStatus.copiesRequested, out magStatusText, out contactStatusText, out contactlessStatusText);
        jobStatus.printingStatus = this.StringToJobStatus(ref printingStatusText);
        jobStatus.cardPosition = this.StringToJobStatus(ref cardPositionText);
        jobStatus.magStatus = this.StringToJobStatus(ref magStatusText);
        jobStatus.contactStatus = this.StringToJobStatus(ref contactStatusText);
        jobStatus.contactlessStatus = this.StringToJobStatus(ref contactlessStatusText);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Configures the job for a stripe read, then reads the three tracks with the OCP-only data
    /// source. Configuration errors go into error but do not stop the read.
    /// </summary>
    public bool ReadMagData(ZMotifDevMode devmode, out string track1, out string track2, out string track3, string PassKey, out int actionID, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      track1 = "";
      track2 = "";
      track3 = "";
      actionID = 0;
      try
      {
        this.ConfigureMagJob(devmode, PassKey, ref error);
        this.job.ReadMagData(DataSourceEnum.OCPOnly, out track1, out track2, out track3, out actionID);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Configures job control and magnetic settings for a stripe read or write, on the back side.
    /// </summary>
    private void ConfigureMagJob(ZMotifDevMode devmode, string PassKey, ref CommError error)
    {
      OrientationEnum orientation = devmode.dm.dmOrientation == (short) 2 ? OrientationEnum.Landscape : OrientationEnum.Portrait;
      CardSize cardSize = devmode.dm.dmPaperSize == (short) 0 ? CardSize.CARD_SIZE_P640I : CardSize.CARD_SIZE_ID1;
      this.GetCardDimensions(cardSize, orientation, ref this.cardWidth, ref this.cardHeight, ref this.leftOffset, ref this.topOffset);
      this.InitializeJobControlSettings(devmode, PassKey, ref error);
      // The encoding type, coercivity and verification are set as properties and then again
      // through MagConfiguration for the back side.
      this.job.JobControl.MagEncodingType = devmode.magData.magEncodeType;
      this.job.JobControl.MagCoercivity = devmode.magData.magEncodeCoercivity;
      this.job.JobControl.MagVerification = devmode.magData.MagVerifyRequired;
      this.job.JobControl.MagConfiguration(SideEnum.Back, devmode.magData.magEncodeCoercivity, devmode.magData.magEncodeType, devmode.magData.trackAttributes1.trackDataFormat, devmode.magData.trackAttributes2.trackDataFormat, devmode.magData.trackAttributes3.trackDataFormat, devmode.magData.MagVerifyRequired);
    }

    /// <summary>
    /// Configures the job as ReadMagData does, then writes the tracks to the stripe.
    /// </summary>
    public bool WriteMagData(ZMotifDevMode devmode, string track1, string track2, string track3, string PassKey, out int actionID, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      actionID = 0;
      try
      {
        // Uses the same card geometry, job control and magnetic settings as a read.
        this.ConfigureMagJob(devmode, PassKey, ref error);
        this.job.WriteMagData(DataSourceEnum.OCPOnly, track1, track2, track3, out actionID);
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Lists discovered printers and appends them to printers without clearing it. A Job is created
    /// when none exists, so this works before Open.
    /// </summary>
    public bool GetPrinterList(ref List<PrinterDiscoveryInformation> printers, ref CommError error)
    {
      error.description = "";
      error.errorCode = CommErrorCodes.COMM_OK;
      try
      {
        if (this.job == null)
          this.job = new Job();
        object printerList;
        this.job.GetPrinters(ConnectionTypeEnum.All, out printerList);
        if (printerList != null)
        {
          Array array = (Array) printerList;
          for (int index = 0; index < array.GetLength(0); ++index)
          {
            string str = (string) array.GetValue(index);
            int commaIndex = str.IndexOf(',');
            if (commaIndex >= 0)
            {
              string serialNo = str.Substring(0, commaIndex);
              string input = str.Substring(commaIndex + 2);
              int length = input.IndexOf(':');
              printers.Add(new PrinterDiscoveryInformation()
              {
                connectionType = ConnectionTypeEnum.Ethernet.ToString(),
                serialNumber = serialNo,
                ipAddress = length < 0 ? input : input.Substring(0, length)
              });
            }
            else
              printers.Add(new PrinterDiscoveryInformation()
              {
                connectionType = ConnectionTypeEnum.USB.ToString(),
                serialNumber = str,
                ipAddress = ""
              });
          }
        }
      }
      catch (Exception ex)
      {
        error.description = ex.ToString();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Reprints the last card once through the job.
    /// </summary>
    public void ReprintlastCard()
    {
      this.job.JobReprint(1);
    }

    /// <summary>
    /// Enables or disables the door sensor through the driver by driver name.
    /// </summary>
    public bool SetDoorSensor(string serial, bool State)
    {
      ZXPS9Invoke.EnableDoorSensor(this.strPrinterDrivername, State);
      return true;
    }

    public bool SetDoorSensor(bool State)
    {
      ZXPS9Invoke.EnableDoorSensor(this.strPrinterDrivername, State);
      return true;
    }

    /// <summary>
    /// Enables or disables card feeding through the driver.
    /// </summary>
    public bool EnableCardFeed(bool State)
    {
      ZXPS9Invoke.EnableCardFeed(this.strPrinterDrivername, State);
      return true;
    }

    /// <summary>
    /// Returns the two PC/SC reader names when the lookup reports no error message, and an empty
    /// list otherwise.
    /// </summary>
    public ArrayList GetSmartcardReaderList()
    {
      ArrayList arrayList = new ArrayList();
      string strInReader1 = string.Empty;
      string strInReader2 = string.Empty;
      string strErrorMessage = "";
      WinSCard.GetPCSCReaders(ref strInReader1, ref strInReader2, ref strErrorMessage);
      if (strErrorMessage == "")
      {
        arrayList.Add(strInReader1);
        arrayList.Add(strInReader2);
      }
      return arrayList;
    }

    /// <summary>
    /// Contactless readers return a handle through objContactLess, and a zero handle means not
    /// connected. Readers named "ACS CCID USB Reader" go through the ACR38 path, which reports
    /// its connect result. Other contact readers need both a handle and a
    /// connect result of 0.
    /// </summary>
    public SmartCardConnectStatus ConnectCard(SmartCardInfo sCInfo)
    {
      // Starts non-zero so a contact reader with no handle is not treated as connected.
      uint connectResult = 1;
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      if (!sCInfo.bContact)
      {
        this.hContactLess = this.objContactLess.GetContactLessHandle(sCInfo.strReaderName);
        if (this.hContactLess != IntPtr.Zero)
          cardConnectStatus.bCardConnect = true;
        else
          cardConnectStatus.bCardConnect = false;
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactLess.DisplayStatus());
      }
      else if (sCInfo.strReaderName.Contains("ACS CCID USB Reader"))
      {
        // The ACR38 path reports the connect result directly.
        cardConnectStatus.bCardConnect = this.objACR38.SCConnect(sCInfo.strReaderName, sCInfo.strCardType);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objACR38.DisplayStatus());
      }
      else
      {
        // A zero handle here leaves bCardConnect false and skips the connect call.
        this.hSCard = this.objContactReader.GetReaderHandle(sCInfo.strReaderName, sCInfo.strCardType);
        if (this.hSCard != IntPtr.Zero)
        {
          connectResult = this.objContactReader.ContactCardConnect(this.hSCard, sCInfo.strReaderName);
          if (connectResult == 0U)
            cardConnectStatus.bCardConnect = true;
          else
            cardConnectStatus.bCardConnect = false;
        }
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactReader.DisplayStatus());
      }
      return cardConnectStatus;
    }

    /// <summary>
    /// Disconnects the reader for the card kind, reporting failure when its handle is zero.
    /// </summary>
    public SmartCardConnectStatus Disconnect(SmartCardInfo sCInfo)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      if (sCInfo.bContact)
      {
        if (IntPtr.Zero != this.hSCard)
        {
          this.objContactReader.CardReaderDisconnect(this.hSCard, this.hEncoderContext);
        }
        else
        {
          cardConnectStatus.strCardStatusMessage = this.AddData("Reader Could not be disconnected");
          cardConnectStatus.bCardConnect = true;
          return cardConnectStatus;
        }
      }
      else if (IntPtr.Zero != this.hContactLess)
      {
        this.objContactLess.Disconnect(this.hEncoderContext, this.hContactLess);
      }
      else
      {
        cardConnectStatus.bCardConnect = true;
        cardConnectStatus.strCardStatusMessage = this.AddData("Reader Could not be disconnected");
        return cardConnectStatus;
      }
      // A successful disconnect reports bCardConnect false with a success message.
      cardConnectStatus.bCardConnect = false;
      cardConnectStatus.strCardStatusMessage = this.AddData("\tSmart card is successfully disconnected");
      return cardConnectStatus;
    }

    /// <summary>
    /// Sets up a smart-card-only job, then polls once a second until the card position reads
    /// "smart_encode", and only then connects the reader. A job that ends or is cancelled first is
    /// reported with its status. Contact cards are configured as Contact and all others as MIFARE.
    /// </summary>
    public SmartCardConnectStatus FeedCard(ZMotifDevMode devmode, SmartCardInfo sCInfo, string Passkey)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      CommError error = new CommError();
      // A null job means Open has not run, so no job is started.
      if (this.job == null)
      {
        cardConnectStatus.strCardStatusMessage = this.AddData("Printer is not connected");
        return cardConnectStatus;
      }
      OrientationEnum orientation = devmode.dm.dmOrientation == (short) 2 ? OrientationEnum.Landscape : OrientationEnum.Portrait;
      CardSize cardSize = devmode.dm.dmPaperSize == (short) 0 ? CardSize.CARD_SIZE_P640I : CardSize.CARD_SIZE_ID1;
      // Card geometry and job control must be set before the smart-card job starts.
      this.GetCardDimensions(cardSize, orientation, ref this.cardWidth, ref this.cardHeight, ref this.leftOffset, ref this.topOffset);
      this.InitializeJobControlSettings(devmode, Passkey, ref error);
      if (sCInfo.bContact)
        this.job.JobControl.SmartCardConfiguration(SideEnum.Front, SmartCardTypeEnum.Contact, true);
      else
        this.job.JobControl.SmartCardConfiguration(SideEnum.Front, SmartCardTypeEnum.MIFARE, true);
      if (Passkey != null && Passkey.Length != 0)
        this.job.JobControl.PassPhrase = Passkey;
      // Starts a smart-card-only job whose action id is polled below.
      this.job.SmartCardDataOnly(1, out this.nActionID);
      string cardPosition;
      string printingStatus;
      // The loop has no limit on its iterations.
      do
      {
        Thread.Sleep(1000);
        string jobUuid;
        int errorCode;
        int copiesCompleted;
        int copiesRequested;
        string magStatus;
        string contactStatus;
        string contactlessStatus;
        this.job.GetJobStatus(this.nActionID, out jobUuid, out printingStatus, out cardPosition, out errorCode, out copiesCompleted, out copiesRequested, out magStatus, out contactStatus, out contactlessStatus);
      }
      while (cardPosition.CompareTo("smart_encode") != 0 && !printingStatus.StartsWith("done") && !printingStatus.StartsWith("cancelled"));
      // A job that ends or is cancelled before reaching the encode position returns its printing
      // status.
      if (cardPosition.CompareTo("smart_encode") != 0)
      {
        cardConnectStatus.strCardStatusMessage = this.AddData("\tCard did not reach the encode position: " + printingStatus);
        return cardConnectStatus;
      }
      // Connects only after the card reached the encode position.
      cardConnectStatus = this.ConnectCard(sCInfo);
      return cardConnectStatus;
    }

    /// <summary>
    /// Prefixes the current time, in the current culture's format, and appends CRLF.
    /// </summary>
    public string AddData(string strCmds)
    {
      string empty = string.Empty;
      string str = DateTime.Now.ToString();
      string input = empty + str + strCmds;
      return input + "\r\n";
    }

    /// <summary>
    /// Disconnects first, then ejects the card through the driver; the eject result is not checked.
    /// </summary>
    public SmartCardConnectStatus EjectCard(SmartCardInfo sCInfo)
    {
      SmartCardConnectStatus cardConnectStatus = this.Disconnect(sCInfo);
      ZXPS9Invoke.EjectCard(this.strPrinterDrivername, 1);
      return cardConnectStatus;
    }

    /// <summary>
    /// Writes data to the connected card. Contact cards do not pass a length, while contactless
    /// cards pass nDataLength.
    /// </summary>
    public SmartCardConnectStatus WriteData(SmartCardInfo sCInfo)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      uint nAddress = sCInfo.nAddress;
      int nDataLength = sCInfo.nDataLength;
      if (sCInfo.bContact)
      {
        if (IntPtr.Zero == this.hSCard)
        {
          cardConnectStatus.strCardStatusMessage = this.AddData("\tNo Smart Card is Connected");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tPrinter Should be in Online");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tCard should be moved to the contact position");
          return cardConnectStatus;
        }
        // The write status comes from the reader's DisplayStatus.
        this.objContactReader.SCWriteData(this.hSCard, nAddress, sCInfo.strWriteData, sCInfo.strPin, sCInfo.nPinLength);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactReader.DisplayStatus());
      }
      else
      {
        if (IntPtr.Zero == this.hContactLess)
        {
          cardConnectStatus.strCardStatusMessage = this.AddData("\tNo Smart Card is Connected");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tPrinter Should be in Online");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tCard should be moved to the contact position");
          return cardConnectStatus;
        }
        // The contactless write passes the data length with the address, data and key.
        this.objContactLess.ContactLessWriteData(this.hContactLess, nAddress, sCInfo.strWriteData, nDataLength, sCInfo.strPin, sCInfo.nPinLength);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactLess.DisplayStatus());
      }
      return cardConnectStatus;
    }

    /// <summary>
    /// Reads data from the connected card in the format given by nOutputHexFormat.
    /// </summary>
    public SmartCardConnectStatus ReadData(SmartCardInfo sCInfo, int nOutputHexFormat)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      uint nAddress = sCInfo.nAddress;
      int nDataLength = sCInfo.nDataLength;
      // A zero length is rejected before the handle check.
      if (nDataLength == 0)
      {
        cardConnectStatus.strCardStatusMessage = this.AddData("\tFailed to Read and Length should be more than zero");
        return cardConnectStatus;
      }
      string str;
      if (sCInfo.bContact)
      {
        if (IntPtr.Zero == this.hSCard)
        {
          cardConnectStatus.strCardStatusMessage = this.AddData("\tNo Smart Card is Connected");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tPrinter Should be in Online");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tCard should be moved to the contact position");
          return cardConnectStatus;
        }
        str = this.objContactReader.SCReadData(this.hSCard, nAddress, nDataLength, sCInfo.strPin, sCInfo.nPinLength, nOutputHexFormat);
      }
      else
      {
        if (IntPtr.Zero == this.hContactLess)
        {
          cardConnectStatus.strCardStatusMessage = this.AddData("\tNo Smart Card is Connected");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tPrinter Should be in Online");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tCard should be moved to the contact position");
          return cardConnectStatus;
        }
        str = this.objContactLess.ContactLessReadData(this.hContactLess, nAddress, nDataLength, sCInfo.strPin, sCInfo.nPinLength, nOutputHexFormat);
      }
      // An empty result reports "No Data to Read".
      if (str == "" || str.Length == 0)
      {
        cardConnectStatus.strCardStatusMessage = this.AddData("\tNo Data to Read");
        return cardConnectStatus;
      }
      cardConnectStatus.strCardStatusMessage = this.AddData(str);
      return cardConnectStatus;
    }

    /// <summary>
    /// Reads the ATR through the contact reader object, using the handle for the card kind.
    /// </summary>
    public SmartCardConnectStatus GetATR(SmartCardInfo sCInfo)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      if (sCInfo.bContact)
        this.objContactReader.GetATR(this.hSCard);
      else
        this.objContactReader.GetATR(this.hContactLess);
      cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactReader.DisplayStatus());
      return cardConnectStatus;
    }

    /// <summary>
    /// Changes the PIN for contact cards only; for contactless cards the status stays empty.
    /// </summary>
    public SmartCardConnectStatus SetNewPin(SmartCardInfo sCInfo, string strNewPin, int nNewPinLength)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      uint nAddress = sCInfo.nAddress;
      int nDataLength = sCInfo.nDataLength;
      if (sCInfo.bContact)
      {
        this.objContactReader.SetNewPin(this.hSCard, nAddress, nDataLength, sCInfo.strPin, sCInfo.nPinLength, strNewPin, nNewPinLength);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactReader.DisplayStatus());
      }
      return cardConnectStatus;
    }

    /// <summary>
    /// Sets the PIN for contact cards, or for contactless cards passes the PIN text as the key.
    /// </summary>
    public SmartCardConnectStatus SetPin(SmartCardInfo sCInfo)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      if (sCInfo.bContact)
      {
        this.objContactReader.SetPin(this.hSCard, sCInfo.strPin, sCInfo.nPinLength);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactReader.DisplayStatus());
      }
      else
      {
        // For contactless cards the PIN text is used as the key.
        this.objContactLess.SetKey(this.hContactLess, sCInfo.strPin, sCInfo.nPinLength);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactLess.DisplayStatus());
      }
      return cardConnectStatus;
    }

    /// <summary>
    /// Writes raw data to the connected card; contactless writes pass the data length, and contact
    /// writes do not.
    /// </summary>
    public SmartCardConnectStatus WriteRawData(SmartCardInfo sCInfo)
    {
      SmartCardConnectStatus cardConnectStatus = new SmartCardConnectStatus();
      uint nAddress = sCInfo.nAddress;
      int nDataLength = sCInfo.nDataLength;
      if (sCInfo.bContact)
      {
        if (IntPtr.Zero == this.hSCard)
        {
          cardConnectStatus.strCardStatusMessage = this.AddData("\tNo Smart Card is Connected");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tPrinter Should be in Online");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tCard should be moved to the contact position");
          return cardConnectStatus;
        }
        this.objContactReader.SCWriteRawData(this.hSCard, nAddress, sCInfo.strWriteData, sCInfo.strPin, sCInfo.nPinLength);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactReader.DisplayStatus());
      }
      else
      {
        if (IntPtr.Zero == this.hContactLess)
        {
          cardConnectStatus.strCardStatusMessage = this.AddData("\tNo Smart Card is Connected");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tPrinter Should be in Online");
          cardConnectStatus.strCardStatusMessage = this.AddData("\tCard should be moved to the contact position");
          return cardConnectStatus;
        }
        this.objContactLess.ContactLessWriteRawData(this.hContactLess, nAddress, sCInfo.strWriteData, nDataLength, sCInfo.strPin, sCInfo.nPinLength);
        cardConnectStatus.strCardStatusMessage = this.AddData(this.objContactLess.DisplayStatus());
      }
      return cardConnectStatus;
    }
  }
}
