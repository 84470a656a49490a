using System;
using System.Linq;
using Zebra.Printing.ZMJXML;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Zebra.Printing.Communication
{
    //Callback for completed requests
    public delegate void completionCallBack(ref CommRequest request);

    /// <summary>
    /// Four Int32 edge coordinates, not an origin with a width and height; width is right minus
    /// left, e.g. left 10 and right 110 gives 100.
    /// </summary>
    public struct Rect
    {
        public Int32 left;
        public Int32 top;
        public Int32 right;
        public Int32 bottom;
    };
    
    /// <summary>
    /// Enumerations
    /// </summary>
    public enum CommRequestType
    {
        /// <summary>
        /// Each member selects one kind of request; values are implicit and positional, so
        /// reordering or inserting members shifts the numbers of every member after it.
        /// </summary>
        CleanCommand,
        GetPrintersInformation,
        GetSensorInformation,
        GetPrinterSettings,
        SetPrinterSettings,
        SetCleanPrinter,
        SetCleanLaminator,
        GetLaminatorAdjustments,
        SetLaminatorTempOffsets,
        SetLaminatorSpeedOffset,
        SetLaminatorMargins,
        RestoreLaminatorDefaults,
        WriteLaminatorSettingsToEEPROM,
        ReadLaminatorSettingsFromEEPROM,
        PrintCard,
        GetJobStatus,
        MagEncodeCard,
        ReadMagData,
        GetPrinterList,
        GetPrinterStatus,
        GetPrinterLog,
        SavePrinterSettings,
        UploadFirmware,
        UpdateLUT,
        ReprintLastCard,
        ScanAccessPoints,
        SetWirelessConnect,
        GetConfiguration,
        GetCapabilities,
        GetDashboardInformation,
        GetprinterConfiguration,
        SetWiredNetwork,
        SetFirmwareSettings,
        GetConfigurationXML,
        GetConfigurationStructure,
        GetPrinterSettingInformation,
        GetCardXML,
        SaveCardXML,
        GetAdvancedSettings,
        GetToolSettings,
        SetPowerAdjustments,
        SetMechanicalAdjustments,
        SetColorAdjustments,
        SetBlackIntensity,
        EncodeMagData,
        GetCleanPrinterAndLaminator,
        SetPassKey,
        GetPasskeyEnabled,
        SecureAction,
        SetActionValue,
        GetLUT,
        SaveLamAll,
        // Names the toolbox pages use for the members above (same values).
        MP422_SET_ROLLER_TEMP_ADJUSMENTS = SetLaminatorTempOffsets,
        MP422_SET_LAMINATOR_SPEED_ADJUSTMENTS = SetLaminatorSpeedOffset,
        MP422_SET_MARGIN_PATCH_PLACEMENT = SetLaminatorMargins,
        MP422_SET_SAVE_SETTINGS = SaveLamAll,
        SetBlackOptimization = SetBlackIntensity,
        PREF_MF_REQUEST_CURRENT_SETTINGS = GetPrinterSettingInformation,
        PREF_MF_PRODUCE_CARD_SETTINGS_XML = GetConfigurationXML,
        PREF_MF_INJECT_CARD_SETTINGS = GetConfigurationStructure,
        PREF_MF_PRODUCE_SETTINGS = SaveCardXML,
    };

    public enum DMFlags
    {
        /// <summary>
        /// DMFlags values are bit masks meant to be OR-ed into one flags word; single-bit members
        /// are tested with a bitwise AND against this value.
        /// </summary>
        MagEncodeEnabled = 0x01,
        MagVerifyRequired = 0x02,
        EncryptionEnabled = 0x04,
        AuthenticationEnabled = 0x08,
        EraseCardImmediaely = 0x10,
        MagReadEnabled = 0x20,
        /// <summary>
        /// ErrorControl spans two bits (0x40 and 0x80), so it holds a small field rather than an
        /// on/off switch; mask with 0xC0 and shift right by 6 to read values 0 to 3, e.g. flags
        /// 0x80 gives 2.
        /// </summary>
        ErrorControl = 0xC0,
        /// <summary>
        /// EinRequired also spans two bits (0x100 and 0x200); mask with 0x300 and shift right by 8
        /// to get its value, e.g. 0x200 gives 2.
        /// </summary>
        EinRequired = 0x300,
        /// <summary>
        /// The remaining members each occupy a single bit above the two multi-bit fields, so no two
        /// masks overlap and each can be set or cleared without disturbing the others.
        /// </summary>
        MagStripeLocation = 0x400,
        FrontRotation = 0x800,
        BackRotation = 0x1000,           // Page rotated 180 degrees in BACK operations.
        LogEnabled = 0x2000,             // Enable/disable call log for each job.
        CreateEachDay = 0x4000,          // Enable one log file per day 
        Contact = 0x8000,            					// Card manually inserted in contact slot
    }
    
    public enum CleanType
    {
        SideCardPath,
        FrontCardPath,
        HeaterRollers,
        LaminatorCardpath,
        LaminatorRollers,
        LaminatorOven,
        // Names the toolbox pages use for the members above (same values).
        CardFeed = SideCardPath, FrontCardFeed = FrontCardPath, Heater = HeaterRollers,
        LaminatorCardFeed = LaminatorCardpath, LaminatorRoller = LaminatorRollers,
        clean_side = SideCardPath, clean_front = FrontCardPath, clean_heater = HeaterRollers,
        clean_lam_side = LaminatorCardpath, clean_lam_rollers = LaminatorRollers, clean_lam_oven = LaminatorOven
    }

    /// <summary>
    /// This enum mixes job phases, card positions, color panels, yes/no answers and per-operation
    /// results; JobStatus uses different subsets of it for its different fields.
    /// </summary>
    public enum JobStatusEnum
    {
        Initializing,
        Receiving,
        Receive_Ok,
        Receive_Error,
        Receive_Offline,
        Parsed,
        In_Progress,
        Done_Ok,
        Done_Error,
        Cancel_By_User,
        Cancel_By_Error,
        Cleaning_Up,
        Yes,
        No,
        Yellow,
        Magenta,
        Cyan,
        Black,
        Clear,
        Mag_Encoding,
        Mag_Write,
        Mag_Write_Error,
        Mag_Retrace,
        Mag_Retrace_Error,
        Mag_Read,
        Mag_Read_Error,
        Mag_Read_Ein_Error,
        Mag_Verifying,
        At_Station,
        Smart_Encode_Error,
        Contact_Error,
        Contactless_Error,
        Read_Error,
        Read_Ein_Error,
        Write_Error,
        Retrace_Error,
        Not_In_Printer,
        Feeding,
        In_Process,
        Ejecting_Eject,
        Ejecting_Reject,
        Ejecting_Feeder,
        Held,
        Transfer_Wait,
        Transferring,
        Waiting_Printer,
        Printing,
        Laminate,
        Laminate_Insert,
        Laminating,
        Pausing,
        Paused,
        /// <summary>
        /// Unknown is the last value here as well; a default-initialized JobStatusEnum reads as
        /// Initializing (0), not Unknown.
        /// </summary>
        Unknown,
        // Names the print-status dialog uses for the members above (same values).
        eInitializingPrinter = Initializing, eReceiving = Receiving, eReceiveOK = Receive_Ok, eReceiveError = Receive_Error,
        eOffline = Receive_Offline, eParsed = Parsed, ePrintingInProgress = In_Progress, eDone = Done_Ok, eDoneError = Done_Error,
        eCancelByUser = Cancel_By_User, eCancelByError = Cancel_By_Error, eCleaningUp = Cleaning_Up, eYes = Yes, eNo = No,
        eYellow = Yellow, eMagenta = Magenta, eCyan = Cyan, eBlack = Black, eClear = Clear,
        eMagneticEncoding = Mag_Encoding, eMagWrite = Mag_Write, eMagWriteError = Mag_Write_Error, eMagRetrace = Mag_Retrace,
        eMagRetraceError = Mag_Retrace_Error, eMagRead = Mag_Read, eMagReadError = Mag_Read_Error,
        eMagReadEinError = Mag_Read_Ein_Error, eMagVerifying = Mag_Verifying, eAtStation = At_Station,
        eSmartEncoderError = Smart_Encode_Error, eContactError = Contact_Error, eContactlessError = Contactless_Error,
        eReadError = Read_Error, eReadEinError = Read_Ein_Error, eWriteError = Write_Error, eRetraceError = Retrace_Error,
        eNotInPrinter = Not_In_Printer, eFeeding = Feeding, ePrintingInProcess = In_Process, eEjecting = Ejecting_Eject,
        eHeld = Held, eTransferWait = Transfer_Wait, eTransfering = Transferring, eWaitingPrinter = Waiting_Printer,
        ePrinting = Printing, eLaminate = Laminate, eLaminateInsert = Laminate_Insert, eLaminating = Laminating,
        ePausing = Pausing, ePaused = Paused, eUnknown = Unknown,
    }

    public enum OverlayOption
    {
        /// <summary>
        /// Only the first member has an explicit value; the others follow in declaration order from
        /// 1, so inserting or reordering members changes the numbers of every later one.
        /// </summary>
        OVERLAY_TYPE_NONE = 0,
        OVERLAY_TYPE_FULL,
        OVERLAY_TYPE_SELECTED_AREA_BLANK,
        OVERLAY_TYPE_SELECTED_AREA_OVERLAY,
        OVERLAY_TYPE_BITMAP,
        OVERLAY_TYPE_SMARTCARD_ISO,
        OVERLAY_TYPE_SMARTCARD_AFNOR,
        OVERLAY_TYPE_MAGSTRIPE,
    }

    public enum KPanelOption
    {
        /// <summary>
        /// KPanelOption values are single bits and may be combined, e.g. text plus graphics is
        /// 0x03; K_EXTRACT_NONE is zero, so it can only be checked by equality, never by a bitwise
        /// test.
        /// </summary>
        K_EXTRACT_NONE	= 0,					// No text, graphic, image overlay on Black panel
        K_EXTRACT_TEXT	= 0x01,					// Text overlay on Black panel
        K_EXTRACT_GRAPHICS	= 0x02,				// Graphics overlay on Black panel
        K_EXTRACT_MONO_BITMAPS	= 0x04,			// Only monochrome bitmaps are overlaied on Black panel
        K_EXTRACT_COLOR_BITMAPS	= 0x08,			// All bitmaps are overlayed in Black panel
    }

    public enum ZMPrinterStatus
    {
        /// <summary>
        /// Values are implicit and run from 0 in declaration order, so new states must go at the
        /// end to keep existing numbers stable; UNKNOWN is kept last.
        /// </summary>
        PRINTER_STATUS_INITIALIZING,                      //!< printer is initializing
        PRINTER_STATUS_IDLE,                              //!< printer is ready for next print job
        PRINTER_STATUS_XFER_ROLLERS_HEATING,              //!< printer is heating transfer rollers
        PRINTER_STATUS_STANDBY,                           //!< job is waiting in the queue for printer to start printing
        PRINTER_STATUS_PRINTING,                          //!< printer is feeding the card all the way in until it is ready for printing
        PRINTER_STATUS_ALARM_HANDLING,                    //!- alarm is detected while the printer checks printer status.
        PRINTER_STATUS_OFFLINE,       //!- alarm is detected, the job request is cancelled. 
        PRINTER_STATUS_CANCELING,      //!- cancel print job
        PRINTER_STATUS_TEMP_OUT_OF_RANGE,                 //!< transfer roller(s) temperature is out of rage
        PRINTER_STATUS_MAG_OPS,        //!< Other magnetic operations is performed e.g. read mag 
        PRINTER_STATUS_CONTACT_OPS,    //!< Contact encoded operation is being performed   
        PRINTER_STATUS_CONTACTLESS_OPS,       //!< Contactless encoder operation is being performed
        PRINTER_STATUS_CONFIG_DATA,    //!< configuration information is being read are written to flash
        PRINTER_STATUS_JOB_DATA,       //!< downloading job information  such as djets
        PRINTER_STATUS_DIAGNOSTIC_MODE, // !<currently in diagnostic mode
        PRINTER_STATUS_XFER_ROLLERS_COOLING,              //!< printer is cooling transfer rollers
        PRINTER_STATUS_INSERT_CARD,                       //!< printer is ready for contact station card insert
        PRINTER_STATUS_PRINTING_HEATING,                  //!< printer is heating print head
        PRINTER_STATUS_PRINTING_COOLING,                  //!< printer is cooling print head
        PRINTER_STATE_LAMINATING,                         //!< lamianting card
        PRINTER_STATE_LAMINATING_HEATING,                 //!< laminator is heating or cooling
        PRINTER_STATE_PAUSING,
        PRINTER_STATE_PAUSED,                             //!< laminator job paused
        /// <summary>
        /// As the last member, UNKNOWN has the highest value in this enum and is returned for
        /// states that do not map to any earlier member.
        /// </summary>
        PRINTER_STATE_UNKNOWN,	        //!< this is last as a placeholder. Also used to indicate
        // Status names the calibration, cleaning and diagnostic windows wait for, each set to the
        // state GetPrinterStatus reports for it; the alarm itself is in ZMGeneralStatus.error.
        ready = PRINTER_STATUS_IDLE, calibrate = PRINTER_STATUS_IDLE, sensorParked = PRINTER_STATUS_IDLE,
        ZMPrinterStatusOK = PRINTER_STATUS_IDLE, paused = PRINTER_STATE_PAUSED, hold = PRINTER_STATE_PAUSED,
        error = PRINTER_STATUS_ALARM_HANDLING, out_of_ribbon = PRINTER_STATUS_ALARM_HANDLING,
        hopperEmpty = PRINTER_STATUS_ALARM_HANDLING, ZMPrinterStatusDoorOpen = PRINTER_STATUS_ALARM_HANDLING,
        ZMPrinterStatusCardMisfeed = PRINTER_STATUS_ALARM_HANDLING,
        ZMPrinterStatusMotorOverTempShutdown = PRINTER_STATUS_ALARM_HANDLING,
        ZMPrinterStatusLaminatorError = PRINTER_STATUS_ALARM_HANDLING, fatal_error = PRINTER_STATUS_OFFLINE
    }


    public enum MagHeadType
    {
        /// <summary>
        /// The numbers are spelled out so each head type keeps a fixed value even if members are
        /// reordered; NONE is 5, not 0, so a default-initialized field reads as ISO.
        /// </summary>
        ISO = 0,
        AAMVA = 1,
        JISII = 2,
        CUSTOM = 3,
        BINARY = 4,
        NONE = 5,
    }

    public enum CommInterface { usb, ethernet, wireless };

    public struct DiagnoticsData
    {
        public DiagnosticType Type;
        public string Printername;
        public string Command;
        public bool ForwardDirection;
        public int Speed;
        public string RPM;
        public string Period;
        public string From;
        public string To;
        public string Panel;


    }

    public enum CommErrorCodes
    {
        // Failure is told by a false return and a non-empty description; all three names mean no error.
        COMM_OK = 0,
        eNoError = COMM_OK,
        COMM_ERROR_NONE = COMM_OK
    }

    //Struct for describing an error
    public struct CommError
    {
        public CommErrorCodes errorCode;
        public String description;
    };

    public struct MediaInfo
    {
        public int type;
        public string partNumber;
        public string description;
        public string oem;
        public int initialSize;
        public int panelsRemaining;
    };

    //Enter zmd annotated struct definitions below this comment.

    public struct ZMGeneralStatus
    {
        /// <summary>
        /// status holds a ZMPrinterStatus value; a zero-initialized struct reads as
        /// PRINTER_STATUS_INITIALIZING.
        /// </summary>
        public ZMPrinterStatus status;   /* Printer status tag */
        public int Alarm;        /* Printer alarm */
        public int error;               /* first error code */
        /// <summary>
        /// This field is private and nothing in this struct exposes it, so code outside the struct
        /// cannot read or set it.
        /// </summary>
        private Boolean bPrinterLock;   /* printer lock */
        public int jobsPending;         /* number of pending jobs */
        public int jobsActive;          /* number of jobs in process */
        public int jobsComplete;        /* number of jobs processed property */
        public int jobsErrors;          /* number of jobs processed with errors */
        public int jobsTotal;           /* total number of jobs in driver */
        public int nextActionID;        /* ID for next Magnetic operation */       
        public int LaminatorStatus;     /* Status LOW Byte of laminator */   
        public int CfgChange;           /* data persistence configuration change global counter */
        }

    public struct SensorValues
    {
        /*
        //-- Printer Sensors - not all printers will report on all sensors.
        */
        public Single volt24;      /* 24 volt power supply. (Volts)  */ 
        public int voltAC;      /* AC supply voltage */
        public int voltRaw;             /* 24 volt supply on sensor board */ 
        public int magtrack1;           /* Magnetic encoder track 1  */
        public int magtrack2;           /* Magnetic encoder track 2 */
        public int magtrack3;           /* Magnetic encoder track 3 */
        public int printHeadTemp;       /* Print head temperature thermistor reading */ 
        public int magHeadType;         /* Type of head (Contact/Flip) */
        public int ribbonBemf;          /* BEMF voltage from the ribbon motor */
        public int tricolorAny;         /* Inks - | (ored) values together */
        public int tricolorRed;         /* Current value for the AD590 red photodiode  */
        public int tricolorGreen;       /* Current value for the AD590 green photodiode */
        public int tricolorBlue;        /* Current value for the AD590 blue photodiode  */
        public int tricolorError;       
        public int topTransferTemp;
        public int bottomTransferTemp;
    };

    public struct SensorStates
    {      
        /* Printer Sensor Values 
        */
        public string filmTakeupEnc;    /* Film take-up roller sensor */
        public string ribbonTakeupEnc;  /* Ribbon take-up motor sensor */
        public string ribbonPayoutEnc;  /* Ribbon pay-out motor sensor */
        public Boolean doorOpen;           /* Set to True when the main printer door is open */
        public Boolean lockSensorOpen;     /* Check if communication lock sensor is open */
        public Boolean flipoptionsDooropen; /* Check if options door is open(Flip-front side door)*/
        public Boolean ribbonDrawerOpen;    /* Check if ribbon drawer is open */
        public Boolean cardEdgeBlocked;     /* Check card is at position for ribbon card align (Light also on at certain minimal temperature )*/
        public Boolean cardExitBlocked;     /* Check if card present after card edge sensor inside ribbon lever */
        /// <summary>
        /// Holds a single-letter color code as text, not a JobStatusEnum value, so compare it as a
        /// string.
        /// </summary>
        public string  tricolorState;      /* State of the tricolor diode sensor,  'B' -  Black, 'C' - Cyan, 'M' - Magenta, 'Y' - Yellow  */
        public Boolean headCamBlocked;      /* Check if card present after last card edge inside print station (part of existing print station sensors)*/
        public Boolean flipperCardBlocked;  /* Check if card present inside magstripe(Flip card handler) */
        public Boolean flipperRotationBlocked;  /* Card present at flipper card station sensor for re-flip card*/
        public Boolean optionCardBlocked;   /* Check if card present after flip card */
        public Boolean optionMagBlocked;    /* Card present at flipper for magstripe encoder */
        public Boolean optionCamBlocked;    /* Check if card present after mag-stripe */
        public Boolean filmStripe1Blocked;  /* If UV film present, this sensor works as a secondary card present in film area */
        public Boolean filmStripe2Blocked;  /* If UV film present,this sensor works as a secondary card present in ribbon area */
        public Boolean cardFeederBlocked;
    };

    public struct MagReadData
    {        
        public string track1;
        public string track2;
        public string track3;
    };

    public struct MagEncodeInfo
    {
        public ZMotifDevMode devmode;
        public string  track1;
        public string  track2;
        public string  track3;
    };

    public struct PrintCardInfo
    {
        public ZMotifDevMode devmode;
        public CardImageInfo cardImages;
        public string Passkey;
    };


    public struct LaminatorAdjustmentInformation
    {
        /// <summary>
        /// Each adjustment is a MinMaxVal, which carries the value along with its allowed range for
        /// checks before the setting is sent.
        /// </summary>
        public MinMaxVal topRollerTemperatureOffset;
        public MinMaxVal bottomRollerTemperatureOffset;
        public MinMaxVal laminationSpeedOffset;
        public MinMaxVal topLeadingEdgeMargin;
        public MinMaxVal bottomLeadingEdgeMargin;
        public MinMaxVal patchPlacementAdjust;
        public MinMaxVal trailingEdgeMargin;
    }

    public struct LaminatorSensorValues
    {
        public Int32 voltageAC;
        public Int32 topMediaRaw;
        public Int32 bottomMediaRaw;
        public Int32 topTemperature;
        public Int32 bottomTemperature;
    }

    public struct LaminatorSensorStates
    {
        public Boolean entryBlocked;
        public Boolean stagingBlocked;
        public Boolean exitBlocked;
        public Boolean doorOpen;
    }

    public struct PrinterSettingsPageInformation
    {
        public OCPLanguage ocpLanguage;
        public MinMaxVal lcdContrast;
        public ErrorControl errorRecoveryMode;
        public MinMaxVal topSingle;
        public MinMaxVal topDouble;
        public MinMaxVal bottomSingle;
        public MinMaxVal bottomDouble;
        public MinMaxVal filmPrintXOffset;
        public MinMaxVal filmPrintYOffset;
        public MinMaxVal cardCenterXOffset;
        public MinMaxVal cardCenterYOffset;
    }

    /// <summary>
    /// Sequential layout keeps fields in declaration order if the struct is marshaled; Pack = 0
    /// uses the platform default packing, and strings marshal as UTF-16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 0, CharSet = CharSet.Unicode)]
    public struct MechAndPowerAdjPageInformation
    {
        public PowerAdjustments powerAdjustments;
        public MechanicalAdjustments mechanicalAdjustments;
        public string printHeadSerialNumber;
        public MinMaxVal printHeadResistance;
    };
    
    /// <summary>
    /// Same layout rules as above; all twelve fields are 32-bit ints, so the struct has no padding
    /// between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 0, CharSet = CharSet.Unicode)]
    public struct ColorOptimization
    {
        public int nBrightness;
        public int nContrast;
        public int nSharpness; 
        public int nPreheat; 
        public int nMagenta; 
        public int nYellow;
        public int nCyan;
        public int nGamma;
        public int nSaturation;
        public int nRed;
        public int nGreen;
        public int nBlue;
    };
    
    public struct CleanPrinterPageInformation
    {
        public int    cardsSinceLastCleaningInFeeder;
        public int    cardsSinceLastCleaningInATM;
        public int    cardsSinceLastCleaningInTransferRoller;
        /// <summary>
        /// Cleaning intervals are bounded MinMaxVal values, while the card counts next to them are
        /// plain ints.
        /// </summary>
        public MinMaxVal  cardFeederPathCleaningInterval;
        public MinMaxVal  atmPathCleaningInterval;
        public MinMaxVal  transferRollerCleaningInterval;
    };

    public struct SmartCardInfo
    {
        public string strReaderName;
        public string strCardType;
        public bool   bContact;
        /// <summary>
        /// The start address is unsigned, so it cannot be negative.
        /// </summary>
        public UInt32 nAddress;
        public string strWriteData;
        public string strPin;
        public int nDataLength;
        /// <summary>
        /// The PIN's length in bytes; strPin holds the PIN as hex pairs.
        /// </summary>
        public int nPinLength;
    };

    public struct Unicroma       
    {

        /// <summary>
        /// type is one byte, so it holds at most 256 distinct type codes.
        /// </summary>
        public byte type;               /* unichrome type see unichrome.h  */
        public Rect area;    /* cordinates on the card - bounding box for unicrowma */
        public byte rotationEnabled;    /* Flip image as in mirror image */
        public byte grayScale;          /* graysacle or color panel */
    };

    public struct Overlay
    {
        /// <summary>
        /// type is a byte here too, while OverlayOption values are ints; a value must be cast when
        /// stored in this field.
        /// </summary>
        public byte type;               /* See overlay.h for overlay types */
        public Rect area;         /* bounding box for overlays */
        /// <summary>
        /// Overlay stores rotation and gray scale as Boolean, whereas Unicroma stores the same two
        /// settings as bytes.
        /// </summary>
        public Boolean rotationEnabled;     /* Flip image as in a mirror */
        public Boolean grayScale;           /* Gray scale overlay as in monochrome  in relation to the color printer*/
    };

    public struct SideImageInfo
    {
        public string mainImage;
        /// <summary>
        /// Each image field holds a file pathname rather than image data, so the file must exist
        /// wherever the job is built.
        /// </summary>
        public string uvImage;                // file pathname of fluroscent Ir overlay
        public string inhibitImage;          // file pathname of ribbon inhibit overlay
        public string overlayImage;
        public string unicromaImage;
    };

    public struct JobStatus
    {
        /// <summary>
        /// The UUID is text, so matching job identifiers is a string comparison.
        /// </summary>
        public string   jobUuid;
        public bool     readyForNextJob;
        /// <summary>
        /// Several fields share JobStatusEnum; each one is read against the subset of values that
        /// applies to it.
        /// </summary>
        public JobStatusEnum printingStatus;                                                        /* printing status */  
        public JobStatusEnum cardPosition;                                                          /* Card verified to be in printer  */
        public int errorCode;                                                                       /* error code */
        /// <summary>
        /// Copies done out of copies asked, e.g. 2 of 5 means 3 remain.
        /// </summary>
        public int copiesCompleted;                                                                 /* number of copies completed so far */
        public int copiesRequested;                                                                 /* number copies requested */
        public JobStatusEnum magStatus;                                                             /* status of magnetic operation */
        public JobStatusEnum contactStatus;                                                         /* contact smart card operation status */
        public JobStatusEnum contactlessStatus;                                                     /* contactless operation status */
    };
    
    public struct WirelessRadioStatus
    {
        public int multicastTransmissionFrame;
        public int failed;
        public int retry;
        public int multiRetry;
        public int frameDuplicate;
        public int rtsSuccess;
        public int rtsFailure;
        public int ackFailure;
        public int rxFrag;
        public int multicastRxFrame;
        public int frameCheckSeqError;
        public int txFrame;
        /// <summary>
        /// Rate fields sit beside raw counters, so read them as derived figures rather than totals.
        /// </summary>
        public int txSuccessRate;
        public int txRetryRate;
        public int rxSuccessRate;
        public int rxDuplicateRate;
        public int rtsSuccessRate;
    };

    public struct  WirelessSensorValues
    {
        public bool radioStatus;
        public int receiveSignalStrength;
        public int signalToNoiseRatio;
        public int noiseFloor;
        public int rate;
        /// <summary>
        /// Byte and packet counters are 32-bit signed ints, so very large totals overflow past
        /// 2147483647 instead of growing further.
        /// </summary>
        public int bytesSent;
        public int unicastPacketsSent;
        public int nonUnicastPacketsSent;
        public int discardedPacketsSent;
        public int sendErrors;
        public int bytesReceived;
        public int unicastPacketsReceived;
        public int nonUnicastPacketsReceived;
        public int discardedPacketsReceived;
        public int receiveErrors;
        public int linkLost;
    };
    
    public struct NetworkPageInformation
    {
        public WiredParams wiredNetwork;
        public WirelessParams wirelessNetwork;
        public WirelessSensorValues wirelessSensorValues;
        public WirelessRadioStatus wirelessRadioStatus;
    };
    
    public struct DiagnosticParams
    {
        public string PrinterName;
        public string Group;
        public string Command;       /* Diagnostic command to execute */
        public string szString; /* This is a string for additional arguments to the command */
        public string szRibbon; /* ribbon sensors */
        public bool bState; /* state of the  motor  true - forward, false - backward */
        /// <summary>
        /// The rpm is stated to be valid only between 5 and 60.
        /// </summary>
        public float  fRpm;             /* Specifies the rpm to run motor tests.  Must be between 5 and 60 */
        public int nPeriod;             /* Time in milliseconds */
        public bool  bDirection;        /* direction to run transport */
        /// <summary>
        /// nState carries mode values, while bState and bDirection hold two-way choices as
        /// booleans; all three describe on/off or direction settings.
        /// </summary>
        public int nState;              /* State of system (On/Off, forward/backward) use defines DG_MODE_XXX */
        public int nSpeed;              /* speed of transport */        
        /// <summary>
        /// The hardware version number belongs to this antenna field.
        /// </summary>
        public int nAntenna;
           /* antenna hardware version number */
        public int nType;       /* Type of hardware */
        public float fTorque;
        public int   nLevel;            /* Torque level of ribbon */
        public bool  bIgnoreOutofCard;	/* Card present */
        public bool  bLocked;        	/* TRUE if the ribbon is locked in place */
        public float fHighTorque;
    };

    public enum DiagnosticType
    {
        Motor,
        Transport,
        Panel,
        Initialize ,
        Engage ,
        Disengage ,
        Clutch ,
        Laminator,
        // Names the toolbox pages use for the members above (same values); the Tools page's four
        // "other" groups are, in order, Initialize, Engage, Disengage and Clutch.
        Ribbon = Panel, type_panel = Panel, type_transport = Transport, type_motor = Motor,
        LAMINATOR = Laminator, LAMINATOR_SETTINGS_CONFIG = Laminator,
        mechanism_command = Initialize, film_command = Engage, card_transport_command = Disengage,
        volume_command = Clutch,
    }

    public struct SmartCardConnectStatus
    {
        public string strCardStatusMessage;
        public bool bCardConnect;
    };

    public struct PrinterLogs
    {
        public string cleaningLog;
        public string errorLog;
        public string eventLog;
        public string serviceLog;
    };

    public struct StatusBarInformation
    {
        public string   printerStatus;
        public int      topTemperature;
        public int      bottomTemperature;
    };

    public struct DashboardPage
    {
        public Dashboard_PrinterInformation PrinterInformation;
        public Dashboard_SensorInformation SensorInformation;
        public Dashboard_LaminatorPageInformation LaminatorInformation;
        public Dashboard_Mediaformation MediaInformation;
        public Dashboard_WirelessNetWorkInformation NetworkInformation;
    };

    public struct PrinterConfigurationPage
    {
        public Configuration_FirmwareAndSettings FirmwareAndSettings;
        public Configuration_Joblog JobLog;
        public Configuration_Wirednetwork WiredNetwork;
        public Configuration_WirelessNetwork WirelessNetwork;
    };

    public struct PrinterKeys
    {
        /// <summary>
        /// The four boolean fields are enable switches, and each one is paired below with a current
        /// and a new key string.
        /// </summary>
        public bool passKey;		//   Enable/Disable passkey for the printer
        public bool encryptionKey;	//	 Enable/Disable data encryption 
        public bool hostAuthKey;	//	 Enable/Disable host authentication
        public bool lockKey;		//	 Enable/Disable printer lock
        /// <summary>
        /// Key fields are plain managed strings, so their contents stay in memory until the garbage
        /// collector reclaims them.
        /// </summary>
        public string newPassKey;	//	 New New passkey
        public string curPassKey;	//	 Current passkey
        public string newEncKey;	//	 New Data encryption key
        public string curEncKey;	//	 Current data encryption key
        public string newHostAuthKey;//	 New Host authentication key
        public string curHostAuthKey;//	 Current Host authentication key
        public string newLockKey;	//	 New Printer lock key
        public string curLockKey;	//	 Current lock key
    };

    public struct SecureAct
    {
        /// <summary>
        /// The meaning of this value depends on the action it is sent with.
        /// </summary>
        public string strValue;		//	 For Passkey Action - Set new Key. For others - Set new Value
    }

    public struct MagEncoderInfo
    {
        public MagHeadType magHeadType;
        public StripeLocation stripeLocation;
        /// <summary>
        /// Sentinel offsets are signed 16-bit values, one per track, limited to -32768 through
        /// 32767.
        /// </summary>
        public Int16 track1SentinelOffset;
        public Int16 track2SentinelOffset;
        public Int16 track3SentinelOffset;
    };

    public enum StripeLocation
    {
        FRONT,
        BACK,
        Front = FRONT,
        Both = 2
    }

    public struct MagDataInfo
    {
        /// <summary>
        /// Tracks are given as a bit mask, so more than one track can be selected in a single
        /// request by OR-ing the track flags together.
        /// </summary>
        public ZMOTIFPRINTERLib.DataSourceEnum tracks;   /* tracks are specified as a bit mask  DS_TRACK1_DATA / DS_TRACK2_DATA / DS_TRACK3_DATA */
        public string  track1;
        public string  track2;
        public string  track3;
        /// <summary>
        /// actionID only takes effect when the structure is passed to gf_vadmp_setActionValue.
        /// </summary>
        public Int32 actionID;                            /* sets action ID if the structure is used with gf_vadmp_setActionValue */
    };
}
