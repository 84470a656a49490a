/*
 * Turns the integer error codes that a printer reports into short English messages for display. A
 * private enum gives each code a name, grouped by subsystem in blocks of a thousand, and the one
 * static method casts the incoming integer to that enum and switches on it to pick a fixed string.
 * No state is kept between calls, so the method can be called at any time and in any order. Codes
 * with no case in the switch, including whole subsystem blocks, come back as the text "Unknown
 * error", and code zero comes back as an empty string.
 */
namespace Zebra.Printing.Communication
{
	/// <summary>
	/// Static-only lookup holder: it has no fields or instance members, so nothing is ever created
	/// or shared through it.
	/// </summary>
	public class ZXPS9Error
	{
		/// <summary>
		/// Numeric names for the printer's codes. Members with no explicit value take the previous
		/// value plus one, so each block starts at its explicit BEGIN value and counts upward, e.g.
		/// ERR_ZMJ_GROUP_BEGIN = 1000 makes ERR_ZMJ_CMD_INVALID 1001 and
		/// ERR_ZMJ_NUM_COPIES_OUTOFRANGE 1007. Inserting or removing a member in the middle of a
		/// block shifts every later member of that block and changes which integer maps to which
		/// message, so new codes belong just before the block's END marker.
		/// </summary>
		private enum ErrorCodes
		{
			/// <summary>
			/// Zero, the first member with no explicit value; the general codes then run 1 through
			/// 8 in declared order.
			/// </summary>
			ERR_NONE,
			ERR_ENGINE_NOT_READY,
			ERR_BOOT_REGION_INTEGRITY,
			ERR_PROGRAM_REGION_INTEGRITY,
			ERR_WATCHDOG_TIMER,
			ERR_FW_UPGRADE_INCOMPAT,
			ERR_EP_DIAG_MODE,
			ERR_FW_UPGRADE_FAILED,
			/// <summary>
			/// Value 8. It has no case in GetErrorString, so it comes back as "Unknown error".
			/// </summary>
			ERR_CRITICAL_ERROR,
			/// <summary>
			/// Each block is bounded by a BEGIN and an END member set to the first and last values
			/// of its thousand. None of these markers has a case in the switch, so a reported
			/// marker value reads as "Unknown error".
			/// </summary>
			ERR_ZMJ_GROUP_BEGIN = 1000,
			ERR_ZMJ_CMD_INVALID,
			ERR_ZMJ_CMD_PROCESSING,
			ERR_ZMJ_JOB_XML_PARSE,
			ERR_ZMJ_JOB_ALREADY_OPEN,
			ERR_ZMJ_JOB_ID_INVALID,
			ERR_ZMJ_ZMOTIF_VER_INVALID,
			ERR_ZMJ_NUM_COPIES_OUTOFRANGE,
			ERR_ZMJ_IDENT_ERR,
			ERR_ZMJ_NO_XML_ERR,
			ERR_ZMJ_NO_TYPE_ERR,
			ERR_ZMJ_UNKNOWN_TYPE_ERR,
			ERR_ZMJ_DECRYPT_ERR,
			ERR_ZMJ_NO_MAG_INSTALLED,
			/// <summary>
			/// The explicit END value stops the implicit counting, so the next member needs its own
			/// explicit BEGIN value or it would be 2000 by accident; here it is given 2000
			/// explicitly anyway.
			/// </summary>
			ERR_ZMJ_GROUP_END = 1999,
			ERR_IMG_GROUP_BEGIN = 2000,
			ERR_IMG_IMAGE_TO_PRINT_AREA,
			ERR_IMG_PRINT_TO_MEDIA_AREA,
			ERR_IMG_FONT_RENDER,
			ERR_IMG_DRAWING_RENDER,
			ERR_IMG_IPD_DATA_INVALID,
			ERR_IMG_IPD_RCV,
			ERR_IMG_IPD_TX_TO_JSCHED,
			ERR_IMG_ICOMP_RCV,
			ERR_IMG_IPD_ABORT,
			ERR_IMG_GROUP_END = 2999,
			ERR_ZMC_GROUP_BEGIN = 3000,
			ERR_ZMC_PRINTER_OFFLINE,
			ERR_ZMC_PRINTER_BUSY,
			ERR_ZMC_CMD_INVALID,
			ERR_ZMC_SUBCMD_INVALID,
			ERR_ZMC_PARAM_01_INVALID,
			ERR_ZMC_PARAM_02_INVALID,
			ERR_ZMC_PARAM_03_INVALID,
			ERR_ZMC_CMD_PROCESSING,
			ERR_ZMC_RESPONSE_TOOBIG,
			ERR_ZMC_EXPECTED_HOST_READ,
			ERR_ZMC_EXPECTED_HOST_WRITE,
			ERR_ZMC_DATA_UNDERFLOW,
			ERR_ZMC_DATA_OVERFLOW,
			ERR_ZMC_COMM_SYNC,
			ERR_ZMC_END_ACTION,
			ERR_ZMC_CANCEL_ACTION,
			ERR_ZMC_START_ACTION_NONE,
			ERR_ZMC_START_ACTION_ALREADY,
			ERR_ZMC_JOB_DATA,
			ERR_ZMC_MEMPOOL_ALLOC,
			ERR_ZMC_XML_PARSE,
			ERR_ZMC_PAYLOAD_LEN_INVALID,
			ERR_ZMC_HMAC_MISSING,
			ERR_ZMC_PAYLOAD_CONTENT_INVALID,
			ERR_ZMC_DEVICE_RESERVATION_FAIL,
			ERR_ZMC_GROUP_END = 3999,
			/// <summary>
			/// Counting from 4000: CARD_OUT is 4001, CARD_INVALID 4002, CARD_JAM 4003, TBD1 through
			/// TBD6 fill 4004 to 4009, INTM_OUT is 4010, and INTM_AUTH_FAIL ends the run at 4017.
			/// </summary>
			ERR_MED_GROUP_BEGIN = 4000,
			ERR_MED_CARD_OUT,
			ERR_MED_CARD_INVALID,
			ERR_MED_CARD_JAM,
			/// <summary>
			/// The TBD members hold their numbers in the sequence; removing them would renumber
			/// every later media code, e.g. ERR_MED_INTM_OUT would drop from 4010 to 4004.
			/// </summary>
			ERR_MED_TBD1,
			ERR_MED_TBD2,
			ERR_MED_TBD3,
			ERR_MED_TBD4,
			ERR_MED_TBD5,
			ERR_MED_TBD6,
			ERR_MED_INTM_OUT,
			ERR_MED_INTM_INVALID,
			ERR_MED_INTM_JAM,
			ERR_MED_INTM_MOTION,
			ERR_MED_CARD_NOT_DETECTED,
			ERR_MED_CARD_INSERT_TIMEOUT,
			ERR_MED_CARD_OUT_NOT_REQRD_YET,
			ERR_MED_INTM_AUTH_FAIL,
			ERR_MED_GROUP_END = 4999,
			ERR_DON_GROUP_BEGIN = 5000,
			ERR_DON_RIBBON_OUT,
			ERR_DON_RIBBON_INVALID,
			ERR_DON_RIBBON_JAM,
			ERR_DON_RIBBON_MOTION,
			ERR_DON_RIBBON_ADC,
			ERR_DON_RIBBON_BEMF,
			ERR_DON_RIBBON_COLOR_DETECT,
			ERR_DON_RIBBON_AUTH_FAIL,
			ERR_DON_GROUP_END = 5999,
			ERR_MEM_GROUP_BEGIN = 6000,
			ERR_MEM_OUT_OF_RAM,
			ERR_MEM_OUT_OF_FLASH_EXT,
			ERR_MEM_OUT_OF_FLASH_INT,
			ERR_MEM_OUT_OF_NVM,
			ERR_MEM_DATA_STORE,
			ERR_MEM_DATA_DELETE,
			ERR_MEM_FONT_STORE,
			ERR_MEM_FONT_DELETE,
			ERR_MEM_FLASH_PROG_FPGA,
			ERR_MEM_FLASH_ERASE_FPGA,
			ERR_MEM_FLASH_PROG_EP,
			ERR_MEM_FLASH_ERASE_EP,
			ERR_MEM_FLASH_PROG_IP,
			ERR_MEM_FLASH_ERASE_IP,
			ERR_MEM_POOL_ALLOC,
			ERR_MEM_POOL_DEALLOC,
			ERR_MEM_NVM_EP_COMMS,
			ERR_MEM_NVM_CRC,
			ERR_MEM_NVM_ACCESS,
			ERR_MEM_NVM_INIT,
			ERR_MEM_NVM_BACKUP,
			ERR_MEM_NVM_RESTORE,
			ERR_MEM_FLASH_OPEN_OR_CLOSE,
			ERR_MEM_FLASH_PROG_NVM_BKUP,
			ERR_MEM_FLASH_ERASE_NVM_BKUP,
			ERR_MEM_GROUP_END = 6999,
			/// <summary>
			/// The engine codes run from 7001 (CARD_FEED) upward. The switch covers only 7001
			/// through 7017 (CARD_REJECT); from SMART_POSITION at 7018 onward every engine code
			/// reads as "Unknown error".
			/// </summary>
			ERR_ENG_GROUP_BEGIN = 7000,
			ERR_ENG_CARD_FEED,
			ERR_ENG_CARD_CLEAN,
			ERR_ENG_CARD_FLIP,
			ERR_ENG_CARD_EJECT,
			ERR_ENG_HEAD_TEMP_OVER,
			ERR_ENG_HEAD_TEMP_UNDER,
			ERR_ENG_PROTOCOL,
			ERR_ENG_DOOR_OPEN,
			ERR_ENG_EP_SCRIPT_INVALID,
			ERR_ENG_PH_CAM_HOME,
			ERR_ENG_XFER_ROLLERS_TEMP_OVER,
			ERR_ENG_XFER_ROLLERS_TEMP_UNDER,
			ERR_ENG_MOT_VOLT_RANGE,
			ERR_ENG_EP_SCRIPT_PROCESSING,
			ERR_ENG_MAG_RETRACE,
			ERR_ENG_CARD_XFER,
			ERR_ENG_CARD_REJECT,
			ERR_ENG_SMART_POSITION,
			ERR_ENG_EP_SCRIPT_CONTENT,
			ERR_ENG_EP_SCRIPT_TX,
			ERR_ENG_PRINT_PATH_INIT_JAM,
			ERR_ENG_FLIPPER_INIT_FAILURE,
			ERR_ENG_SMARTCARD_CAM,
			ERR_ENG_CARD_JAM_OPTIONS,
			/// <summary>
			/// The UNUSED members hold their numbers in the sequence the same way the TBD members
			/// do, keeping the later jam and init codes at fixed values.
			/// </summary>
			ERR_ENG_UNUSED_02,
			ERR_ENG_CARD_JAM_FLIPPER,
			ERR_ENG_DRAWER_OPEN,
			ERR_ENG_FEED_DOOR_OPEN,
			ERR_ENG_FLIPPER_MOVE_FAIL,
			ERR_ENG_UNUSED_03,
			ERR_ENG_UNUSED_04,
			ERR_ENG_CARD_JAM_ATM,
			ERR_ENG_UNUSED_05,
			ERR_ENG_REJECT_BIN_FULL,
			ERR_ENG_CARD_JAM_MAG,
			ERR_ENG_CARD_JAM_PRINT_PATH,
			ERR_ENG_CARD_JAM_SYNC,
			ERR_ENG_CARD_JAM_ENG_ENTRANCE,
			ERR_ENG_CARD_JAM_EXIT,
			ERR_ENG_INIT_FLIPPER,
			ERR_ENG_INIT_PH_CAM,
			ERR_ENG_INIT_PRINT_PATH,
			ERR_ENG_INIT_OPTIONS,
			ERR_ENG_INIT_SMARTCARD_CAM,
			ERR_ENG_GROUP_END = 7999,
			ERR_OCP_GROUP_BEGIN = 8000,
			ERR_OCP_UNRESPONSIVE,
			ERR_OCP_TX,
			ERR_OCP_GROUP_END = 8999,
			ERR_MAG_GROUP_BEGIN = 9000,
			ERR_MAG_READ,
			ERR_MAG_WRITE_VERIF,
			ERR_MAG_RCV,
			ERR_MAG_NO_FLUX_CHGS,
			ERR_MAG_GROUP_END = 9999,
			ERR_CONTACT_GROUP_BEGIN = 10000,
			ERR_CONTACT_READ,
			ERR_CONTACT_WRITE_VERIF,
			ERR_CONTACT_GROUP_END = 10999,
			ERR_CONTACTLESS_GROUP_BEGIN = 11000,
			ERR_CONTACTLESS_READ,
			ERR_CONTACTLESS_WRITE_VERIF,
			ERR_CONTACTLESS_GROUP_END = 11999,
			ERR_USB_GROUP_BEGIN = 12000,
			ERR_USB_LOCKED,
			ERR_USB_OPEN_FAIL,
			ERR_USB_HANDLE_ERROR,
			ERR_USB_SHORT_MSG,
			ERR_USB_MSG_ERROR,
			ERR_USB_PAYLOAD_PENDING,
			ERR_USB_PAYLOAD_TOOBIG,
			ERR_USB_RESTART,
			ERR_USB_MSG_SYNC_ERROR,
			ERR_USB_GROUP_END = 12999,
			ERR_JOB_GROUP_BEGIN = 13000,
			ERR_JOB_CREATION,
			ERR_JOB_QUEUE,
			ERR_JOB_NOT_FOUND,
			ERR_JOB_INSUF_MEM_TO_ACCEPT,
			ERR_JOB_EP_PROCESSING,
			ERR_JOB_CANCELLED,
			ERR_JOB_ABORTED,
			ERR_JOB_ALREADY_MAX_NUM,
			ERR_JOB_GROUP_END = 13999,
			ERR_HCB_GROUP_BEGIN = 14000,
			ERR_HCB_MISSING,
			ERR_HCB_BULB,
			ERR_HCB_SENSOR,
			ERR_HCB_BOOTLOADER_MODE,
			ERR_HCB_GROUP_END = 14999,
			ERR_MAB_GROUP_BEGIN = 15000,
			ERR_MAB_MISSING,
			ERR_MAB_BOOTLOADER_MODE,
			ERR_MAB_GROUP_END = 15999,
			ERR_SEC_GROUP_BEGIN = 16000,
			ERR_SEC_PASSKEY_INVALID,
			ERR_SEC_INVALID_CRYPTO_KEY,
			ERR_SEC_AUTHENTICATION_FAIL,
			ERR_SEC_INVALID_PRINTER_DATA,
			ERR_SEC_INVALID_HMAC,
			ERR_SEC_UNSUPPORTED_ACTION,
			ERR_SEC_GROUP_END = 16999,
			ERR_LAM_GROUP_BEGIN = 17000,
			ERR_LAM_MISSING,
			ERR_LAM_INITIALIZATION,
			ERR_LAM_UNKNOWN_ERR,
			ERR_LAM_MAB_MISSING,
			ERR_LAM_TOP_LAM_FEED,
			ERR_LAM_BOT_LAM_FEED,
			ERR_LAM_TOP_REGISTRATION,
			ERR_LAM_STAGING,
			ERR_LAM_EARLY_JAM,
			ERR_LAM_MID_JAM,
			ERR_LAM_LATE_JAM,
			ERR_LAM_POLL_TIMEOUT,
			ERR_LAM_TOP_HEATER_FAIL,
			ERR_LAM_BOT_HEATER_FAIL,
			ERR_LAM_TOP_OVER_TEMP,
			ERR_LAM_BOT_OVER_TEMP,
			ERR_LAM_TOP_CUTTER_STALL,
			ERR_LAM_BOT_CUTTER_STALL,
			ERR_LAM_TOP_CUTTER_FAIL,
			ERR_LAM_BOT_CUTTER_FAIL,
			ERR_LAM_TOP_SENSOR_FAIL,
			ERR_LAM_BOT_SENSOR_FAIL,
			ERR_LAM_FAN_FAIL,
			ERR_LAM_EEPROM_CORRUPT,
			ERR_LAM_TBD3,
			ERR_LAM_BOTH_LAMINATES_OUT,
			ERR_LAM_TOP_LAMINATE_OUT,
			ERR_LAM_BOTTOM_LAMINATE_OUT,
			ERR_LAM_INVALID_TOP_LAMINATE,
			ERR_LAM_INVALID_BOT_LAMINATE,
			ERR_LAM_BOT_REGISTRATION,
			ERR_LAM_REMOVE_TOP_LAMINATE,
			ERR_LAM_REMOVE_BOTTOM_LAMINATE,
			ERR_LAM_REMOVE_BOTH_LAMINATES,
			ERR_LAM_TBD13,
			ERR_LAM_TBD14,
			ERR_LAM_TBD15,
			ERR_LAM_DOOR_OPEN,
			ERR_LAM_TBD16,
			ERR_LAM_INITIALIZING,
			ERR_LAM_BOOTLOADER_MODE,
			ERR_LAM_MAB_BOOTLOADER_MODE,
			ERR_LAM_GROUP_END = 17999,
			ERR_ENET_GROUP_BEGIN = 18000,
			ERR_ENET_OPEN_FAIL,
			ERR_ENET_GROUP_END = 18999,
			ERR_WIFI_GROUP_BEGIN = 19000,
			ERR_WIFI_OPEN_FAIL,
			ERR_WIFI_ACCESS_POINT_MISSING,
			ERR_WIFI_LINK_LOST,
			ERR_WIFI_INCOMPATIBLE_NETWORK,
			ERR_WIFI_ASSOCIATION_FAILED,
			ERR_WIFI_CONNECTION_FAILED,
			ERR_WIFI_GROUP_END = 19999,
			ERR_BARCODE_GROUP_BEGIN = 20000,
			ERR_SCAN_BARCODE_INIT,
			ERR_SCAN_BARCODE_READ,
			ERR_SCAN_BARCODE_NODATA,
			ERR_BARCODE_GROUP_END = 20999,
			/// <summary>
			/// Stacker codes run 21001 to 21006 in order. FW_MISSING is set to 21010 explicitly, so
			/// 21007 to 21009 have no name, and no stacker code has a case in the switch; all of
			/// them read as "Unknown error".
			/// </summary>
			ERR_STACKER_GROUP_BEGIN = 21000,
			ERR_STACKER_MISSING,
			ERR_INVALID_STACKER_CONFIG,
			ERR_STACKER_INIT_FAIL,
			ERR_STACKER_CARD_JAM,
			ERR_STACKER_ELEVATOR_JAM,
			ERR_STACKER_COMM_FAIL,
			ERR_STACKER_FW_MISSING = 21010,
			ERR_STACKER_GROUP_END = 21999
		}

		/// <summary>
		/// Returns the display text for one printer error code. Any int is accepted: the cast below
		/// never fails, and values with no case, whether named or not, including negative numbers,
		/// fall to the default branch. Zero is the one input that yields an empty string rather
		/// than a message, so callers can test for an empty result to detect the absence of an
		/// error. Example: 4003 casts to ERR_MED_CARD_JAM and returns "Card jam"; 21004 is
		/// ERR_STACKER_CARD_JAM, which has no case, so it returns "Unknown error".
		/// </summary>
		public static string GetErrorString(int nErrorCode)
		{
			// Casting an int to an enum performs no range check, so values such as 21008 or -1
			// become unnamed enum values rather than throwing; only the default branch handles
			// them.
			ErrorCodes errorCodes = (ErrorCodes)nErrorCode;
			// Starts empty so that the ERR_NONE case, which assigns nothing, returns an empty
			// string.
			string result = "";
			switch (errorCodes)
			{
			// Code 0 leaves result as the empty string, which is how "no error" is told apart from
			// a real message.
			case ErrorCodes.ERR_NONE:
				break;
			// The general codes 1 to 7 each get their own text; code 8 (ERR_CRITICAL_ERROR) has no
			// case.
			case ErrorCodes.ERR_ENGINE_NOT_READY:
				result = "Printer powering up";
				break;
			case ErrorCodes.ERR_BOOT_REGION_INTEGRITY:
				result = "Boot region integrity error";
				break;
			case ErrorCodes.ERR_PROGRAM_REGION_INTEGRITY:
				result = "Program region integrity error";
				break;
			case ErrorCodes.ERR_WATCHDOG_TIMER:
				result = "Watchdog timer error.";
				break;
			case ErrorCodes.ERR_FW_UPGRADE_INCOMPAT:
				result = "Firmware upgrade incompatibility";
				break;
			case ErrorCodes.ERR_EP_DIAG_MODE:
				result = "EP diagnostic mode error";
				break;
			case ErrorCodes.ERR_FW_UPGRADE_FAILED:
				result = "Firmware upgrade failed";
				break;
			// ZMJ codes 1001 to 1007 have cases here; 1008 (ERR_ZMJ_IDENT_ERR) through 1013
			// (ERR_ZMJ_NO_MAG_INSTALLED) have none and read as "Unknown error".
			case ErrorCodes.ERR_ZMJ_CMD_INVALID:
				result = "Invalid zmj command";
				break;
			case ErrorCodes.ERR_ZMJ_CMD_PROCESSING:
				result = "ZMJ command processing error";
				break;
			case ErrorCodes.ERR_ZMJ_JOB_XML_PARSE:
				result = "Invalid job control xml";
				break;
			case ErrorCodes.ERR_ZMJ_JOB_ALREADY_OPEN:
				result = "Job already open";
				break;
			case ErrorCodes.ERR_ZMJ_JOB_ID_INVALID:
				result = "Unrecognized job ID";
				break;
			case ErrorCodes.ERR_ZMJ_ZMOTIF_VER_INVALID:
				result = "Invalid zmj version";
				break;
			case ErrorCodes.ERR_ZMJ_NUM_COPIES_OUTOFRANGE:
				result = "No of copies out of range";
				break;
			case ErrorCodes.ERR_IMG_IMAGE_TO_PRINT_AREA:
				result = "Print area too big";
				break;
			case ErrorCodes.ERR_IMG_PRINT_TO_MEDIA_AREA:
				result = "Print media area too big";
				break;
			case ErrorCodes.ERR_IMG_FONT_RENDER:
				result = "Font rendering error";
				break;
			case ErrorCodes.ERR_IMG_DRAWING_RENDER:
				result = "Image drawing error";
				break;
			// Codes 2005 and 2006 both return the same text, "Invalid IPD data". Codes 2007 to
			// 2009 have no case.
			case ErrorCodes.ERR_IMG_IPD_DATA_INVALID:
				result = "Invalid IPD data";
				break;
			case ErrorCodes.ERR_IMG_IPD_RCV:
				result = "Invalid IPD data";
				break;
			// ZMC codes 3001 to 3019 are covered; from ERR_ZMC_MEMPOOL_ALLOC at 3020 through
			// ERR_ZMC_DEVICE_RESERVATION_FAIL at 3024 the result is "Unknown error".
			case ErrorCodes.ERR_ZMC_PRINTER_OFFLINE:
				result = "Printer offline";
				break;
			case ErrorCodes.ERR_ZMC_PRINTER_BUSY:
				result = "Printer busy";
				break;
			case ErrorCodes.ERR_ZMC_CMD_INVALID:
				result = "Invalid command";
				break;
			case ErrorCodes.ERR_ZMC_SUBCMD_INVALID:
				result = "Invalid subcommand";
				break;
			case ErrorCodes.ERR_ZMC_PARAM_01_INVALID:
				result = "Invalid parameter 1";
				break;
			case ErrorCodes.ERR_ZMC_PARAM_02_INVALID:
				result = "Invalid parameter 2";
				break;
			case ErrorCodes.ERR_ZMC_PARAM_03_INVALID:
				result = "Invalid parameter 3";
				break;
			case ErrorCodes.ERR_ZMC_CMD_PROCESSING:
				result = "Command processing error";
				break;
			case ErrorCodes.ERR_ZMC_RESPONSE_TOOBIG:
				result = "Response too large";
				break;
			case ErrorCodes.ERR_ZMC_EXPECTED_HOST_READ:
				result = "Write error";
				break;
			case ErrorCodes.ERR_ZMC_EXPECTED_HOST_WRITE:
				result = "Read error";
				break;
			case ErrorCodes.ERR_ZMC_DATA_UNDERFLOW:
				result = "Less data";
				break;
			case ErrorCodes.ERR_ZMC_DATA_OVERFLOW:
				result = "More data";
				break;
			case ErrorCodes.ERR_ZMC_COMM_SYNC:
				result = "Communication sync error";
				break;
			case ErrorCodes.ERR_ZMC_END_ACTION:
				result = "End action";
				break;
			case ErrorCodes.ERR_ZMC_CANCEL_ACTION:
				result = "Cancel action";
				break;
			case ErrorCodes.ERR_ZMC_START_ACTION_NONE:
				result = "No job in progress";
				break;
			case ErrorCodes.ERR_ZMC_START_ACTION_ALREADY:
				result = "Job already in progress";
				break;
			case ErrorCodes.ERR_ZMC_JOB_DATA:
				result = "Invalid job data";
				break;
			// The media cases are not listed in numeric order, which does not matter for a switch;
			// CARD_JAM (4003) is handled before CARD_INVALID (4002). The TBD codes 4004 to 4009
			// and INTM_AUTH_FAIL (4017) have no case.
			case ErrorCodes.ERR_MED_CARD_OUT:
				result = "Out of cards";
				break;
			case ErrorCodes.ERR_MED_CARD_JAM:
				result = "Card jam";
				break;
			case ErrorCodes.ERR_MED_CARD_INVALID:
				result = "Invalid card type";
				break;
			case ErrorCodes.ERR_MED_INTM_OUT:
				result = "Out of film";
				break;
			case ErrorCodes.ERR_MED_INTM_INVALID:
				result = "Invalid transfer media";
				break;
			case ErrorCodes.ERR_MED_INTM_JAM:
				result = "Transfer film jam";
				break;
			case ErrorCodes.ERR_MED_INTM_MOTION:
				result = "Transfer film motion error";
				break;
			case ErrorCodes.ERR_MED_CARD_NOT_DETECTED:
				result = "Card not detected";
				break;
			case ErrorCodes.ERR_MED_CARD_INSERT_TIMEOUT:
				result = "Card insert timeout.";
				break;
			// Code 4016 shares the text "Out of cards" with 4001, so the two cannot be told apart
			// from the returned string alone.
			case ErrorCodes.ERR_MED_CARD_OUT_NOT_REQRD_YET:
				result = "Out of cards";
				break;
			case ErrorCodes.ERR_DON_RIBBON_OUT:
				result = "Out of ribbon";
				break;
			case ErrorCodes.ERR_DON_RIBBON_INVALID:
				result = "Invalid ribbon";
				break;
			case ErrorCodes.ERR_DON_RIBBON_JAM:
				result = "Ribbon jam";
				break;
			case ErrorCodes.ERR_DON_RIBBON_MOTION:
				result = "Ribbon motion error";
				break;
			// The ADC (5005) and BEMF (5006) codes share "Ribbon jam" with 5003, and AUTH_FAIL
			// (5008) shares "Invalid ribbon" with 5002.
			case ErrorCodes.ERR_DON_RIBBON_ADC:
				result = "Ribbon jam";
				break;
			case ErrorCodes.ERR_DON_RIBBON_BEMF:
				result = "Ribbon jam";
				break;
			case ErrorCodes.ERR_DON_RIBBON_COLOR_DETECT:
				result = "Ribbon color detect error";
				break;
			case ErrorCodes.ERR_DON_RIBBON_AUTH_FAIL:
				result = "Invalid ribbon";
				break;
			// Most memory codes from 6001 to 6014 map to "General memory error". Two differ: 6004
			// (OUT_OF_NVM) gives "EEPROM access failure" and 6008 (FONT_DELETE) gives "Font delete
			// error". Codes 6015 (POOL_ALLOC) through 6025 have no case.
			case ErrorCodes.ERR_MEM_OUT_OF_RAM:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_OUT_OF_FLASH_EXT:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_OUT_OF_FLASH_INT:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_OUT_OF_NVM:
				result = "EEPROM access failure";
				break;
			case ErrorCodes.ERR_MEM_DATA_STORE:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_DATA_DELETE:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_FONT_STORE:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_FONT_DELETE:
				result = "Font delete error";
				break;
			case ErrorCodes.ERR_MEM_FLASH_PROG_FPGA:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_FLASH_ERASE_FPGA:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_FLASH_PROG_EP:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_FLASH_ERASE_EP:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_FLASH_PROG_IP:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_MEM_FLASH_ERASE_IP:
				result = "General memory error";
				break;
			case ErrorCodes.ERR_ENG_CARD_FEED:
				result = "Card feed error";
				break;
			case ErrorCodes.ERR_ENG_CARD_CLEAN:
				result = "Card clean error";
				break;
			case ErrorCodes.ERR_ENG_CARD_FLIP:
				result = "Card flip error";
				break;
			case ErrorCodes.ERR_ENG_CARD_EJECT:
				result = "Card eject error";
				break;
			case ErrorCodes.ERR_ENG_HEAD_TEMP_OVER:
				result = "High print head temperature";
				break;
			case ErrorCodes.ERR_ENG_HEAD_TEMP_UNDER:
				result = "Print head temp error";
				break;
			case ErrorCodes.ERR_ENG_PROTOCOL:
				result = "Protocol error";
				break;
			case ErrorCodes.ERR_ENG_DOOR_OPEN:
				result = "Cover open";
				break;
			case ErrorCodes.ERR_ENG_EP_SCRIPT_INVALID:
				result = "Invalid ep script";
				break;
			case ErrorCodes.ERR_ENG_PH_CAM_HOME:
				result = "Print head motion error.";
				break;
			case ErrorCodes.ERR_ENG_XFER_ROLLERS_TEMP_OVER:
				result = "Rollers over temp";
				break;
			case ErrorCodes.ERR_ENG_XFER_ROLLERS_TEMP_UNDER:
				result = "Rollers under temp";
				break;
			case ErrorCodes.ERR_ENG_MOT_VOLT_RANGE:
				result = "Motor voltage error";
				break;
			case ErrorCodes.ERR_ENG_EP_SCRIPT_PROCESSING:
				result = "Engine: EP script processing error";
				break;
			case ErrorCodes.ERR_ENG_MAG_RETRACE:
				result = "Engine: Mag retrace error";
				break;
			case ErrorCodes.ERR_ENG_CARD_XFER:
				result = "Engine: Card transfer error";
				break;
			case ErrorCodes.ERR_ENG_CARD_REJECT:
				result = "Engine: Card reject error";
				break;
			// Only ERR_OCP_UNRESPONSIVE (8001) has text in this block; ERR_OCP_TX (8002) reads as
			// "Unknown error".
			case ErrorCodes.ERR_OCP_UNRESPONSIVE:
				result = "OCP no response";
				break;
			case ErrorCodes.ERR_MAG_READ:
				result = "Mag read failure";
				break;
			case ErrorCodes.ERR_MAG_WRITE_VERIF:
				result = "Mag write failure";
				break;
			case ErrorCodes.ERR_MAG_RCV:
				result = "Mag receive error";
				break;
			case ErrorCodes.ERR_MAG_NO_FLUX_CHGS:
				result = "No mag stripe";
				break;
			case ErrorCodes.ERR_CONTACT_READ:
				result = "Contact smartcard read error";
				break;
			case ErrorCodes.ERR_CONTACT_WRITE_VERIF:
				result = "Contact smartcard write error";
				break;
			case ErrorCodes.ERR_CONTACTLESS_READ:
				result = "Contactless smartcard read error";
				break;
			case ErrorCodes.ERR_CONTACTLESS_WRITE_VERIF:
				result = "Contactless smartcard write error";
				break;
			// USB codes 12001 to 12008 are covered; 12009 (ERR_USB_MSG_SYNC_ERROR) is not.
			case ErrorCodes.ERR_USB_LOCKED:
				result = "USB locked";
				break;
			case ErrorCodes.ERR_USB_OPEN_FAIL:
				result = "USB open failed";
				break;
			case ErrorCodes.ERR_USB_HANDLE_ERROR:
				result = "USB handle error";
				break;
			case ErrorCodes.ERR_USB_SHORT_MSG:
				result = "Short usb message";
				break;
			case ErrorCodes.ERR_USB_MSG_ERROR:
				result = "USB message error";
				break;
			case ErrorCodes.ERR_USB_PAYLOAD_PENDING:
				result = "USB payload pending";
				break;
			case ErrorCodes.ERR_USB_PAYLOAD_TOOBIG:
				result = "USB payload too big";
				break;
			case ErrorCodes.ERR_USB_RESTART:
				result = "USB restart failure";
				break;
			// Job codes 13001 to 13007 are covered; 13008 (ERR_JOB_ALREADY_MAX_NUM) falls to the
			// default.
			case ErrorCodes.ERR_JOB_CREATION:
				result = "Job creation failure";
				break;
			case ErrorCodes.ERR_JOB_QUEUE:
				result = "Print job queuing failure";
				break;
			case ErrorCodes.ERR_JOB_NOT_FOUND:
				result = "Job not found";
				break;
			case ErrorCodes.ERR_JOB_INSUF_MEM_TO_ACCEPT:
				result = "Insufficient memory to accept";
				break;
			case ErrorCodes.ERR_JOB_EP_PROCESSING:
				result = "Job ep processing";
				break;
			case ErrorCodes.ERR_JOB_CANCELLED:
				result = "Cancelled at ocp";
				break;
			case ErrorCodes.ERR_JOB_ABORTED:
				result = "Aborted by error";
				break;
			// HCB codes 14001 to 14003 have text and 14004 does not. In the MAB block only 15001
			// has a case, which returns "RFID initialization error".
			case ErrorCodes.ERR_HCB_MISSING:
				result = "HCB initialization error";
				break;
			case ErrorCodes.ERR_HCB_BULB:
				result = "HCB bulb error";
				break;
			case ErrorCodes.ERR_HCB_SENSOR:
				result = "HCB sensor error.";
				break;
			case ErrorCodes.ERR_MAB_MISSING:
				result = "RFID initialization error";
				break;
			// Laminator codes start at 17001 (MISSING), 17002 (INITIALIZATION), 17003
			// (UNKNOWN_ERR) and so on in declared order. The TBD members, the REMOVE_* and
			// BOT_REGISTRATION codes, and the INITIALIZING and bootloader codes have no case.
			case ErrorCodes.ERR_LAM_MISSING:
				result = "Laminator missing";
				break;
			case ErrorCodes.ERR_LAM_INITIALIZATION:
				result = "Laminator failed init";
				break;
			case ErrorCodes.ERR_LAM_UNKNOWN_ERR:
				result = "Unknown laminator error";
				break;
			case ErrorCodes.ERR_LAM_MAB_MISSING:
				result = "Laminator rfid board missing";
				break;
			case ErrorCodes.ERR_LAM_TOP_LAM_FEED:
				result = "Top laminate feed";
				break;
			case ErrorCodes.ERR_LAM_BOT_LAM_FEED:
				result = "Bottom laminate feed";
				break;
			case ErrorCodes.ERR_LAM_TOP_REGISTRATION:
				result = "Laminate registration";
				break;
			case ErrorCodes.ERR_LAM_STAGING:
				result = "Staging";
				break;
			case ErrorCodes.ERR_LAM_EARLY_JAM:
				result = "Early card jam";
				break;
			case ErrorCodes.ERR_LAM_MID_JAM:
				result = "Mid card jam";
				break;
			case ErrorCodes.ERR_LAM_LATE_JAM:
				result = "Late card jam";
				break;
			case ErrorCodes.ERR_LAM_POLL_TIMEOUT:
				result = "Poll timeout";
				break;
			case ErrorCodes.ERR_LAM_TOP_HEATER_FAIL:
				result = "Top heater fail";
				break;
			case ErrorCodes.ERR_LAM_BOT_HEATER_FAIL:
				result = "Bottom heater fail";
				break;
			case ErrorCodes.ERR_LAM_TOP_OVER_TEMP:
				result = "Top over temp";
				break;
			case ErrorCodes.ERR_LAM_BOT_OVER_TEMP:
				result = "Bottom over temp";
				break;
			case ErrorCodes.ERR_LAM_TOP_CUTTER_STALL:
				result = "Top cutter stall";
				break;
			case ErrorCodes.ERR_LAM_BOT_CUTTER_STALL:
				result = "Bottom cutter stall";
				break;
			case ErrorCodes.ERR_LAM_TOP_CUTTER_FAIL:
				result = "Top cutter fail";
				break;
			case ErrorCodes.ERR_LAM_BOT_CUTTER_FAIL:
				result = "Bottom cutter fail";
				break;
			case ErrorCodes.ERR_LAM_TOP_SENSOR_FAIL:
				result = "Top sensor fail";
				break;
			case ErrorCodes.ERR_LAM_BOT_SENSOR_FAIL:
				result = "Bottom sensor fail";
				break;
			case ErrorCodes.ERR_LAM_FAN_FAIL:
				result = "Fan fail";
				break;
			case ErrorCodes.ERR_LAM_EEPROM_CORRUPT:
				result = "Eeprom params corrupt";
				break;
			case ErrorCodes.ERR_LAM_BOTH_LAMINATES_OUT:
				result = "Both laminates out";
				break;
			case ErrorCodes.ERR_LAM_TOP_LAMINATE_OUT:
				result = "Top laminate out";
				break;
			case ErrorCodes.ERR_LAM_BOTTOM_LAMINATE_OUT:
				result = "Bottom laminate out";
				break;
			case ErrorCodes.ERR_LAM_INVALID_TOP_LAMINATE:
				result = "Invalid top laminate";
				break;
			case ErrorCodes.ERR_LAM_INVALID_BOT_LAMINATE:
				result = "Invalid bottom laminate";
				break;
			case ErrorCodes.ERR_LAM_DOOR_OPEN:
				result = "Laminator cover open";
				break;
			// WIFI codes 19002 to 19006 are covered; 19001 (ERR_WIFI_OPEN_FAIL) has no case. The
			// ENET, SEC, barcode and stacker blocks have no cases at all.
			case ErrorCodes.ERR_WIFI_ACCESS_POINT_MISSING:
				result = "Wifi access point missing";
				break;
			case ErrorCodes.ERR_WIFI_LINK_LOST:
				result = "Wifi link lost";
				break;
			case ErrorCodes.ERR_WIFI_INCOMPATIBLE_NETWORK:
				result = "Wifi incompatible network";
				break;
			case ErrorCodes.ERR_WIFI_ASSOCIATION_FAILED:
				result = "Wifi association failed";
				break;
			case ErrorCodes.ERR_WIFI_CONNECTION_FAILED:
				result = "Wifi connection failed";
				break;
			// Catches every value without a case above: named codes left out of the switch, BEGIN
			// and END markers, and integers with no enum name at all.
			default:
				result = "Unknown error";
				break;
			}
			// Never null: every branch either assigns a literal or keeps the initial empty string.
			return result;
		}
	}
}
