/*
 * Plain data holders for groups of printer settings: magnetic and smart card encoding, tools and
 * utilities, toolbox security, power and mechanical adjustments, and discovered printer details.
 * The page classes hold their parts in public fields, and nothing in this code creates those
 * parts, so a caller must create and assign each part before reading through its page. None of the
 * types has logic, so every value keeps its language default (false, 0 or null) until a caller
 * sets it. Several types derive from NotifyPropertyChanged, but their members are automatic
 * properties, which raise nothing when set.
 */
using System.Net.Sockets;


using System.Windows.Forms;
using System.Collections.ObjectModel;

using Zebra.Printing.ZMJXML;


namespace Zebra.Printing.Communication
{
  /// <summary>
  /// The encoding parameters appear once without a prefix and again with T1, T2 and T3 prefixes,
  /// and each set is stored separately; nothing here copies values between the general set and a
  /// track set, so the code that reads them chooses which set applies.
  /// </summary>
  public class MagneticEncodingPage: NotifyPropertyChanged
  {
    #region Members
    /// <summary>
    /// Unlike the other members, Passkey is a field, not a property, and it starts as null.
    /// </summary>
    public string Passkey;
    public bool DisableEncoding { get; set; }
    public bool EncodingOnly { get; set; }
    public bool EncoderVerification { get; set; }
    public int EncodingType { get; set; }
    public int TrackSelected { get; set; }
    public int BitDensity { get; set; }
    public string StartSentinal { get; set; }
    public int CharSize { get; set; }
    public string StartSentinaloffset { get; set; }
    public int LRCParity { get; set; }
    public string EndSentinal { get; set; }
    public int Track1EncodingType { get; set; }
    public bool Track1Selected { get; set; }
    public int T1BitDensity { get; set; }
    public string T1StartSentinal { get; set; }
    public int T1CharSize { get; set; }
    public string T1StartSentinaloffset { get; set; }
    public int T1LRCParity { get; set; }
    public string T1EndSentinal { get; set; }
    public int Track2EncodingType { get; set; }
    public bool Track2Selected { get; set; }
    public int T2BitDensity { get; set; }
    public string T2StartSentinal { get; set; }
    public int T2CharSize { get; set; }
    public string T2StartSentinaloffset { get; set; }
    public int T2LRCParity { get; set; }
    public string T2EndSentinal { get; set; }
    public int Track3EncodingType { get; set; }
    public bool Track3Selected { get; set; }
    public int T3BitDensity { get; set; }
    public string T3StartSentinal { get; set; }
    public int T3CharSize { get; set; }
    public string T3StartSentinaloffset { get; set; }
    public int T3LRCParity { get; set; }
    public string T3EndSentinal { get; set; }
    public int Coercivity { get; set; }
    /// <summary>
    /// Track1 to Track3 sit beside the TrackNSelected and TrackNChecked flags, but the class keeps
    /// no link between a track's string and its flags.
    /// </summary>
    public string Track1 { get; set; }
    public string Track2 { get; set; }
    public string Track3 { get; set; }
    public bool Track1Checked { get; set; }
    public bool Track2Checked { get; set; }
    public bool Track3Checked { get; set; }
    #endregion

    #region Constructor
    /// <summary>
    /// The empty constructor leaves each flag false, each numeric setting 0 and each string null.
    /// </summary>
    public MagneticEncodingPage()
    {

    }
    #endregion
  }


  /// <summary>
  /// Address and Length are not checked here, so a zero or negative value is stored as given.
  /// </summary>
  public class SmartcardEncodingPage
  {
    #region Members
    public int CardEncoderIndex { get; set; }
    public bool ContactEncoding { get; set; }
    public int CardTypeIndex { get; set; }
    public int Address { get; set; }
    public int Length { get; set; }
    public bool Hex { get; set; }
    public string Input { get; set; }
    public string PIN { get; set; }
    public bool OutputHex { get; set; }
    public string Messages { get; set; }
    #endregion
  }



  public class EncodingSettingspage
  {
    #region Members
    /// <summary>
    /// Both parts are fields that start as null, so reading MagneticEncoding.Passkey on a new
    /// EncodingSettingspage throws a NullReferenceException until a MagneticEncodingPage has been
    /// assigned.
    /// </summary>
    public MagneticEncodingPage MagneticEncoding;
    public SmartcardEncodingPage SmartcardEncoding;


    #endregion

  }

  public class ToolsUtilities_TestCard : NotifyPropertyChanged
  {
    #region Members
    public string FrontSide { get; set; }
    public string BackSide { get; set; }
    #endregion
  }

  /// <summary>
  /// Bitmap wraps unmanaged GDI+ resources, and this class does not implement IDisposable, so the
  /// code that assigns FrontSide and BackSide decides when to dispose them; assigning a new image
  /// does not dispose the old one.
  /// </summary>
  public class ToolsUtilities_PrintPRN
  {
    #region Members
    public string Filename { get; set; }
    public System.Drawing.Bitmap FrontSide { get; set; }
    public System.Drawing.Bitmap BackSide { get; set; }
    #endregion
  }

  public class ToolsUtilities_CleanPrinter
  {
    #region Members
    /// <summary>
    /// Each last-cleaning count is paired with a MinMaxVal interval, but this class does not
    /// compare the two.
    /// </summary>
    public int SidecardLastcleaning { get; set; }
    public MinMaxVal SidecardInterval { get; set; }

    public int FrontcardLastcleaning { get; set; }
    public MinMaxVal FrontcardInterval { get; set; }

    public int HeaterrollerLastcleaning { get; set; }
    public MinMaxVal HeaterrollerInterval { get; set; }
    #endregion
  }

  public class ToolsUtilities_CleanLaminator
  {
    #region Members
    public int CardLastcleaning { get; set; }
    public MinMaxVal CardInterval { get; set; }

    public int RollerLastcleaning { get; set; }
    public MinMaxVal RollerInterval { get; set; }

    public int OvenLastcleaning { get; set; }
    public MinMaxVal OvenInterval { get; set; }
    #endregion
  }

  public class ToolsUtilities_Diagnostics
  {
    #region Members
    /// <summary>
    /// Each diagnostic selection is a plain int with no named values here, so the code that reads
    /// these numbers gives them their meaning.
    /// </summary>
    public int MotorCommand { get; set; }
    public int MotorSpeed { get; set; }
    public int MotorPeriod { get; set; }
    public int MotorDirection { get; set; }
    public int MotorRPM { get; set; }
    public int FanCommand { get; set; }
    public int TransportFrom { get; set; }
    public int TransportTo { get; set; }
    public int PanelCommand { get; set; }
    public int SensorCommand { get; set; }
    public int OtherGroup { get; set; }
    public int OtherCommand { get; set; }
    #endregion
  }

  /// <summary>
  /// All five parts are fields that stay null until a caller assigns them.
  /// </summary>
  public class ToolsUtilitiesPage
  {
    #region Members

    public ToolsUtilities_TestCard TestCard;
    public ToolsUtilities_PrintPRN PrintPRN;
    public ToolsUtilities_CleanPrinter CleanPrinter;
    public ToolsUtilities_CleanLaminator CleanLaminator;
    public ToolsUtilities_Diagnostics Diagnostics;
    #endregion
  }

  /// <summary>
  /// All three parts stay null until a caller assigns them.
  /// </summary>
  public class ToolboxSettings
  {
    #region Members
    public ToolboxSettings_SecurityOptions SecurityOptions;
    public ToolboxSettings_ToolboxPassword ToolboxPassword;
    public ToolboxSettings_SecurityRole SecurityRole;
    #endregion
  }


  public class ToolboxSettings_SecurityOptions
  {
    #region Members
    public bool EraseJobData { get; set; }
    public int SuppressErrorMessage { get; set; }
    #endregion
  }

  public class ToolboxSettings_ToolboxPassword
  {
    #region Members
    public bool DisplayCharacters { get; set; }
    public string OldPassword { get; set; }
    public string Newpassword { get; set; }
    public string ConfirmPassword { get; set; }
    #endregion
  }

  public class ToolboxSettings_SecurityRole
  {
    #region Members
    public string User { get; set; }
    /// <summary>
    /// ObservableCollection raises CollectionChanged when items are added or removed, but assigning
    /// a whole new collection to these automatic properties raises no notice, and both start as
    /// null.
    /// </summary>
    public ObservableCollection<string> AvailableFeature { get; set; }
    public ObservableCollection<string> RestrictedFeature { get; set; }
    #endregion
  }

  /// <summary>
  /// Despite its name, this is a class, so copies of a reference share one set of flags; page1 to
  /// page15 make fifteen flags, each false by default.
  /// </summary>
  public class _SecurityRoleStruct
  {
    #region Members
    public string UserName;
    public bool page1;
    public bool page2;
    public bool page3;
    public bool page4;
    public bool page5;
    public bool page6;
    public bool page7;
    public bool page8;
    public bool page9;
    public bool page10;
    public bool page11;
    public bool page12;
    public bool page13;
    public bool page14;
    public bool page15;
    #endregion
  }



  /// <summary>
  /// The power levels are plain ints, and no range is kept here.
  /// </summary>
  public class AdvancedSettings_PowerAdjustments : NotifyPropertyChanged
  {
    #region Members
    public int yellow { get; set; }
    public int magenta { get; set; }
    public int cyan { get; set; }
    public int uvFront { get; set; }
    public int uvBack { get; set; }
    public int inhibit { get; set; }

    public int kFront { get; set; }
    public int kBack { get; set; }
    public int kDye { get; set; }
    public int helper { get; set; }
    #endregion

  }


  public class AdvancedSettings_MechanicalAdjustments : NotifyPropertyChanged
  {
    #region Members
    /// <summary>
    /// The offsets are signed ints, so negative values are stored as given.
    /// </summary>
    public int filmPrintStartOffset { get; set; }
    public int filmEndTransferOffset { get; set; }
    public int cardMagXOffset { get; set; }
    public int cardSmartcardXOffset { get; set; }
    public int cardTransferStartYOffset { get; set; }
    public int cardTransferEndYOffset { get; set; }
    public int cardTransferRollYOffset { get; set; }
    public int filmExtraTransferTakeupMove { get; set; }
    public int ribbonsensoroffset { get; set; }
    public int CardCenterXOffset { get; set; }
    public int CardCenterYOffset { get; set; }
    #endregion
  }

  /// <summary>
  /// isGood is set apart from strStatus and details, and the class keeps no link between them.
  /// </summary>
  public class PrinterDiscoveryInformation
  {
    #region Members
    public string printerName { get; set; }
    public string serialNumber { get; set; }
    public string ipAddress { get; set; }
    public string connectionType { get; set; }
    public string strStatus { get; set; }
    public bool isGood { get; set; }
    public string details { get; set; }
    #endregion
  }
}
