namespace PrinterComm
{
    /*! \enum ErrorCodes
     *  \brief List of errors returned by the Module API.
     *     
     */
    enum ErrorCodes
    {
        /// <summary>
        /// Zero means success, so a default-initialised ErrorCodes value already reads as no error.
        /// Every failure code is nonzero.
        /// </summary>
        ERR_NONE                           =    0,  //!< No error.
        ERR_ENGINE_NOT_READY               =    1,  //!< Communication with Printer Engine has failed.
        ERR_BOOT_REGION_INTEGRITY          =    2,  //!< Printer boot region is corrupted.
        ERR_PROGRAM_REGION_INTEGRITY       =    3,  //!< Printer Firmware is corrupted.
        ERR_WATCHDOG_TIMER                 =    4,  //!< Firmware corruption.
        ERR_FW_UPGRADE_INCOMPAT            =    5,  //!< Unable to upgrade firmware due to engine version incompatibility.
        /// <summary>
        /// This value is a state flag rather than a fault. On its own it is not an error; it marks
        /// an error only when combined with other codes.
        /// </summary>
        ERR_EP_DIAG_MODE                   =    6,  //!< In Engine Diagnostics mode (this is not an error condition, combined with other error codes indicates an error).
        ERR_FW_UPGRADE_FAILED              =    7,  //!< Unable to upgrade firmware.
        /// <summary>
        /// This is the last code in the ungrouped range 0 to 8. Every later code sits inside a
        /// thousand-wide subsystem block, so a new general code must stay below 1000 to avoid
        /// falling inside the parser group.
        /// </summary>
        ERR_CRITICAL_ERROR                 =    8,  //!< Critical Error has occurred, printer must be reset to recover.  

        // XML Parser/Command Error Codes 
        ERR_ZMJ_GROUP_BEGIN                = 1000,  //!< Group Begin flag.
        /// <summary>
        /// Each subsystem owns one block of a thousand values, from its GROUP_BEGIN value to its
        /// GROUP_END value. Real codes start one above GROUP_BEGIN. For example, 1001 through 1013
        /// are the parser codes here.
        /// </summary>
        ERR_ZMJ_CMD_INVALID                = 1001,  //!< SOAP Command is unrecognized/not supported.
        ERR_ZMJ_CMD_PROCESSING             = 1002,  //!< Command is already being processed.
        ERR_ZMJ_JOB_XML_PARSE              = 1003,  //!< Error parsing job xml message.
        ERR_ZMJ_JOB_ALREADY_OPEN           = 1004,  //!< Job is already open and cannot be opened again.
        ERR_ZMJ_JOB_ID_INVALID             = 1005,  //!< Invalid job id.
        ERR_ZMJ_ZMOTIF_VER_INVALID         = 1006,  //!< Invalid ZMotif version.
        ERR_ZMJ_NUM_COPIES_OUTOFRANGE      = 1007,  //!< Copies value is out of range.
        ERR_ZMJ_IDENT_ERR                  = 1008,  //!< Printer model number is not recognized.
        ERR_ZMJ_NO_XML_ERR                 = 1009,  //!< NoXML type message.  
        ERR_ZMJ_NO_TYPE_ERR                = 1010,  //!< Cannot determine type of message.  
        ERR_ZMJ_UNKNOWN_TYPE_ERR           = 1011,  //!< Not valid XML or not a known type.
        ERR_ZMJ_DECRYPT_ERR                = 1012,  //!< XML could not be decrypted.
        ERR_ZMJ_NO_MAG_INSTALLED           = 1013,  //!< Job requested magstripe encode, but magstripe module is not installed.
        /// <summary>
        /// GROUP_END sentinels sit at the top of each block (1999 here). A test such as value &gt;
        /// ERR_ZMJ_GROUP_BEGIN &amp;&amp; value &lt; ERR_ZMJ_GROUP_END finds a parser error even
        /// when the exact number is not named in this enum. Moving a sentinel changes which codes
        /// that kind of test accepts.
        /// </summary>
        ERR_ZMJ_GROUP_END                  = 1999,  //!< Group End flag.

        // Image Decoder/Encoder Error Codes 
        ERR_IMG_GROUP_BEGIN                = 2000,  //!< Group Begin flag.
        ERR_IMG_IMAGE_TO_PRINT_AREA        = 2001,  //!< Error converting image to print area.
        ERR_IMG_PRINT_TO_MEDIA_AREA        = 2002,  //!< Error converting print area to media image.
        ERR_IMG_FONT_RENDER                = 2003,  //!< Error occurred rendering fonts to the image.
        ERR_IMG_DRAWING_RENDER             = 2004,  //!< Error occurred rendering drawing to the image.
        ERR_IMG_IPD_DATA_INVALID           = 2005,  //!< Received image is not in expected format.
        ERR_IMG_IPD_RCV                    = 2006,  //!< I/O failure during image receive.
        ERR_IMG_IPD_TX_TO_JSCHED           = 2007,  //!< Failed to submit job to be rendered.
        ERR_IMG_ICOMP_RCV                  = 2008,  //!< I/O failure during image compressed data receive.
        ERR_IMG_IPD_ABORT                  = 2009,  //!< Aborted while sending image.
        /// <summary>
        /// Ten image errors are defined (2000 to 2009). The remaining numbers up to the 2999
        /// sentinel are open for new image codes.
        /// </summary>
        ERR_IMG_GROUP_END                  = 2999,  //!< Group End flag.

        // Printer Command Processing Error Codes 
        ERR_ZMC_GROUP_BEGIN                = 3000,  //!< Group Begin flag.
        ERR_ZMC_PRINTER_OFFLINE            = 3001,  //!< Printer is not ready to process a command.
        ERR_ZMC_PRINTER_BUSY               = 3002,  //!< Printer cannot receive a command at this time.
        ERR_ZMC_CMD_INVALID                = 3003,  //!< This command is not supported by the printer.
        ERR_ZMC_SUBCMD_INVALID             = 3004,  //!< This sub-command is not supported by the printer.
        ERR_ZMC_PARAM_01_INVALID           = 3005,  //!< Sub-command parameter 1 is not recognized.
        ERR_ZMC_PARAM_02_INVALID           = 3006,  //!< Sub-command parameter 2 is not recognized.
        ERR_ZMC_PARAM_03_INVALID           = 3007,  //!< Sub-command parameter 3 is not recognized.
        /// <summary>
        /// This has the same meaning as ERR_ZMJ_CMD_PROCESSING (1002) but a different number. The
        /// block a code falls in shows which layer reported it, so the two must not be merged.
        /// </summary>
        ERR_ZMC_CMD_PROCESSING             = 3008,  //!< Command is already being processed.
        ERR_ZMC_RESPONSE_TOOBIG            = 3009,  //!< Command response is too long.
        ERR_ZMC_EXPECTED_HOST_READ         = 3010,  //!< Reader is expecting a Host Read.
        ERR_ZMC_EXPECTED_HOST_WRITE        = 3011,  //!< Reader is expecting a Host Write.
        ERR_ZMC_DATA_UNDERFLOW             = 3012,  //!< Data subfield length is too short.
        ERR_ZMC_DATA_OVERFLOW              = 3013,  //!< Data subfield length is too long.
        ERR_ZMC_COMM_SYNC                  = 3014,  //!< Communication protocol has lost synchronization with the printer.
        ERR_ZMC_END_ACTION                 = 3015,  //!< Card handling action end status.
        ERR_ZMC_CANCEL_ACTION              = 3016,  //!< Card handling action canceled status.
        ERR_ZMC_START_ACTION_NONE          = 3017,  //!< No card handling action was previously started.
        ERR_ZMC_START_ACTION_ALREADY       = 3018,  //!< Card handling action was already started.
        ERR_ZMC_JOB_DATA                   = 3019,  //!< Problem parsing job data.
        /// <summary>
        /// This sits alongside ERR_MEM_POOL_ALLOC (6015) with the same wording. The two stay
        /// distinct values because they come from different subsystem blocks.
        /// </summary>
        ERR_ZMC_MEMPOOL_ALLOC              = 3020,  //!< Memory pool could not be allocated.
        ERR_ZMC_XML_PARSE                  = 3021,  //!< Problem parsing command XML data.
        ERR_ZMC_PAYLOAD_LEN_INVALID        = 3022,  //!< Payload Length parameter not included in the command. 
        ERR_ZMC_HMAC_MISSING               = 3023,  //!< HMAC parameter not included in the command. 
        ERR_ZMC_PAYLOAD_CONTENT_INVALID    = 3024,  //!< Payload is not properly formatted.
        /// <summary>
        /// The command-processing block runs 3001 to 3025 with no gaps. A new code here takes 3026
        /// so that the existing numbers keep their meaning.
        /// </summary>
        ERR_ZMC_DEVICE_RESERVATION_FAIL    = 3025,  //!< Printer communication device is reserved.
        ERR_ZMC_GROUP_END                  = 3999,  //!< Group End flag.

        // Media Handler Error Codes 
        ERR_MED_GROUP_BEGIN                = 4000,  //!< Group Begin flag.
        ERR_MED_CARD_OUT                   = 4001,  //!< No media present.
        ERR_MED_CARD_INVALID               = 4002,  //!< Wrong media type present.
        ERR_MED_CARD_JAM                   = 4003,  //!< Media jam.
        /// <summary>
        /// The reserved TBD entries hold 4004 to 4009 in place. Because of them, the
        /// intermediate-media codes still start at 4010. Removing or reordering an entry only
        /// changes its name; values are explicit, so the numbers do not move.
        /// </summary>
        ERR_MED_TBD1                       = 4004,  //!< Reserved.
        ERR_MED_TBD2                       = 4005,  //!< Reserved.
        ERR_MED_TBD3                       = 4006,  //!< Reserved.
        ERR_MED_TBD4                       = 4007,  //!< Reserved.
        ERR_MED_TBD5                       = 4008,  //!< Reserved.
        ERR_MED_TBD6                       = 4009,  //!< Reserved.
        ERR_MED_INTM_OUT                   = 4010,  //!< No intermediate media present.
        ERR_MED_INTM_INVALID               = 4011,  //!< Wrong intermediate media present.
        ERR_MED_INTM_JAM                   = 4012,  //!< Intermediate media jam.
        ERR_MED_INTM_MOTION                = 4013,  //!< Intermediate follower motion error.
        ERR_MED_CARD_NOT_DETECTED          = 4014,  //!< Card not detected after attempted presentation.
        ERR_MED_CARD_INSERT_TIMEOUT        = 4015,  //!< Card not presented by user within allowed time.
        /// <summary>
        /// Per its own text, this reports an empty feeder while a card may still be inserted. It is
        /// therefore not the same condition as ERR_MED_CARD_OUT (4001).
        /// </summary>
        ERR_MED_CARD_OUT_NOT_REQRD_YET     = 4016,  //!< Media feeder input is empty however card may not currently be inserted.
        ERR_MED_INTM_AUTH_FAIL             = 4017,  //!< Printer reports intermediate card authentication failure.
        ERR_MED_GROUP_END                  = 4999,  //!< Group End flag.

        // Dye Handler Error Codes 
        ERR_DON_GROUP_BEGIN                = 5000,  //!< Group Begin flag.
        ERR_DON_RIBBON_OUT                 = 5001,  //!< No ribbon present.
        ERR_DON_RIBBON_INVALID             = 5002,  //!< Wrong ribbon type present.
        ERR_DON_RIBBON_JAM                 = 5003,  //!< Ribbon jam.
        ERR_DON_RIBBON_MOTION              = 5004,  //!< Ribbon motion error.
        ERR_DON_RIBBON_ADC                 = 5005,  //!< Ribbon ADC error.
        /// <summary>
        /// The dye-handler block covers 5001 to 5008. Each code names one distinct ribbon fault, so
        /// several may need the same response from a caller while still remaining separate values.
        /// </summary>
        ERR_DON_RIBBON_BEMF                = 5006,  //!< Ribbon BEMF error.
        ERR_DON_RIBBON_COLOR_DETECT        = 5007,  //!< Ribbon color mark misdetect.
        ERR_DON_RIBBON_AUTH_FAIL           = 5008,  //!< Printer reports ribbon authentication failure.
        ERR_DON_GROUP_END                  = 5999,  //!< Group End flag.

        // Memory Handling Error Codes 
        ERR_MEM_GROUP_BEGIN                = 6000,  //!< Group Begin flag.
        ERR_MEM_OUT_OF_RAM                 = 6001,  //!< Internal memory is out.
        ERR_MEM_OUT_OF_FLASH_EXT           = 6002,  //!< External memory is out.
        ERR_MEM_OUT_OF_FLASH_INT           = 6003,  //!< Internal Flash memory is out.
        ERR_MEM_OUT_OF_NVM                 = 6004,  //!< NVM memory is out.
        ERR_MEM_DATA_STORE                 = 6005,  //!< Error storing data file.
        ERR_MEM_DATA_DELETE                = 6006,  //!< Error deleting data file.
        ERR_MEM_FONT_STORE                 = 6007,  //!< Error storing font.
        ERR_MEM_FONT_DELETE                = 6008,  //!< Error deleting font.
        ERR_MEM_FLASH_PROG_FPGA            = 6009,  //!< Error programming Flash memory for FPGA image.
        ERR_MEM_FLASH_ERASE_FPGA           = 6010,  //!< Error erasing Flash memory for FPGA image.
        ERR_MEM_FLASH_PROG_EP              = 6011,  //!< Error programming Flash memory for Engine image.
        ERR_MEM_FLASH_ERASE_EP             = 6012,  //!< Error erasing Flash memory for Engine image.
        ERR_MEM_FLASH_PROG_IP              = 6013,  //!< Error programming Flash memory for Interface image.
        ERR_MEM_FLASH_ERASE_IP             = 6014,  //!< Error erasing Flash memory for Interface image.
        ERR_MEM_POOL_ALLOC                 = 6015,  //!< Memory Pool could not be allocated.
        ERR_MEM_POOL_DEALLOC               = 6016,  //!< Memory Pool could not be freed.
        ERR_MEM_NVM_EP_COMMS               = 6017,  //!< Communication with Engine to access Engine's NVM failed.
        /// <summary>
        /// The NVM-related codes 6017 to 6025 are interleaved with general flash codes, not
        /// gathered into a sub-block. Grouping by number only works at the thousand level.
        /// </summary>
        ERR_MEM_NVM_CRC                    = 6018,  //!< Engine's NVM CRC failed.
        ERR_MEM_NVM_ACCESS                 = 6019,  //!< Error accessing Engine's NVM.
        ERR_MEM_NVM_INIT                   = 6020,  //!< Error initializing Engine's NVM.
        ERR_MEM_NVM_BACKUP                 = 6021,  //!< Error saving Engine's NVM.
        ERR_MEM_NVM_RESTORE                = 6022,  //!< Error restoring Engine's NVM.
        ERR_MEM_FLASH_OPEN_OR_CLOSE        = 6023,  //!< Error opening or closing file on external Flash.
        ERR_MEM_FLASH_PROG_NVM_BKUP        = 6024,  //!< Error programming Flash for Engine NVM backup.
        ERR_MEM_FLASH_ERASE_NVM_BKUP       = 6025,  //!< Error erasing Flash for Engine NVM backup.
        ERR_MEM_GROUP_END                  = 6999,  //!< Group End flag.

        // Engine Error Codes 
        ERR_ENG_GROUP_BEGIN                = 7000,  //!< Group Begin flag.
        ERR_ENG_CARD_FEED                  = 7001,  //!< Card failed to feed.
        ERR_ENG_CARD_CLEAN                 = 7002,  //!< Cleaning card failed to feed.
        ERR_ENG_CARD_FLIP                  = 7003,  //!< Failed to flip card.
        ERR_ENG_CARD_EJECT                 = 7004,  //!< Failed to eject card.
        ERR_ENG_HEAD_TEMP_OVER             = 7005,  //!< Head temperature is over limit.
        ERR_ENG_HEAD_TEMP_UNDER            = 7006,  //!< Head temperature is under limit.
        ERR_ENG_PROTOCOL                   = 7007,  //!< Engine protocol is invalid.
        ERR_ENG_DOOR_OPEN                  = 7008,  //!< Door is open.
        ERR_ENG_EP_SCRIPT_INVALID          = 7009,  //!< Bad EP script.
        ERR_ENG_PH_CAM_HOME                = 7010,  //!< PH cam failed to go home.
        ERR_ENG_XFER_ROLLERS_TEMP_OVER     = 7011,  //!< Transfer Rollers temperature is over limit.
        ERR_ENG_XFER_ROLLERS_TEMP_UNDER    = 7012,  //!< Transfer Rollers temperature is under limit.
        ERR_ENG_MOT_VOLT_RANGE             = 7013,  //!< Motor voltage is out of range.
        ERR_ENG_EP_SCRIPT_PROCESSING       = 7014,  //!< Processing EP script.
        ERR_ENG_MAG_RETRACE                = 7015,  //!< Magnetic Retrace failed.
        ERR_ENG_CARD_XFER                  = 7016,  //!< Failed to transfer card.
        ERR_ENG_CARD_REJECT                = 7017,  //!< Failed to feed into reject bin.
        ERR_ENG_SMART_POSITION             = 7018,  //!< Failed to position smart card.
        ERR_ENG_EP_SCRIPT_CONTENT          = 7019,  //!< EP script file content error.
        ERR_ENG_EP_SCRIPT_TX               = 7020,  //!< Error transferring EP script file to printer engine.
        ERR_ENG_PRINT_PATH_INIT_JAM        = 7021,  //!< Media jam was detected on printer start-up.
        ERR_ENG_FLIPPER_INIT_FAILURE       = 7022,  //!< Flipper failed to init.
        ERR_ENG_SMARTCARD_CAM              = 7023,  //!< Smart card cam failed.
        ERR_ENG_CARD_JAM_OPTIONS           = 7024,  //!< Media Jam in options module.
        /// <summary>
        /// The Unused entries (7025, 7030, 7031, 7033) keep these numbers named so that
        /// neighbouring codes stay fixed. A new engine code belongs after 7044, not in one of these
        /// slots.
        /// </summary>
        ERR_ENG_UNUSED_02                  = 7025,  //!< Unused
        ERR_ENG_CARD_JAM_FLIPPER           = 7026,  //!< Media Jam in flipper module.
        ERR_ENG_DRAWER_OPEN                = 7027,  //!< Drawer is open.
        ERR_ENG_FEED_DOOR_OPEN             = 7028,  //!< Feed door is open.
        ERR_ENG_FLIPPER_MOVE_FAIL          = 7029,  //!< Flipper failed to move.
        ERR_ENG_UNUSED_03                  = 7030,  //!< Unused
        ERR_ENG_UNUSED_04                  = 7031,  //!< Unused
        ERR_ENG_CARD_JAM_ATM               = 7032,  //!< ATM card jam in printer.
        ERR_ENG_UNUSED_05                  = 7033,  //!< Unused
        ERR_ENG_REJECT_BIN_FULL            = 7034,  //!< Reject bin card limit full.
        ERR_ENG_CARD_JAM_MAG               = 7035,  //!< Media Jam in mag area.
        ERR_ENG_CARD_JAM_PRINT_PATH        = 7036,  //!< Media Jam in printer area.
        ERR_ENG_CARD_JAM_SYNC              = 7037,  //!< Media Jam synchronizing with engine.
        ERR_ENG_CARD_JAM_ENG_ENTRANCE      = 7038,  //!< Media Jam in print engine entrance.
        ERR_ENG_CARD_JAM_EXIT              = 7039,  //!< Media Jam in print engine exit.
        /// <summary>
        /// ERR_ENG_INIT_FLIPPER (7040) and ERR_ENG_FLIPPER_INIT_FAILURE (7022) have near-identical
        /// wording. They are separate values, and either may be reported.
        /// </summary>
        ERR_ENG_INIT_FLIPPER               = 7040,  //!< Flipper failed to initialize.
        ERR_ENG_INIT_PH_CAM                = 7041,  //!< PH Cam failed to initialize.
        ERR_ENG_INIT_PRINT_PATH            = 7042,  //!< Print path failed to initialize.
        ERR_ENG_INIT_OPTIONS               = 7043,  //!< Options module failed to initialize.
        ERR_ENG_INIT_SMARTCARD_CAM         = 7044,  //!< Smartcard cam failed to initialize.
        ERR_ENG_GROUP_END                  = 7999,  //!< Group End flag.

        // ADMD Error Codes
        ERR_OCP_GROUP_BEGIN                = 8000,  //!< Group Begin flag.
        /// <summary>
        /// The ADMD block is labelled here with OCP prefixes. The names are kept as they stand;
        /// only the numbers 8000 to 8999 define the group.
        /// </summary>
        ERR_OCP_UNRESPONSIVE               = 8001,  //!< ADMD ErrorMonitorPingCheck fails.
        ERR_OCP_TX                         = 8002,  //!< ADMD TX failed to send the data.
        ERR_OCP_GROUP_END                  = 8999,  //!< Group End flag.

        // Magnetic Head Error Codes 
        ERR_MAG_GROUP_BEGIN                = 9000,  //!< Group Begin flag.
        ERR_MAG_READ                       = 9001,  //!< Magnetic read failed.
        ERR_MAG_WRITE_VERIF                = 9002,  //!< Magnetic verification failed.
        ERR_MAG_RCV                        = 9003,  //!< I/O failure during magnetic track data receive.
        ERR_MAG_NO_FLUX_CHGS               = 9004,  //!< No flux changes present, card is blank.
        ERR_MAG_GROUP_END                  = 9999,  //!< Group End flag.

        // Contact Smartcard Head Error Codes 
        ERR_CONTACT_GROUP_BEGIN            = 10000, //!< Group Begin flag.
        ERR_CONTACT_READ                   = 10001, //!< Contact SC read failed.
        ERR_CONTACT_WRITE_VERIF            = 10002, //!< Contact SC verification failed.
        ERR_CONTACT_GROUP_END              = 10999, //!< Group End flag.

        // Contactless Smartcard Head Error Codes
        ERR_CONTACTLESS_GROUP_BEGIN        = 11000, //!< Group Begin flag.
        /// <summary>
        /// This is the contactless read failure. It mirrors ERR_CONTACT_READ one block lower
        /// (10001), and the same offset within the block lines up the contact and contactless
        /// codes.
        /// </summary>
        ERR_CONTACTLESS_READ               = 11001, //!< Contaactless SC read failed.
        ERR_CONTACTLESS_WRITE_VERIF        = 11002, //!< Contactless SC verification failed.
        ERR_CONTACTLESS_GROUP_END          = 11999, //!< Group End flag.

        // USB Error Codes
        ERR_USB_GROUP_BEGIN                = 12000, //!< Group Begin flag.
        ERR_USB_LOCKED                     = 12001, //!< USB communications are locked.
        ERR_USB_OPEN_FAIL                  = 12002, //!< USB open failed.
        ERR_USB_HANDLE_ERROR               = 12003, //!< USB invalid handle.
        ERR_USB_SHORT_MSG                  = 12004, //!< USB input message was too short.
        ERR_USB_MSG_ERROR                  = 12005, //!< USB error occurred during message processing.
        ERR_USB_PAYLOAD_PENDING            = 12006, //!< USB payload processing is pending.
        ERR_USB_PAYLOAD_TOOBIG             = 12007, //!< USB payload was too big to handle.
        ERR_USB_RESTART                    = 12008, //!< USB unexpected restart occurred.
        ERR_USB_MSG_SYNC_ERROR             = 12009, //!< USB received sync error message.
        ERR_USB_GROUP_END                  = 12999, //!< Group End flag.

        // Job Control Error Codes
        ERR_JOB_GROUP_BEGIN                = 13000, //!< Group Begin flag.
        ERR_JOB_CREATION                   = 13001, //!< Job creation failed.
        ERR_JOB_QUEUE                      = 13002, //!< Job failed to queue.
        ERR_JOB_NOT_FOUND                  = 13003, //!< Job not found.
        ERR_JOB_INSUF_MEM_TO_ACCEPT        = 13004, //!< Insufficient memory to accept job.
        ERR_JOB_EP_PROCESSING              = 13005, //!< Error during processing of EP script.
        ERR_JOB_CANCELLED                  = 13006, //!< Job cancelled.
        ERR_JOB_ABORTED                    = 13007, //!< Job aborted.
        /// <summary>
        /// This signals a full job queue rather than a fault in a job. ERR_JOB_INSUF_MEM_TO_ACCEPT
        /// (13004) is the memory-based refusal.
        /// </summary>
        ERR_JOB_ALREADY_MAX_NUM            = 13008, //!< Maxmimum number of jobs reached.
        ERR_JOB_GROUP_END                  = 13999, //!< Group End flag.

        // Human Activity Detection Error Codes
        ERR_HCB_GROUP_BEGIN                = 14000, //!< Group Begin flag.
        ERR_HCB_MISSING                    = 14001, //!< Human Activity Detection device is missing.
        ERR_HCB_BULB                       = 14002, //!< Human Activity Detection device lamp is out.
        ERR_HCB_SENSOR                     = 14003, //!< Human Activity Detection device sensor is bad.
        ERR_HCB_BOOTLOADER_MODE            = 14004, //!< Human Activity Detection device is in bootloader mode.
        ERR_HCB_GROUP_END                  = 14999, //!< Group End flag.

        // Magstripe Activity Detection Error Codes
        ERR_MAB_GROUP_BEGIN                = 15000, //!< Group Begin flag.
        ERR_MAB_MISSING                    = 15001, //!< Magstripe activity detection device is missing.
        ERR_MAB_BOOTLOADER_MODE            = 15002, //!< Magstripe activity detection device is in bootloader mode
        ERR_MAB_GROUP_END                  = 15999, //!< Group End flag.

        // Security Related Error Codes
        ERR_SEC_GROUP_BEGIN                = 16000, //!< Group Begin flag.
        ERR_SEC_PASSKEY_INVALID            = 16001, //!< Invalid passkey.
        ERR_SEC_INVALID_CRYPTO_KEY         = 16002, //!< Invalid cryptographic key.
        ERR_SEC_AUTHENTICATION_FAIL        = 16003, //!< Authentication failure.
        ERR_SEC_INVALID_PRINTER_DATA       = 16004, //!< Invalid printer data.
        ERR_SEC_INVALID_HMAC               = 16005, //!< Invalid HMAC hash.
        ERR_SEC_UNSUPPORTED_ACTION         = 16006, //!< Unsupported action.
        ERR_SEC_GROUP_END                  = 16999, //!< Group End flag.

        // Laminator Related Error Codes
        ERR_LAM_GROUP_BEGIN                = 17000, //!< Group Begin flag.
        ERR_LAM_MISSING                    = 17001, //!< Laminator is missing.
        ERR_LAM_INITIALIZATION             = 17002, //!< Initialization Failure.
        ERR_LAM_UNKNOWN_ERR                = 17003, //!< Laminator shows unknown error.
        ERR_LAM_MAB_MISSING                = 17004, //!< Laminator Activity Detection device missing.
        ERR_LAM_TOP_LAM_FEED               = 17005, //!< Top Laminate feeding problem.
        ERR_LAM_BOT_LAM_FEED               = 17006, //!< Bottom Laminate feeding problem.
        ERR_LAM_TOP_REGISTRATION           = 17007, //!< Top Laminate registration problem.
        ERR_LAM_STAGING                    = 17008, //!< Card staging problem.
        ERR_LAM_EARLY_JAM                  = 17009, //!< Early stage card jam. 
        ERR_LAM_MID_JAM                    = 17010, //!< Mid stage card jam. 
        ERR_LAM_LATE_JAM                   = 17011, //!< Late stage card jam.
        /// <summary>
        /// This block is the largest, with 42 numbered slots (17001 to 17042) including reserved
        /// entries. It still ends at the 17999 sentinel like the others.
        /// </summary>
        ERR_LAM_POLL_TIMEOUT               = 17012, //!< Mailbox Polling timeout.
        ERR_LAM_TOP_HEATER_FAIL            = 17013, //!< Top heater failure 
        ERR_LAM_BOT_HEATER_FAIL            = 17014, //!< Bottom heater failure 
        ERR_LAM_TOP_OVER_TEMP              = 17015, //!< Top heater overheat.
        ERR_LAM_BOT_OVER_TEMP              = 17016, //!< Bottom heater overheat.
        ERR_LAM_TOP_CUTTER_STALL           = 17017, //!< Top cutter stall.
        ERR_LAM_BOT_CUTTER_STALL           = 17018, //!< Bottom cutter stall.
        ERR_LAM_TOP_CUTTER_FAIL            = 17019, //!< Top cutter failure 
        ERR_LAM_BOT_CUTTER_FAIL            = 17020, //!< Bottom cutter failure 
        ERR_LAM_TOP_SENSOR_FAIL            = 17021, //!< Top sensor failure 
        ERR_LAM_BOT_SENSOR_FAIL            = 17022, //!< Bottom sensor failure 
        ERR_LAM_FAN_FAIL                   = 17023, //!< Fan failure.
        ERR_LAM_EEPROM_CORRUPT             = 17024, //!< EEPROM is corrupt.
        /// <summary>
        /// Reserved entries 17025, 17035 to 17037 and 17039 keep the numbering continuous. The
        /// following codes, such as 17038 for the door, therefore keep their fixed values.
        /// </summary>
        ERR_LAM_TBD3                       = 17025, //!< Reserved.
        /// <summary>
        /// Codes 17026 to 17028 split laminate-out by side. "Both out" is its own code rather than
        /// the pair 17027 and 17028 together, so a caller checking only the single-side codes
        /// misses it.
        /// </summary>
        ERR_LAM_BOTH_LAMINATES_OUT         = 17026, //!< No Top and Bottom laminate present
        ERR_LAM_TOP_LAMINATE_OUT           = 17027, //!< No top laminate present
        ERR_LAM_BOTTOM_LAMINATE_OUT        = 17028, //!< No bottom laminate present
        ERR_LAM_INVALID_TOP_LAMINATE       = 17029, //!< Invalid top laminate.
        ERR_LAM_INVALID_BOT_LAMINATE       = 17030, //!< Invalid bottom laminate.
        ERR_LAM_BOT_REGISTRATION           = 17031, //!< Bottom registration problem.
        ERR_LAM_REMOVE_TOP_LAMINATE        = 17032, //!< Top laminate needs to be removed.
        ERR_LAM_REMOVE_BOTTOM_LAMINATE     = 17033, //!< Bottom laminate needs to be removed. 
        /// <summary>
        /// As with the out-of-laminate codes, removal of both laminates (17034) is reported as a
        /// separate value from the single-side removal codes.
        /// </summary>
        ERR_LAM_REMOVE_BOTH_LAMINATES      = 17034, //!< Both laminate need to be removed.
        ERR_LAM_TBD13                      = 17035, //!< Reserved.
        ERR_LAM_TBD14                      = 17036, //!< Reserved.
        ERR_LAM_TBD15                      = 17037, //!< Reserved.
        ERR_LAM_DOOR_OPEN                  = 17038, //!< Laminator door is open.
        ERR_LAM_TBD16                      = 17039, //!< Reserved.
        /// <summary>
        /// Like ERR_EP_DIAG_MODE, this describes a passing state of the laminator rather than a
        /// hardware fault, yet it is listed among the errors.
        /// </summary>
        ERR_LAM_INITIALIZING               = 17040, //!< Laminator is initializing.
        ERR_LAM_BOOTLOADER_MODE            = 17041, //!< Laminator is in bootloader mode.
        ERR_LAM_MAB_BOOTLOADER_MODE        = 17042, //!< Lamination activity detection device is in bootloader mode.
        ERR_LAM_GROUP_END                  = 17999, //!< Group End flag.

        // Ethernet Communications Error Codes
        ERR_ENET_GROUP_BEGIN               = 18000, //!< Group Begin flag.
        ERR_ENET_OPEN_FAIL                 = 18001, //!< Ethernet port could not be opened.
        ERR_ENET_GROUP_END                 = 18999, //!< Group End flag.

        // Wireless Communications Error Codes
        ERR_WIFI_GROUP_BEGIN               = 19000, //!< Group Begin flag.
        ERR_WIFI_OPEN_FAIL                 = 19001, //!< Wireless port could not be opened.
        ERR_WIFI_ACCESS_POINT_MISSING      = 19002, //!< Wireless port cannot locate an access point.
        ERR_WIFI_LINK_LOST                 = 19003, //!< Wireless port lost link to an access point.
        ERR_WIFI_INCOMPATIBLE_NETWORK      = 19004, //!< Wireless port cannot connect to selected network.
        ERR_WIFI_ASSOCIATION_FAILED        = 19005, //!< Wireless port could not associate to selected network.
        ERR_WIFI_CONNECTION_FAILED         = 19006, //!< Wireless port could not connect to selected network.
        ERR_WIFI_GROUP_END                 = 19999, //!< Group End flag.

        // Barcode Scanner Error Codes
        ERR_BARCODE_GROUP_BEGIN            = 20000, //!< Group Begin flag.
        ERR_SCAN_BARCODE_INIT              = 20001, //!< Barcode scanner failed to initialize.
        ERR_SCAN_BARCODE_READ              = 20002, //!< Barcode scanner failed to read barcode.
        ERR_SCAN_BARCODE_NODATA            = 20003, //!< Barcode scan timeout due to no scan - no beam.
        ERR_BARCODE_GROUP_END              = 20999, //!< Group End flag.

        // Stacker Error Codes
        ERR_STACKER_GROUP_BEGIN            = 21000, //!< Group Begin flag.
        ERR_STACKER_MISSING                = 21001, //!< Stacker is missing. 
        ERR_INVALID_STACKER_CONFIG         = 21002, //!< Invalid stacker configuration.
        ERR_STACKER_INIT_FAIL              = 21003, //!< Stacker initialization failed.
        ERR_STACKER_CARD_JAM               = 21004, //!< Stacker CardPath jam.
        ERR_STACKER_ELEVATOR_JAM           = 21005, //!< Stacker elevator jam.
        ERR_STACKER_COMM_FAIL              = 21006, //!< Communication with stacker failed.
        /// <summary>
        /// Values jump from 21006 to 21010, leaving 21007 to 21009 unnamed. A cast from one of
        /// those integers still yields an ErrorCodes value, but Enum.IsDefined returns false and
        /// ToString gives the bare number.
        /// </summary>
        ERR_STACKER_FW_MISSING             = 21010, //!< Stacker firmware is missing (not programmed).
        /// <summary>
        /// This is the highest sentinel. Any code above 21999 falls outside every defined group, so
        /// a range test against the BEGIN/END pairs matches nothing for it.
        /// </summary>
        ERR_STACKER_GROUP_END              = 21999, //!< Group End flag.
    };
}
