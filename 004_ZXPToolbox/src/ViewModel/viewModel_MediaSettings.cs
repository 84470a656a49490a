/*
 * Backs the media settings page: the printing options, card, ribbon and laminator objects the page
 * binds to, which are read from and written back to the shared devmode.
 * GetPrinterSettingsInformation sends a request whose completion handler adopts the returned
 * objects, copies devmode values in and fills each section; setters that touch _Ribbon or
 * _PrintingOptions need that handler to have run. The ribbon section keeps the combination list,
 * the selected index and the front and back colors in step. The Init methods rebuild the list and
 * pick an index from the colors, and SaveRibbonCombinations maps an index back to colors.
 */
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZXPToolbox.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ZXPToolbox.ViewModel
{
    public partial class viewModel_MediaSettings : viewModel_Page
    {
        /// <summary>
        /// Allows the card save and restore actions. The Card setter sets it true only when the
        /// card's partNumber contains "Custom", and CardSave_Click sends the settings request only
        /// while it is true.
        /// </summary>
        private bool _EnableCardSaveRestore;
        /// <summary>
        /// Caption of the front UV/inhibit button. It becomes "Front Uv..." for YMCUV_K media and
        /// "Front Inhibit..." for the two inhibit media types, written by the settings completion
        /// handler and by UpdateUvOvButtons.
        /// </summary>
        private string _SetFrontContent;
        private string _SetBackContent;
        /// <summary>
        /// Landscape and Portrait are separate flags for one choice. Setting one does not clear the
        /// other; PrintOptionsRestoreDefaults sets them together.
        /// </summary>
        private bool _Landscape;
        private bool _Portrait;
        /// <summary>
        /// _PrintBothSide and _PrintBothSideNo are independent flags for one yes/no choice, and the
        /// list builders read one or the other depending on media type. The YMCKH cases, and YMCI
        /// when front prints on back, test _PrintBothSideNo, so with both flags false they build
        /// two-sided lists while builders testing _PrintBothSide build one-sided ones.
        /// </summary>
        private bool _PrintBothSide;
        private bool _PrintBothSideNo;
        /// <summary>
        /// Only a true assignment to SwapFrontBack or SwapFrontBackNo changes printFrontOnBackSide
        /// and rebuilds the ribbon list. _SwapFrontBack decides which Init family the print-side
        /// setters and RibbonDefaults_Click call.
        /// </summary>
        private bool _SwapFrontBack;
        private bool _SwapFrontBackNo;
        /// <summary>
        /// Four independent rotation flags; PrintOptionsRestoreDefaults is the only place that sets
        /// them as a group, with RotateNone true and the others false.
        /// </summary>
        private bool _RotateNone;
        private bool _RotateFront;
        private bool _RotateBack;
        private bool _RotateBoth;

        /// <summary>
        /// Public transfer values for the selected card. The Card setter writes these fields
        /// directly and then raises each property by name, and SaveCardValues copies them back. The
        /// "1" values map to the card's single entries and the "2" values to its double entries;
        /// for temperatures, Front maps to top and Back maps to bottom.
        /// </summary>
        public int nTemp1Front;
        public int nTemp1Back;
        public int nTemp2Front;
        public int nTemp2Back;
        public float fSpeed1Input;
        public float fSpeed1Output;
        public float fSpeed2Input;
        public float fSpeed2Output;
        /// <summary>
        /// Laminator adjustments loaded by the Card setter from the card's lamAdjustments entries
        /// for top temperature, bottom temperature and speed.
        /// </summary>
        public int nLaminatorTop;
        public int nLaminatorBottom;
        public float fLaminatorSpeed;

        /// <summary>
        /// These four section objects are null until GetPrinterSettingsInformation_Completed
        /// assigns them from the response. The print-side, swap and ribbon members dereference
        /// _Ribbon and _PrintingOptions without checks, so they rely on that callback having run.
        /// </summary>
        private PrinterSettings_PrintingOptions _PrintingOptions;
        private PrinterSettings_Card _CardPage;
        private PrinterSettings_Ribbon _Ribbon;
        private PrinterSettings_Laminator _Laminator;
        /// <summary>
        /// Index into _RibbonCombination, kept equal to _Ribbon.RibbonCombination. The Init methods
        /// write both fields directly, so rebuilding a list does not pass through the
        /// SelectedRibbonCombination setter and does not re-run SaveRibbonCombinations.
        /// </summary>
        private int _SelectedRibbonCombination;
        /// <summary>
        /// Copy of the laminatorPresent capability. The settings completion handler sets it and
        /// raises its change once all sections are filled.
        /// </summary>
        private bool _LaminatorPresent;

        /// <summary>
        /// Display strings for card source, destination, image size and coercivity. CardPage stores
        /// positions in these arrays, so CardSource 1 selects "Feeder catridge" and CardDestination
        /// 0 selects "Output hopper".
        /// </summary>
        private string[] strCardsource = new string[] { "Manual feed slot", "Feeder catridge", "Already in printer" };
        private string[] strCarddestination = new string[] { "Output hopper", "Reject tray", "Leave in printer" };
        private string[] strimagesize = new string[] { "P640i Compatibility (578*952 pixels)", "Edge to Edge (648*1024 pixels)" };
        private string[] strCoercivity = new string[] { "None", "Low", "High" };
        /// <summary>
        /// Bound list of laminator source names; it is replaced as a whole through the
        /// LaminatorSources setter.
        /// </summary>
        private List<string> _LaminatorSources = new List<string>();
        public ObservableCollection<CustomCardInfo> oCards = new ObservableCollection<CustomCardInfo>();
        /// <summary>
        /// The card currently shown. Card returns and replaces it, and the card save handlers send
        /// it after SaveCardValues has copied the edited values into it.
        /// </summary>
        public CustomCardInfo oCard = new CustomCardInfo();
        /// <summary>
        /// Display strings for the current media type. Entries are added in the order that
        /// SaveRibbonCombinations uses as index values, so reordering entries in a builder also
        /// means changing the matching case there.
        /// </summary>
        private ObservableCollection<string> _RibbonCombination = new ObservableCollection<string>();

        #region Properties

        public string SetFrontContent
        {
            get { return _SetFrontContent; }
            set
            {
                _SetFrontContent = value;
                OnPropertyChanged( "SetFrontContent" );
            }
        }

        public string SetBackContent
        {
            get { return _SetBackContent; }
            set
            {
                _SetBackContent = value;
                OnPropertyChanged( "SetBackContent" );
            }
        }

        public bool Landscape
        {
            get { return _Landscape; }
            set
            {
                _Landscape = value;
                OnPropertyChanged( "Landscape" );
            }
        }

        public bool Portrait
        {
            get { return _Portrait; }
            set
            {
                _Portrait = value;
                OnPropertyChanged( "Portrait" );
            }
        }

        /// <summary>
        /// Any assignment, true or false, rebuilds the ribbon list and sets printSide: BOTH when
        /// true, otherwise BACK when front prints on back and FRONT when not. Only the true path
        /// first recomputes the colors through SetNewColor.
        /// </summary>
        public bool PrintBothSide
        {
            get { return _PrintBothSide; }
            set
            {
                _PrintBothSide = value;
                OnPropertyChanged( "PrintBothSide" );
                if ( _PrintBothSide )
                {
                    // The colors go through locals to SetNewColor and are written back before the
                    // rebuild, so the Init method chooses its index from the recomputed pair.
                    Print_Type newFront = _Ribbon.FrontColor;
                    Print_Type newBack = _Ribbon.backColor;
                    SetNewColor( viewModel_Page.devmode.dm.dmMediaType, true, ref newFront, ref newBack );
                    _Ribbon.FrontColor = newFront;
                    _Ribbon.backColor = newBack;
                    if ( _SwapFrontBack )
                    {
                        // The front-on-back list is built from printSide, so it is set first.
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_BOTH;
                        InitRibbonCombinationFrontOnBack();
                    }
                    else
                    {
                        // _PrintBothSide is already updated above, so the normal builder produces
                        // the two-sided list for this media type.
                        InitRibbonCombination( ( MediaType )viewModel_Page.devmode.dm.dmMediaType, viewModel_Page.devmode.printSide );
                    }
                    // printSide is set again after the rebuild. It therefore overrides any
                    // printSide that the Init method wrote.
                    _PrintingOptions.printSide = PrintSide.PRINT_SIDE_BOTH;
                }
                else if ( _SwapFrontBack )
                {
                    // printSide is assigned only after the rebuild. This overrides the FRONT that
                    // the one-sided YMCK and YMCKH front-on-back cases write.
                    InitRibbonCombinationFrontOnBack();
                    _PrintingOptions.printSide = PrintSide.PRINT_SIDE_BACK;
                }
                else
                {
                    // The one-sided YMCK and YMCKH cases of InitRibbonCombination also write
                    // printSide FRONT. The assignment after the call sets the final value either
                    // way.
                    InitRibbonCombination( ( MediaType )viewModel_Page.devmode.dm.dmMediaType, viewModel_Page.devmode.printSide );
                    _PrintingOptions.printSide = PrintSide.PRINT_SIDE_FRONT;
                }
                OnPropertyChanged( "ribbon" );
            }
        }

        /// <summary>
        /// Counterpart of PrintBothSide. When set true, colors are recomputed for one side and the
        /// unused side's color is cleared before the rebuild. When set false, printSide becomes
        /// BOTH and the list is rebuilt without recomputing colors.
        /// </summary>
        public bool PrintBothSideNo
        {
            get { return _PrintBothSideNo; }
            set
            {
                _PrintBothSideNo = value;
                OnPropertyChanged( "PrintBothSideNo" );
                if ( _PrintBothSideNo )
                {
                    Print_Type newFront = _Ribbon.FrontColor;
                    Print_Type newBack = _Ribbon.backColor;
                    SetNewColor( viewModel_Page.devmode.dm.dmMediaType, false, ref newFront, ref newBack );
                    _Ribbon.FrontColor = newFront;
                    _Ribbon.backColor = newBack;
                    // With front printed on back, the back is the only printed side: printSide
                    // becomes BACK and FrontColor NONE. InitRibbonCombinationFrontOnBack then
                    // reads both of these values.
                    if ( _SwapFrontBack )
                    {
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_BACK;
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_NONE;
                        InitRibbonCombinationFrontOnBack();
                    }
                    else
                    {
                        // Only the front is printed. printSide FRONT and backColor NONE are set
                        // first, and the one-sided cases of InitRibbonCombination then write their
                        // own front/back pair.
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_FRONT;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                        InitRibbonCombination( ( MediaType )viewModel_Page.devmode.dm.dmMediaType, viewModel_Page.devmode.printSide );
                    }
                }
                else
                {
                    // printSide is set before the rebuild. The front-on-back builders for YMCK,
                    // the default media and the inhibit and UV types test printSide == BOTH to
                    // choose the two-sided list.
                    _PrintingOptions.printSide = PrintSide.PRINT_SIDE_BOTH;
                    if ( _SwapFrontBack )
                    {
                        InitRibbonCombinationFrontOnBack();
                    }
                    else
                    {
                        InitRibbonCombination( ( MediaType )viewModel_Page.devmode.dm.dmMediaType, viewModel_Page.devmode.printSide );
                    }
                }
                OnPropertyChanged( "ribbon" );
            }
        }

        /// <summary>
        /// Acts only when set true; assigning false only stores the flag and raises its change. On
        /// true, printSide is derived from _PrintBothSide, printFrontOnBackSide is set so the
        /// button updaters read the sides swapped, and the list is rebuilt in Back / Front form.
        /// </summary>
        public bool SwapFrontBack
        {
            get { return _SwapFrontBack; }
            set
            {
                _SwapFrontBack = value;
                OnPropertyChanged( "SwapFrontBack" );
                if ( _SwapFrontBack )
                {
                    Print_Type newFront = _Ribbon.FrontColor;
                    Print_Type newBack = _Ribbon.backColor;
                    SetNewColor( viewModel_Page.devmode.dm.dmMediaType, _PrintBothSide, ref newFront, ref newBack );
                    _Ribbon.FrontColor = newFront;
                    _Ribbon.backColor = newBack;
                    // printSide is set before the rebuild because InitRibbonCombinationFrontOnBack
                    // and its inhibit and UV helpers test it. For example, _PrintBothSide false
                    // gives BACK, so YMCUV_K media gets the single "YMCUvK Back" entry.
                    _PrintingOptions.printSide = _PrintBothSide ? PrintSide.PRINT_SIDE_BOTH : PrintSide.PRINT_SIDE_BACK;
                    _PrintingOptions.printFrontOnBackSide = true;
                    InitRibbonCombinationFrontOnBack();
                }
            }
        }

        /// <summary>
        /// Reverse of SwapFrontBack. On true, printSide becomes BOTH or FRONT, printFrontOnBackSide
        /// is cleared and the normal builder makes the Front / Back list; assigning false has no
        /// further effect.
        /// </summary>
        public bool SwapFrontBackNo
        {
            get { return _SwapFrontBackNo; }
            set
            {
                _SwapFrontBackNo = value;
                OnPropertyChanged( "SwapFrontBackNo" );
                if ( _SwapFrontBackNo )
                {
                    Print_Type newFront = _Ribbon.FrontColor;
                    Print_Type newBack = _Ribbon.backColor;
                    SetNewColor( viewModel_Page.devmode.dm.dmMediaType, _PrintBothSide, ref newFront, ref newBack );
                    _Ribbon.FrontColor = newFront;
                    _Ribbon.backColor = newBack;
                    _PrintingOptions.printSide = _PrintBothSide ? PrintSide.PRINT_SIDE_BOTH : PrintSide.PRINT_SIDE_FRONT;
                    _PrintingOptions.printFrontOnBackSide = false;
                    InitRibbonCombination( ( MediaType )viewModel_Page.devmode.dm.dmMediaType, viewModel_Page.devmode.printSide );
                }
            }
        }

        public bool RotateNone
        {
            get { return _RotateNone; }
            set
            {
                _RotateNone = value;
                OnPropertyChanged( "RotateNone" );
            }
        }

        public bool RotateFront
        {
            get { return _RotateFront; }
            set
            {
                _RotateFront = value;
                OnPropertyChanged( "RotateFront" );
            }
        }

        public bool RotateBack
        {
            get { return _RotateBack; }
            set
            {
                _RotateBack = value;
                OnPropertyChanged( "RotateBack" );
            }
        }

        public bool RotateBoth
        {
            get { return _RotateBoth; }
            set
            {
                _RotateBoth = value;
                OnPropertyChanged( "RotateBoth" );
            }
        }

        public string[] Cardsource
        {
            get { return strCardsource; }
        }

        public string[] CardDestination
        {
            get { return strCarddestination; }
        }

        public string[] Imagesize
        {
            get { return strimagesize; }
        }

        public int Temp1Front
        {
            get { return nTemp1Front; }
            set
            {
                nTemp1Front = value;
                OnPropertyChanged( "Temp1Front" );
            }
        }

        public string[] Coercivity
        {
            get { return strCoercivity; }
        }

        public List<string> LaminatorSources
        {
            get { return _LaminatorSources; }
            set
            {
                _LaminatorSources = value;
                OnPropertyChanged( "LaminatorSources" );
            }
        }

        public bool EnableCardSaveRestore
        {
            get { return _EnableCardSaveRestore; }
            set
            {
                _EnableCardSaveRestore = value;
                OnPropertyChanged( "EnableCardSaveRestore" );
            }
        }

        public int Temp1Back
        {
            get { return nTemp1Back; }
            set
            {
                nTemp1Back = value;
                OnPropertyChanged( "Temp1Back" );
            }
        }

        public int Temp2Front
        {
            get { return nTemp2Front; }
            set
            {
                nTemp2Front = value;
                OnPropertyChanged( "Temp2Front" );
            }
        }

        public int Temp2Back
        {
            get { return nTemp2Back; }
            set
            {
                nTemp2Back = value;
                OnPropertyChanged( "Temp2Back" );
            }
        }

        public float Speed1Input
        {
            get { return fSpeed1Input; }
            set
            {
                fSpeed1Input = value;
                OnPropertyChanged( "Speed1Input" );
            }
        }

        public float Speed1Output
        {
            get { return fSpeed1Output; }
            set
            {
                fSpeed1Output = value;
                OnPropertyChanged( "Speed1Output" );
            }
        }

        public float Speed2Input
        {
            get { return fSpeed2Input; }
            set
            {
                fSpeed2Input = value;
                OnPropertyChanged( "Speed2Input" );
            }
        }

        public float Speed2Output
        {
            get { return fSpeed2Output; }
            set
            {
                fSpeed2Output = value;
                OnPropertyChanged( "Speed2Output" );
            }
        }

        public int LaminatorTop
        {
            get { return nLaminatorTop; }
            set
            {
                nLaminatorTop = value;
                OnPropertyChanged( "LaminatorTop" );
            }
        }

        public int LaminatorBottom
        {
            get { return nLaminatorBottom; }
            set
            {
                nLaminatorBottom = value;
                OnPropertyChanged( "LaminatorBottom" );
            }
        }

        public float LaminatorSpeed
        {
            get { return fLaminatorSpeed; }
            set
            {
                fLaminatorSpeed = value;
                OnPropertyChanged( "LaminatorSpeed" );
            }
        }

        /// <summary>
        /// Replacing the card reloads every bound value from it. The fields are written directly
        /// and each property's change is then raised by name. A null card is stored and raised, but
        /// nothing else changes, so the previous values stay on screen.
        /// </summary>
        public CustomCardInfo Card
        {
            get { return oCard; }
            set
            {
                oCard = value;
                OnPropertyChanged( "Card" );
                if ( oCard != null )
                {
                    // partNumber must not be null here, because string.Contains would throw. A
                    // part number such as "Custom 1" enables save and restore; any part number
                    // without "Custom" disables them.
                    _EnableCardSaveRestore = oCard.partNumber.Contains( "Custom" );
                    OnPropertyChanged( "EnableCardSaveRestore" );
                    // Stores the card's type in the user settings slot chosen from its
                    // description, before the values are loaded; description must be non-null for
                    // this call too.
                    SetSelectedCardType( oCard );

                    // Speeds: "1" properties take the card's single input/output entries and "2"
                    // properties take its double entries.
                    fSpeed1Input = oCard.transferSpeed.inputSingle.val;
                    OnPropertyChanged( "Speed1Input" );
                    fSpeed1Output = oCard.transferSpeed.outputSingle.val;
                    OnPropertyChanged( "Speed1Output" );
                    fSpeed2Input = oCard.transferSpeed.inputDouble.val;
                    OnPropertyChanged( "Speed2Input" );
                    fSpeed2Output = oCard.transferSpeed.outputDouble.val;
                    OnPropertyChanged( "Speed2Output" );

                    // Temperatures: Front takes the top entry and Back takes the bottom one,
                    // single for Temp1 and double for Temp2.
                    nTemp1Front = oCard.transferTemp.topSingle.val;
                    OnPropertyChanged( "Temp1Front" );
                    nTemp1Back = oCard.transferTemp.bottomSingle.val;
                    OnPropertyChanged( "Temp1Back" );
                    nTemp2Front = oCard.transferTemp.topDouble.val;
                    OnPropertyChanged( "Temp2Front" );
                    nTemp2Back = oCard.transferTemp.bottomDouble.val;
                    OnPropertyChanged( "Temp2Back" );

                    nLaminatorTop = oCard.lamAdjustments.topTempAdjust.val;
                    OnPropertyChanged( "LaminatorTop" );
                    nLaminatorBottom = oCard.lamAdjustments.bottomTempAdjust.val;
                    OnPropertyChanged( "LaminatorBottom" );
                    fLaminatorSpeed = oCard.lamAdjustments.speedAdjust.val;
                    OnPropertyChanged( "LaminatorSpeed" );

                    // Only these exact descriptions set the ribbon's PVC flag. The match is
                    // whole-string and case-sensitive, so "PVC,MIFARE,1K" counts, but a
                    // description with extra text or different spacing sets PVC false. _Ribbon
                    // must already be assigned.
                    switch ( oCard.description )
                    {
                        case "PVC":
                        case "PVC,LOCO":
                        case "PVC,HICO":
                        case "PVC,MIFARE,1K":
                        case "PVC,MIFARE,4K":
                        case "PVC,SLE5528":
                        case "PVC,HID81751,ULT,HICO":
                        case "PVC,HID81754,ULT":
                            _Ribbon.PVC = true;
                            break;
                        default:
                            _Ribbon.PVC = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Tests the description for substrings in a fixed order and stores card.type in the first
        /// matching settings slot only. The settings are saved even when nothing matched.
        /// </summary>
        private void SetSelectedCardType( CustomCardInfo card )
        {
            // Contains is ordinal and case-sensitive. A description holding both "4428" and "4442"
            // is stored only as the SLE4428 type, because that test comes first.
            if ( card.description.Contains( "4428" ) )
            {
                Properties.Settings.Default.SLE4428CardType = card.type;
            }
            else if ( card.description.Contains( "EMV,SIG,HOLO,INH" ) )
            {
                Properties.Settings.Default.SignatureCardType = card.type;
            }
            else if ( card.description.Contains( "4442" ) )
            {
                Properties.Settings.Default.SLE4442CardType = card.type;
            }
            else if ( card.description.Contains( "Polycarbonate" ) )
            {
                Properties.Settings.Default.Polycarbonate = card.type;
            }
            else if ( card.description.Contains( "PET F" ) )
            {
                Properties.Settings.Default.PETF = card.type;
            }
            else if ( card.description.Contains( "PET G" ) )
            {
                Properties.Settings.Default.PETG = card.type;
            }
            else if ( card.description.Contains( "PET" ) )
            {
                // Reached only when neither "PET F" nor "PET G" matched, since both contain "PET".
                // A description with "PET G" is therefore stored in PETG and never here.
                Properties.Settings.Default.PET = card.type;
            }
            // Settings.Save persists the user-scoped settings, so a type chosen here is still set
            // the next time the application starts.
            Properties.Settings.Default.Save();
        }

        public PrinterSettings_PrintingOptions PrintingOptions
        {
            get { return _PrintingOptions; }
            set
            {
                _PrintingOptions = value;
                OnPropertyChanged( "PrintingOptions" );
            }
        }

        public PrinterSettings_Card CardPage
        {
            get { return _CardPage; }
            set
            {
                _CardPage = value;
                OnPropertyChanged( "CardPage" );
            }
        }

        public PrinterSettings_Ribbon Ribbon
        {
            get { return _Ribbon; }
            set
            {
                _Ribbon = value;
                OnPropertyChanged( "Ribbon" );
            }
        }

        /// <summary>
        /// Selecting an index copies it into the ribbon. For a non-negative index it also maps the
        /// index to front/back colors and recomputes the K and UV/inhibit button states. A negative
        /// index, which a WPF selector reports when nothing is selected, is stored but leaves the
        /// colors alone.
        /// </summary>
        public int SelectedRibbonCombination
        {
            get { return _SelectedRibbonCombination; }
            set
            {
                _SelectedRibbonCombination = value;
                OnPropertyChanged( "SelectedRibbonCombination" );
                // _Ribbon.RibbonCombination is the field SaveRibbonCombinations reads for every
                // media type except DMMEDIATYPE_END, so it must be set before that call.
                _Ribbon.RibbonCombination = _SelectedRibbonCombination;
                if ( _SelectedRibbonCombination >= 0 )
                {
                    // SaveRibbonCombinations must run first because UpdateUvOvButtons and
                    // UpdateKButtons test bits of the colors it has just written. For example,
                    // YMCUV_K media at index 1 gives front YMC and back UV_K, and each side's UV
                    // button then follows that side's value.
                    SaveRibbonCombinations();
                    UpdateUvOvButtons();
                    UpdateKButtons();
                    OnPropertyChanged( "Ribbon" );
                }
            }
        }

        public PrinterSettings_Laminator Laminator
        {
            get { return _Laminator; }
            set
            {
                _Laminator = value;
                OnPropertyChanged( "Laminator" );
            }
        }

        public bool LaminatorPresent
        {
            get { return _LaminatorPresent; }
            set
            {
                _LaminatorPresent = value;
                OnPropertyChanged( "LaminatorPresent" );
            }
        }

        /// <summary>
        /// The setter replaces the bound collection, while the Init methods clear and refill the
        /// existing one and rely on its own collection events.
        /// </summary>
        public ObservableCollection<string> RibbonCombination
        {
            get { return _RibbonCombination; }
            set
            {
                _RibbonCombination = value;
                OnPropertyChanged( "RibbonCombination" );
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// All fields keep their declared defaults; the four section objects stay null until the
        /// settings request completes.
        /// </summary>
        public viewModel_MediaSettings()
            : base()
        {
        }

        #endregion

        /****************************************************************
         * * GetPrinterSettingsInformation
         * ** Initiates the request for the current printer settings from
         * ** ZmJ.
         * ** Source Tag: PREF_MF_REQUEST_CURRENT_SETTINGS
         * ****************************************************************
         * * inputs:
         * * - none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/
        public void GetPrinterSettingsInformation()
        {
            // Builds a request carrying an empty PrinterSettingsPage and hands it to
            // App.SendRequest. The filled page comes back through the callback registered below,
            // in GetPrinterSettingsInformation_Completed.
            CommRequest commRequest = new CommRequest();
            PrinterSettingsPage prnSettingsPg = new PrinterSettingsPage();

            // Each section and the card list are created here, so the request carries non-null
            // objects for the responder to fill.
            prnSettingsPg.Card = new PrinterSettings_Card();
            prnSettingsPg.Card.Cards = new ObservableCollection<CustomCardInfo>();
            prnSettingsPg.Laminator = new PrinterSettings_Laminator();
            prnSettingsPg.Ribbon = new PrinterSettings_Ribbon();
            prnSettingsPg.PrintingOptions = new PrinterSettings_PrintingOptions();

            commRequest.requestType = CommRequestType.PREF_MF_REQUEST_CURRENT_SETTINGS;
            commRequest.requestData = prnSettingsPg;
            // The completion callback is the only place the section fields are assigned, so the
            // ribbon and print-side members work only after it has run.
            commRequest.callBackFunction = new completionCallBack(GetPrinterSettingsInformation_Completed);
            App.SendRequest(commRequest);
        }//GetPrinterSettingsInformation()

        /****************************************************************
         * * GetPrinterSettingsInformation_Completed
         * ** Handles the response from the request for printer settings.
         * ****************************************************************
         * * inputs:
         * * - void
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/
        private void GetPrinterSettingsInformation_Completed(ref CommRequest Request)
        {
            // The filled page is read from requestData and its four sections replace the current
            // ones wholesale. Any reference still held to an earlier section object no longer
            // reflects the page.
            PrinterSettingsPage prnSettingsPg = (PrinterSettingsPage)Request.requestData;

            _PrintingOptions = prnSettingsPg.PrintingOptions;
            _Ribbon = prnSettingsPg.Ribbon;
            _CardPage = prnSettingsPg.Card;
            _Laminator = prnSettingsPg.Laminator;

            //Update the devmode data in the printer settings
            _PrintingOptions.backRotation = devmode.backRotation;
            // devmode takes precedence over the returned printing options for rotation,
            // orientation, front-on-back and print side. These values are copied before
            // Fill_PrintingOptions runs.
            _PrintingOptions.dmOrientation = devmode.dm.dmOrientation;
            _PrintingOptions.frontRotation = devmode.frontRotation;
            _PrintingOptions.printFrontOnBackSide = devmode.printFrontOnBackSide;
            _PrintingOptions.printSide = devmode.printSide;

            //Fill in the default info for printing options
            Fill_PrintingOptions();

            Fill_Card();
            // Laminator fields are filled only when the capability reports a laminator; otherwise
            // _Laminator keeps what the response held.
            if ( m_Caps.laminatorPresent )
                Fill_Laminator();
            _LaminatorPresent = m_Caps.laminatorPresent;
            // Captions and button visibility are set here only for the UV type and the two inhibit
            // types; for other media they are left as they were.
            if ( devmode.dm.dmMediaType == ( int )MediaType.DMMEDIATYPE_COLOR_YMCUV_K )
            {
                _SetFrontContent = "Front Uv...";
                OnPropertyChanged( "SetFrontContent" );
                _SetBackContent = "Back Uv...";
                OnPropertyChanged( "SetBackContent" );
                _Ribbon.VisibleBackUv = true;
                _Ribbon.VisibleFrontUv = true;
            }
            else if ( devmode.dm.dmMediaType == ( int )MediaType.DMMEDIATYPE_COLOR_YMCI_K ||
                devmode.dm.dmMediaType == ( int )MediaType.DMMEDIATYPE_COLOR_YMCKI_K_KI )
            {
                _SetFrontContent = "Front Inhibit...";
                OnPropertyChanged( "SetFrontContent" );
                _SetBackContent = "Back Inhibit...";
                OnPropertyChanged( "SetBackContent" );
                _Ribbon.VisibleBackUv = true;
                _Ribbon.VisibleFrontUv = true;
            }
            // Fill_Ribbon copies the colors from devmode and queues the list rebuild on the
            // dispatcher, so the rebuild is not finished when this call returns.
            Fill_Ribbon();
            // The fields were assigned directly above, so each section's change is raised here so
            // the bindings pick up the new objects.
            OnPropertyChanged( "PrintingOptions" );
            OnPropertyChanged( "CardPage" );
            OnPropertyChanged( "Laminator" );
            OnPropertyChanged( "Ribbon" );
            OnPropertyChanged( "LaminatorPresent" );
        }//GetPrinterSettingsInformation_CompletedHandler()

        /// <summary>
        /// Converts devmode values into the CardPage indices used by the arrays above. For example,
        /// dmDefaultSource 257 gives CardSource 1 and dmPaperSize 258 gives ImageSize 1.
        /// </summary>
        public void Fill_Card()
        {
            //See scalar values data from devmode
            _CardPage.CardSource = devmode.dm.dmDefaultSource - 256;
            // Destinations above 2 fall back to index 0, the first CardDestination entry. For
            // example, 4 gives 0, while 2 stays 2.
            _CardPage.CardDestination = ( ( int ) devmode.destination > 2 ) ? 0 : ( int )devmode.destination;
            _CardPage.CardType = ( int )devmode.cardType;
            _CardPage.ImageSize = devmode.dm.dmPaperSize - 257;
        }

        /// <summary>
        /// Copies the ribbon type and every color, K, UV and inhibit value from devmode. It then
        /// rebuilds the combination list from those colors, so the selected index matches what
        /// devmode holds.
        /// </summary>
        public void Fill_Ribbon()
        {
            // The name from MediaTypeToString is upper-cased for display; for example, "ymcuvk"
            // becomes "YMCUVK".
            _Ribbon.RibbonType = MediaTypeToString(( MediaType ) devmode.dm.dmMediaType);
            _Ribbon.RibbonType = _Ribbon.RibbonType.ToUpper();

            _Ribbon.backColor = devmode.backColor;
            _Ribbon.FrontColor = devmode.frontColor;

            _Ribbon.FrontK = devmode.frontK;
            _Ribbon.BackK = devmode.backK;

            _Ribbon.FrontUv = devmode.frontUv;
            _Ribbon.BackUv = devmode.backUv;

            _Ribbon.FrontInhibit = devmode.frontInhibit;
            _Ribbon.BackInhibit = devmode.backInhibit;

            // Queued with BeginInvoke on the WPF dispatcher, so the clear and refill of the bound
            // list run on the UI thread. The lambda reads printFrontOnBackSide when it runs, not
            // when it was queued, and picks the front-on-back or normal builder accordingly.
            System.Windows.Application.Current.Dispatcher.BeginInvoke( ( Action )( () =>
            {
                if ( _PrintingOptions.printFrontOnBackSide )
                {
                    InitRibbonCombinationFrontOnBack();
                }
                else
                {
                    InitRibbonCombination( ( MediaType )devmode.dm.dmMediaType, devmode.printSide );
                }
            } ) );

            OnPropertyChanged( "RibbonCombination" );
        }//Fill_Ribbon

        //Section: generic Prnsettings Related codes
        /****************************************************************
         * ************************************************************
         *                  General Functions
         * * ***********************************************************
         * **************************************************************/

        /****************************************************************
         * * cmdPrintOptionsApply
         * ** Handles the apply button for the printing options section
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/

        public System.Windows.Input.ICommand cmdPrintOptionsApply
        {
            // Each read creates a new PageCommand around the handler; every command property in
            // this class follows the same pattern.
            get { return new PageCommand( PrintOptionsApply_Click ); }
        }

        /****************************************************************
         * ************************************************************
         *                  Print Options
         * * ***********************************************************
         * **************************************************************/

        /****************************************************************
         * * cmdPrintOptionsTestPrint
         * ** Handles the test print button for the printing options section
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/

        public System.Windows.Input.ICommand cmdPrintOptionsTestPrint
        {
            get { return new PageCommand( PrintOptionsTestPrint_Click ); }
        }

        /// <summary>
        /// TestPrint fills actionID and Error through ref. On success, a modal PrintingStatus
        /// window owned by the main window is opened for that actionID; on failure, the error's
        /// description is shown.
        /// </summary>
        private void PrintOptionsTestPrint_Click( object parameter )
        {
            int actionID = 0;
            CommError Error = new CommError();
            if ( ( Application.Current as App ).Communication.TestPrint( ref actionID, ref Error ) )
                new PrintingStatus( actionID ) { Owner = Application.Current.MainWindow }.ShowDialog();
            else
                MessageBox.Show( Error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error );
        }//cmdPrintOptionsTestPrint_Click()

        /****************************************************************
         * * cmdPrintOptionsRestoreDefaults
         * ** Handles the restore defaults button for the printing options
         * ** section
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/

        public System.Windows.Input.ICommand cmdPrintOptionsRestoreDefaults
        {
            get { return new PageCommand( PrintOptionsRestoreDefaults_Click ); }
        }

        /****************************************************************
         * * PrintOptionsRestoreDefaults
         * ** Handles the restore defaults button for the printing options
         * ** section
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void PrintOptionsRestoreDefaults_Click( object Parameter )
        {
            // Defaults are written to the backing fields directly, so none of the print-side or
            // swap setters run and no colors are recomputed. Each flag's change is then raised so
            // the view shows the new state.
            _Landscape = true;
            _PrintBothSide = true;
            _RotateNone = true;
            _SwapFrontBackNo = true;
            _SwapFrontBack = false;

            _Portrait = false;
            _PrintBothSideNo = false;
            _RotateFront = false;
            _RotateBack = false;
            _RotateBoth = false;

            // Cleared to agree with SwapFrontBack false, so UpdateKButtons and UpdateUvOvButtons
            // read the sides unswapped.
            _PrintingOptions.printFrontOnBackSide = false;

            OnPropertyChanged( "PrintingOptions" );
            OnPropertyChanged( "SwapFrontBack" );
            OnPropertyChanged( "SwapFrontBackNo" );
            OnPropertyChanged( "RotateNone" );
            OnPropertyChanged( "RotateFront" );
            OnPropertyChanged( "RotateBack" );
            OnPropertyChanged( "RotateBoth" );
            OnPropertyChanged( "PrintBothSide" );
            OnPropertyChanged( "PrintBothSideNo" );
            OnPropertyChanged( "Landscape" );
            OnPropertyChanged( "Portrait" );
            if ( _SwapFrontBack )
            {
                InitRibbonCombinationFrontOnBack();
            }
            else
            {
                // _SwapFrontBack was just cleared and _PrintBothSide set. InitRibbonCombination
                // therefore builds the two-sided list and picks its index from the ribbon's
                // existing colors.
                InitRibbonCombination( ( MediaType )viewModel_Page.devmode.dm.dmMediaType, PrintBothSide ? PrintSide.PRINT_SIDE_BOTH : PrintSide.PRINT_SIDE_FRONT );
            }
        }//PrintOptionsRestoreDefaults_Click()

        /****************************************************************
         * ************************************************************
         *                      Card Options
         * * ***********************************************************
         * **************************************************************/

        /****************************************************************
         * * cmdCardSaveXML
         * ** Handles the save settings in XML button for the card options
         * ** section.
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/

        public System.Windows.Input.ICommand cmdCardSaveXML
        {
            get { return new PageCommand( CardSaveXML_Click ); }
        }

        /// <summary>
        /// Copies the eight transfer speed and temperature values from the properties back into
        /// oCard, using the same single/double and top/bottom mapping the Card setter loads. It
        /// must run before any request that sends the card.
        /// </summary>
        private void SaveCardValues()
        {
            oCard.transferSpeed.inputSingle.val = Speed1Input;
            oCard.transferSpeed.outputSingle.val = Speed1Output;
            oCard.transferSpeed.inputDouble.val = Speed2Input;
            oCard.transferSpeed.outputDouble.val = Speed2Output;
            oCard.transferTemp.topSingle.val = Temp1Front;
            oCard.transferTemp.bottomSingle.val = Temp1Back;
            oCard.transferTemp.topDouble.val = Temp2Front;
            oCard.transferTemp.bottomDouble.val = Temp2Back;
        }

        /****************************************************************
         * * CardSaveXML_Click
         * ** Handles the save settings in XML button for the card options
         * ** section.
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void CardSaveXML_Click( object Parameter )
        {
            // The card is placed in custom1 of a fresh ZMConfiguration and sent; the XML text
            // comes back to CardSaveXML_Completed.
            ZMConfiguration zmConfig = new ZMConfiguration();

            SaveCardValues();
            //Save our card settings here for this card
            zmConfig.custom1 = Card;

            CommRequest Request = new CommRequest();
            Request.requestType = CommRequestType.PREF_MF_PRODUCE_CARD_SETTINGS_XML;
            Request.requestData = zmConfig;
            Request.callBackFunction = CardSaveXML_Completed;
            App.SendRequest(Request);
        }//cmdCardSaveXML_Click()

        /****************************************************************
         * ****************************************************************
         * * sends request to save the card settings in a .XML configuration
         * * file format.
         * **
         * * inputs: none
         * * outputs: None
         * **
         * *****************************************************************
         * ****************************************************************/
        private void CardSaveXML_Completed( ref CommRequest Request )
        {
            // The response carries the XML text to write. An empty file name from the dialog skips
            // both the write and the success message.
            string Strings = ( string )Request.responseData;

            DialogTitle = "Enter a filename to save card settings";
            string Filter = "Card settings files (*.xml)|*.xml|All files (*.*)|*.*";
            string FileName = SaveFileName( DialogTitle, Filter, "" );
            if ( FileName.Length > 0 )
            {
                // StreamWriter creates or overwrites the chosen file and writes the text as UTF-8.
                StreamWriter writer = new StreamWriter( FileName );
                writer.Write( Strings );
                writer.Close();
                MessageBox.Show( "Card settings saved to file successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information );
            }
        }//CardSaveXML_Completed()

        /****************************************************************
         * * cmdCardRestoreXML
         * ** Handles the restore settings from XML button for the card
         * ** options section.
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/

        public System.Windows.Input.ICommand cmdCardRestoreXML
        {
            get { return new PageCommand( CardRestoreXML_Click ); }
        }

        /****************************************************************
         * * CardRestoreXML_Click
         * ** Handles the restore settings from XML button for the card
         * ** options section.
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void CardRestoreXML_Click( object Parameter )
        {
            // The chosen file's whole text is read into fileName and sent as request data for
            // injection. The parsed configuration arrives in CardRestoreXML_Completed. An empty
            // name from the dialog sends nothing.
            DialogTitle = "Select a card file to restore";
            string Filter = "card files (*.xml)|*.xml|All files (*.*)|*.*";
            string oFileName = GetOpenFileName( DialogTitle, Filter, "" );
            if ( oFileName.Length > 0 )
            {
                string fileName;
                fileName = "";
                StreamReader FileReader = new StreamReader( oFileName );
                fileName = FileReader.ReadToEnd();
                FileReader.Close();

                CommRequest Request = new CommRequest();
                Request.requestData = fileName;
                Request.callBackFunction = CardRestoreXML_Completed;
                Request.requestType = CommRequestType.PREF_MF_INJECT_CARD_SETTINGS;
                App.SendRequest(Request);
            }
        }//CardRestoreXML_Click()

        /****************************************************************
         * * sends request to restore the card settings based on selected
         * * .XML configuration file.
         * **
         * * inputs: void
         * * outputs: None
         * **
         * *****************************************************************/
        private void CardRestoreXML_Completed( ref CommRequest Request )
        {
            // The current card's type picks the configuration slot: type 0 needs custom1 and type
            // 1 needs custom2. Any other type, or a missing slot, shows the mismatch error and
            // leaves the card unchanged.
            ZMConfiguration zmConfig = ( ZMConfiguration )Request.responseData;
            if ( oCard.type == 0 && zmConfig.custom1 != null )
            {
                oCard = zmConfig.custom1;
                // partNumber is set to "Custom 1" or "Custom 2" so that the Card setter below,
                // which tests for "Custom", enables save and restore.
                oCard.partNumber = "Custom 1";

            }
            else if ( oCard.type == 1 && zmConfig.custom2 != null )
            {
                oCard = zmConfig.custom2;
                oCard.partNumber = "Custom 2";
            }
            else
            {
                MessageBox.Show( "Card type is different. Please choose the XML containing correct card type.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error );
                return;
            }
            // Assigning through Card reloads every bound speed, temperature and laminator value
            // from the restored card and re-runs SetSelectedCardType.
            Card = oCard;
            MessageBox.Show( "Card settings restored from file successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information );
        }//CardRestoreXML_Completed()

        /****************************************************************
         * * cmdCardRestoreDefaults
         * ** Handles the restore defaults button for the card options
         * ** section.
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/

        public System.Windows.Input.ICommand cmdCardRestoreDefaults
        {
            get { return new PageCommand( CardRestoreDefaults_Click ); }
        }

        /****************************************************************
         * * CardRestoreDefaults_Click
         * ** Handles the restore defaults button for the card options
         * ** section.
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void CardRestoreDefaults_Click( object Parameter )
        {
            // Card defaults are indices: destination 0 ("Output hopper"), source 1 ("Feeder
            // catridge"), image size 0 and card type 2. Only CardPage changes; devmode is not
            // written.
            _CardPage.CardDestination = 0;
            _CardPage.CardSource = 1;
            _CardPage.ImageSize = 0;
            _CardPage.CardType = 2;
            OnPropertyChanged( "CardPage" );
        }//CardRestoreDefaults_Click()

        /****************************************************************
         * * cmdCardSave
         * ** Handles the save settings on ZMDeviceManager
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/

        public System.Windows.Input.ICommand cmdCardSave
        {
            get { return new PageCommand( CardSave_Click ); }
        }

        /****************************************************************
         * * CardSave_Click
         * ** Handles the save settings button for the card options
         * ** section.
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void CardSave_Click( object Parameter )
        {
            // A custom card's values are sent in custom1 with a produce-settings request, and
            // CardSave_Completed runs as its callback. Any other card sends nothing and goes
            // straight to the same handler.
            ZMConfiguration zmConfig = new ZMConfiguration();

            if ( _EnableCardSaveRestore )
            {
                SaveCardValues();
                //Save our card settings here for this card
                zmConfig.custom1 = Card;
                CommRequest Request = new CommRequest();
                Request.requestType = CommRequestType.PREF_MF_PRODUCE_SETTINGS;//info
                Request.requestData = zmConfig;
                Request.callBackFunction = CardSave_Completed;
                App.SendRequest(Request);
            }
            else
            {
                // The request is built locally with an empty COMM_ERROR_NONE error as its response
                // data, so CardSave_Completed sees the same shape it gets from a completed
                // request.
                CommRequest Request = new CommRequest();
                CommError error = new CommError();
                error.description = "";
                error.errorCode = CommErrorCodes.COMM_ERROR_NONE;
                Request.responseData = error;
                // Called directly, not through App.SendRequest, so the handler runs within this
                // click.
                CardSave_Completed( ref Request );
            }
        }

        /****************************************************************
         * ************************************************************
         *                      Laminator Options
         * * ***********************************************************
         * **************************************************************/
        /****************************************************************
         * * cmdLaminatorRestoreDefaults
         * ** Handles the restore defaults button for the laminator options
         * ** section.
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/
        public System.Windows.Input.ICommand cmdLaminatorRestoreDefaults
        {
            get { return new PageCommand( LaminatorRestoreDefaults_Click ); }
        }

        /****************************************************************
         * * LaminatorRestoreDefaults_Click
         * ** Handles the restore defaults button for the laminator options
         * ** section.
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void LaminatorRestoreDefaults_Click( object Parameter )
        {
            // Only Mode is reset, to "Any"; no other laminator value changes.
            _Laminator.Mode = "Any";
            OnPropertyChanged( "Laminator" );
        }

        /****************************************************************
         * * cmdLaminatorSave
         * ** Handles the save settings button for the laminator options
         * ** section.
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/
        public System.Windows.Input.ICommand cmdLaminatorSave
        {
            get { return new PageCommand( LaminatorSave_Click ); }
        }

        /****************************************************************
         * ************************************************************
         *                      Ribbon Options
         * * ***********************************************************
         * **************************************************************/
        /****************************************************************
         * * cmdRibbonSave
         * ** Handles the save settings button for the ribbon options
         * ** section.
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/
        public System.Windows.Input.ICommand cmdRibbonSave
        {
            get { return new PageCommand( RibbonSave_Click ); }
        }

        /****************************************************************
         * * cmdRibbonDefaults
         * ** Handles the ribbon defaults button for the ribbon options
         * ** section.
         * ****************************************************************
         * * inputs:
         * *      Not none
         * * outputs:
         * * - void
         * * - throws ModelException
         * **************************************************************/
        public System.Windows.Input.ICommand cmdRibbonDefaults
        {
            get { return new PageCommand( RibbonDefaults_Click ); }
        }

        /****************************************************************
         * * RibbonSave_Click
         * ** Handles the save settings button for the ribbon options
         * ** section.
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void RibbonSave_Click( object Parameter )
        {
            // SaveRibbonCombinations runs first, so the colors match the selected combination
            // before they are copied into the shared devmode.
            SaveRibbonCombinations();

            // These eight values are the ribbon fields written to devmode; RibbonType is not among
            // them.
            viewModel_Page.devmode.backColor = _Ribbon.backColor;
            viewModel_Page.devmode.frontColor = _Ribbon.FrontColor;
            viewModel_Page.devmode.frontUv = _Ribbon.FrontUv;
            viewModel_Page.devmode.backUv = _Ribbon.BackUv;
            viewModel_Page.devmode.frontInhibit = _Ribbon.FrontInhibit;
            viewModel_Page.devmode.backInhibit = _Ribbon.BackInhibit;
            viewModel_Page.devmode.frontK = _Ribbon.FrontK;
            viewModel_Page.devmode.backK = _Ribbon.BackK;


            // When App.Standalone is true, devmode goes through SavePrinterSetting. Otherwise it
            // is written as XML under the all-users profile. Both paths report success or failure
            // in a message box.
            if (( System.Windows.Application.Current as App ).Standalone)
            {
                if (SavePrinterSetting( viewModel_Page.devmode ) )
                {
                    MessageBox.Show( "Ribbon settings have been saved successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information );
                }
                else
                {
                    MessageBox.Show( "Failed to save Ribbon settings", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error );
                }
            }
            else
            {
                DevModeParser devmodeparser = new DevModeParser();
                // The file name is built from the selected printer's name. For example, printer
                // "P" gives %ALLUSERSPROFILE%\ZXP Series 9\Config\P.xml.
                string Path = System.Environment.GetEnvironmentVariable( "ALLUSERSPROFILE" ) + @"\ZXP Series 9\Config\" + ( System.Windows.Application.Current as App ).SelectedPrinterName + ".xml";

                // devmode is passed by ref to the parser together with that path, and the parser's
                // boolean result picks the message.
                if (devmodeparser.SaveDevmodeXML( Path, ref viewModel_Page.devmode ) )
                {
                    MessageBox.Show( "Ribbon settings have been saved successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information );
                }
                else
                {
                    MessageBox.Show( "Failed to save Ribbon settings", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error );
                }
            }
        }//RibbonSave_Click()

        /****************************************************************
         * * RibbonDefaults_Click
         * ** Handles the ribbon defaults button for the ribbon options
         * ** section.
         * ****************************************************************
         * * inputs: none
         * * outputs: none
         * * exceptions: none
         * **************************************************************/
        private void RibbonDefaults_Click( object Parameter )
        {
            // Ribbon and _Ribbon are the same object, so the type is set through one and
            // upper-cased through the other.
            Ribbon.RibbonType = MediaTypeToString(( MediaType ) viewModel_Page.devmode.dm.dmMediaType);
            _Ribbon.RibbonType = _Ribbon.RibbonType.ToUpper();

            Print_Type newFront = _Ribbon.FrontColor;
            Print_Type newBack = _Ribbon.backColor;
            // Colors are recomputed for the current print-both-sides choice before the rebuild, so
            // the rebuilt list picks its index from the new pair.
            SetNewColor( viewModel_Page.devmode.dm.dmMediaType, PrintBothSide, ref newFront, ref newBack );
            _Ribbon.FrontColor = newFront;
            _Ribbon.backColor = newBack;

            // The builder follows the swap flag, matching the choice the print-side setters make.
            if ( _SwapFrontBack )
            {
                InitRibbonCombinationFrontOnBack();
            }
            else
            {
                InitRibbonCombination( ( MediaType )viewModel_Page.devmode.dm.dmMediaType, viewModel_Page.devmode.printSide );
            }

            OnPropertyChanged( "RibbonCombination" );
        }//RibbonDefaults_Click()

        /// <summary>
        /// Maps each media type to the lower-case name shown as the ribbon type. DMMEDIATYPE_END
        /// and any value without a case give "monochrome".
        /// </summary>
        private string MediaTypeToString( MediaType mediaType )
        {
            switch (mediaType)
            {
                case MediaType.DMMEDIATYPE_COLOR_YMCI:// Color Inhibit Ribbon

                    return "ymckk";

                case MediaType.DMMEDIATYPE_COLOR_YMC:		//Color Ribbon

                    return "ymck";

                case MediaType.DMMEDIATYPE_COLOR_YMCK:		//four color ribbon

                    return "ymc";

                case MediaType.DMMEDIATYPE_COLOR_YMCKO:		//five color ribbon

                    return "ymcko";

                case MediaType.DMMEDIATYPE_COLOR_YMCKOK:	//six color ribbon

                    return "ymckok";

                case MediaType.DMMEDIATYPE_COLOR_YMCUV_K:	// Color Uv Ribbon

                    return "ymcuvk";

                case MediaType.DMMEDIATYPE_COLOR_YMCI_K:	// Color Inhibit Ribbon

                    return "ymcki";

                case MediaType.DMMEDIATYPE_COLOR_YMCKI_K_KI:	// Color Inhibit Ribbon

                    return "ymckki";

                case MediaType.DMMEDIATYPE_COLOR_YMCKH:		// Color Laminate Ribbon

                    return "ymckh";

                case MediaType.DMMEDIATYPE_MONO_K:		//Mono-chrome Black ribbon

                    return "k";

                case MediaType.DMMEDIATYPE_MONO_BLACK:		//Mono Black ribbon

                    return "monochrome black";

                case MediaType.DMMEDIATYPE_MONO_WHITE:		//Mono White ribbon

                    return "monochrome white";

                case MediaType.DMMEDIATYPE_MONO_RED:		//Mono color ribbon

                    return "monochrome red";

                case MediaType.DMMEDIATYPE_MONO_GREEN:		//Mono color ribbon

                    return "monochrome green";

                case MediaType.DMMEDIATYPE_MONO_BLUE:		//Mono color ribbon

                    return "monochrome blue";

                case MediaType.DMMEDIATYPE_MONO_GOLD:		//Mono color ribbon

                    return "monochrome gold";

                case MediaType.DMMEDIATYPE_MONO_SILVER:		//Mono color ribbon

                    return "monochrome silver";

                case MediaType.DMMEDIATYPE_MONO_GREY:		//Mono color ribbon

                    return "monochrome gray";

                case MediaType.DMMEDIATYPE_END:		//outer bounds

                    return "monochrome";

                default:

                    return "monochrome";
            }//switch
        }

        /****************************************************************
         * * InitRibbonCombination
         * ** Fills the list of ribbon combinations for the given media
         * ** type and selects the one matching the current colors.
         * **************************************************************/
        private void InitRibbonCombination( MediaType mediaType, PrintSide nSide )
        {
            // Builds the choices for the media type and picks the entry matching the current
            // colors, then rewrites the colors to exactly that entry's pair, so list, index and
            // colors agree. The index is written to fields, not through SelectedRibbonCombination,
            // so SaveRibbonCombinations does not run. Inhibit and UV types go to their own
            // helpers.
            _RibbonCombination.Clear();
            switch ( mediaType )
            {
                // YMCK media has one entry either way. The two-sided form also sets printSide
                // BOTH, and the one-sided form sets FRONT with back NONE.
                case MediaType.DMMEDIATYPE_COLOR_YMCK:
                    if ( !_PrintBothSide )
                    {
                        RibbonCombination.Add( "YMC Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_FRONT;
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                    }
                    else
                    {
                        RibbonCombination.Add( "YMC Front / YMC Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_BOTH;
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_YMC;
                    }
                    break;

                // YMCI media: one-sided offers only YMCK front with back NONE and leaves printSide
                // untouched.
                case MediaType.DMMEDIATYPE_COLOR_YMCI:
                    if ( !_PrintBothSide )
                    {
                        RibbonCombination.Add( "YMCK Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                    }
                    else
                    {
                        RibbonCombination.Add( "YMCK Front / YMCK Back" );
                        RibbonCombination.Add( "YMCK Front / K Back" );
                        RibbonCombination.Add( "K Front / YMCK Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        // The index is chosen from the existing colors. For example, front YMCK
                        // with back NONE is not the YMCK/YMCK pair, so index 1 is chosen and back
                        // becomes K. Any front other than YMCK gives index 2, with front K and
                        // back YMCK.
                        if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMCK )
                        {
                            if ( _Ribbon.backColor == Print_Type.PRINT_TYPE_YMCK )
                            {
                                _Ribbon.RibbonCombination = 0;
                                _SelectedRibbonCombination = 0;
                                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                                _Ribbon.backColor = _Ribbon.FrontColor;
                            }
                            else
                            {
                                _Ribbon.RibbonCombination = 1;
                                _SelectedRibbonCombination = 1;
                                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                                _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            }
                        }
                        else
                        {
                            _Ribbon.RibbonCombination = 2;
                            _SelectedRibbonCombination = 2;
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                        }
                    }
                    break;

                // The inhibit and UV helpers clear and fill the list themselves; UpdateKButtons
                // and the notifications after the switch still run for them.
                case MediaType.DMMEDIATYPE_COLOR_YMCI_K:
                    InitRibbonCombinationInhibit();
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCKI_K_KI:
                    InitRibbonCombinationInhibitYMCKKI();
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCKH:
                    // Unlike the YMCK and YMCI cases, this branch tests _PrintBothSideNo, so when
                    // both side flags are false the two-sided list is built.
                    if ( _PrintBothSideNo )
                    {
                        RibbonCombination.Add( "YMCKH Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_FRONT;
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_H;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                    }
                    else
                    {
                        // Entry 0 is YMC_H front with K back, and entry 1 is YMCK_H on both sides.
                        // A front of YMCK_H keeps index 1; any other front falls to 0.
                        RibbonCombination.Add( "YMCH Front/ K Back" );
                        RibbonCombination.Add( "YMCKH Front / YMCKH Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMCK_H )
                        {
                            _Ribbon.RibbonCombination = 1;
                            _SelectedRibbonCombination = 1;
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_H;
                            _Ribbon.backColor = _Ribbon.FrontColor;
                        }
                        else
                        {
                            _Ribbon.RibbonCombination = 0;
                            _SelectedRibbonCombination = 0;
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_H;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                        }
                    }
                    break;

                // All monochrome types and DMMEDIATYPE_END get one entry, K on the front and K or
                // NONE on the back, always at index 0.
                case MediaType.DMMEDIATYPE_MONO_K:
                case MediaType.DMMEDIATYPE_MONO_BLACK:
                case MediaType.DMMEDIATYPE_MONO_WHITE:
                case MediaType.DMMEDIATYPE_MONO_RED:
                case MediaType.DMMEDIATYPE_MONO_GREEN:
                case MediaType.DMMEDIATYPE_MONO_BLUE:
                case MediaType.DMMEDIATYPE_MONO_GOLD:
                case MediaType.DMMEDIATYPE_MONO_SILVER:
                case MediaType.DMMEDIATYPE_MONO_GREY:
                case MediaType.DMMEDIATYPE_END:
                    if ( _PrintBothSide )
                    {
                        RibbonCombination.Add( "K Front / K Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    }
                    else
                    {
                        RibbonCombination.Add( "K Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                    }
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCUV_K:
                    InitRibbonCombinationUv();
                    break;

                // Every other media type uses this list, including DMMEDIATYPE_COLOR_YMC, YMCKO
                // and YMCKOK. It is either the one-sided "YMCK Front" or two entries, which
                // SaveRibbonCombinations maps for YMC as 0 = YMC/K and 1 = YMCK/YMCK.
                default:
                    if ( !_PrintBothSide )
                    {
                        RibbonCombination.Add( "YMCK Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                    }
                    else
                    {
                        RibbonCombination.Add( "YMC Front / K Back" );
                        RibbonCombination.Add( "YMCK Front / YMCK Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        // Only an exact YMCK/YMCK pair keeps index 1. For example, YMCK front with
                        // NONE back becomes index 0, with YMC front and K back.
                        if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMCK && _Ribbon.backColor == Print_Type.PRINT_TYPE_YMCK )
                        {
                            _Ribbon.RibbonCombination = 1;
                            _SelectedRibbonCombination = 1;
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                        }
                        else
                        {
                            _Ribbon.RibbonCombination = 0;
                            _SelectedRibbonCombination = 0;
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                        }
                    }
                    break;
            }
            // UpdateKButtons runs last, so the K buttons follow the final colors chosen above.
            UpdateKButtons();
            OnPropertyChanged( "SelectedRibbonCombination" );
            OnPropertyChanged( "Ribbon" );
        }//InitRibbonCombination()

        /// <summary>
        /// Handles YMCI_K media. Two-sided: three entries; both UV/inhibit buttons start disabled,
        /// and the front color is tested, then the back color if the front matches none, to choose
        /// the index and rewrite both colors. One-sided: a single "YMCKI Front" entry with
        /// YMCK_INHIBIT front and NONE back.
        /// </summary>
        private void InitRibbonCombinationInhibit()
        {
            _RibbonCombination.Clear();
            if ( _PrintBothSide )
            {
                _RibbonCombination.Add( "YMCI Front / K Back" );
                _RibbonCombination.Add( "YMC Front / KI Back" );
                _RibbonCombination.Add( "YMCKI Front / YMCKI Back" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = false;
                _Ribbon.EnableBackUv = false;
                // For example, front NONE with back YMC_INHIBIT misses every front test and
                // matches a back test, giving index 0, front YMC_INHIBIT and back K. A pair that
                // matches nothing also ends at index 0, with the front button enabled.
                if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMC_INHIBIT )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_INHIBIT;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMC )
                {
                    // A YMC front always pairs with K_INHIBIT on the back at index 1, whatever the
                    // back held before.
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K_INHIBIT;
                }
                else if ( _Ribbon.backColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( _Ribbon.backColor == Print_Type.PRINT_TYPE_YMC_INHIBIT )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_INHIBIT;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( _Ribbon.backColor == Print_Type.PRINT_TYPE_YMC )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K_INHIBIT;
                }
                else
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_INHIBIT;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
            }
            else
            {
                _RibbonCombination.Add( "YMCKI Front" );
                OnPropertyChanged( "RibbonCombination" );
                // With printSide FRONT the front button is enabled and the back one disabled; BACK
                // or BOTH gives the reverse.
                _Ribbon.EnableFrontUv = _PrintingOptions.printSide == PrintSide.PRINT_SIDE_FRONT;
                _Ribbon.EnableBackUv = _PrintingOptions.printSide != PrintSide.PRINT_SIDE_FRONT;
                _Ribbon.VisibleFrontUv = true;
                _Ribbon.VisibleBackUv = true;
                _Ribbon.RibbonCombination = 0;
                _SelectedRibbonCombination = 0;
                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
            }
            OnPropertyChanged( "SelectedRibbonCombination" );
            OnPropertyChanged( "Ribbon" );
        }//InitRibbonCombinationInhibit()

        /// <summary>
        /// Handles YMCKI_K_KI media by matching exact front/back pairs. The two-sided entries are 0
        /// YMCK/K_INHIBIT, 1 YMCK_INHIBIT/K, 2 YMCK_INHIBIT on both, and 3 K_INHIBIT/YMCK; a pair
        /// matching none of 1 to 3 becomes entry 0. Both button rows are made visible on either
        /// path. The caller raises SelectedRibbonCombination.
        /// </summary>
        private void InitRibbonCombinationInhibitYMCKKI()
        {
            _RibbonCombination.Clear();
            if ( _PrintBothSide )
            {
                _RibbonCombination.Add( "YMCK Front / KI Back" );
                _RibbonCombination.Add( "YMCKI Front / K Back" );
                _RibbonCombination.Add( "YMCKI Front / YMCKI Back" );
                _RibbonCombination.Add( "KI Front / YMCK Back" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = false;
                _Ribbon.EnableBackUv = false;
                // For example, front YMCK_INHIBIT with back YMCK matches none of the three tests.
                // It becomes entry 0, with front YMCK and back K_INHIBIT, and only the back button
                // enabled.
                if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT && _Ribbon.backColor == Print_Type.PRINT_TYPE_K )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT && _Ribbon.backColor == _Ribbon.FrontColor )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                    _Ribbon.backColor = _Ribbon.FrontColor;
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_K_INHIBIT && _Ribbon.backColor == Print_Type.PRINT_TYPE_YMCK )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K_INHIBIT;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                    _Ribbon.EnableFrontUv = false;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 3;
                    _SelectedRibbonCombination = 3;
                }
                else
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K_INHIBIT;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
            }
            else
            {
                _RibbonCombination.Add( "YMCKI Front" );
                OnPropertyChanged( "RibbonCombination" );
                // Same rule as the YMCI_K helper: printSide FRONT enables the front button, and
                // any other value enables the back one.
                _Ribbon.EnableFrontUv = _PrintingOptions.printSide == PrintSide.PRINT_SIDE_FRONT;
                _Ribbon.EnableBackUv = _PrintingOptions.printSide != PrintSide.PRINT_SIDE_FRONT;
                _Ribbon.RibbonCombination = 0;
                _SelectedRibbonCombination = 0;
                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                // In this one-sided form the back color is BLANK, whereas the YMCI_K helper uses
                // NONE.
                _Ribbon.backColor = Print_Type.PRINT_TYPE_BLANK;
            }
            _Ribbon.VisibleFrontUv = true;
            _Ribbon.VisibleBackUv = true;
            OnPropertyChanged( "Ribbon" );
        }//InitRibbonCombinationInhibitYMCKKI()

        /// <summary>
        /// Handles YMCUV_K media with the same front-then-back test order as the YMCI_K helper. The
        /// two-sided entries are 0 YMC_UV/K, 1 YMC/UV_K and 2 YMC_UV_K on both. One-sided, it
        /// offers "YMCUvK Front" and reads devmode.printSide, not _PrintingOptions.printSide, for
        /// the button states.
        /// </summary>
        private void InitRibbonCombinationUv()
        {
            _RibbonCombination.Clear();
            if ( _PrintBothSide )
            {
                _RibbonCombination.Add( "YMCUv Front / K Back" );
                _RibbonCombination.Add( "YMC Front / UvK Back" );
                _RibbonCombination.Add( "YMCUvK Front / YMCUvK Back" );
                OnPropertyChanged( "RibbonCombination" );
                // For example, front YMC_UV selects index 0 and forces back K; if no front test
                // matches, the back is tested with the same three values.
                if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMC_UV_K )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMC_UV )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( _Ribbon.FrontColor == Print_Type.PRINT_TYPE_YMC )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_UV_K;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else if ( _Ribbon.backColor == Print_Type.PRINT_TYPE_YMC_UV_K )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( _Ribbon.backColor == Print_Type.PRINT_TYPE_YMC_UV )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( _Ribbon.backColor == Print_Type.PRINT_TYPE_YMC )
                {
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_UV_K;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else
                {
                    // A pair matching none of the six tests becomes entry 0, with YMC_UV front and
                    // K back.
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                }
            }
            else
            {
                _RibbonCombination.Add( "YMCUvK Front" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = viewModel_Page.devmode.printSide == PrintSide.PRINT_SIDE_FRONT;
                _Ribbon.EnableBackUv = viewModel_Page.devmode.printSide != PrintSide.PRINT_SIDE_FRONT;
                _Ribbon.RibbonCombination = 0;
                _SelectedRibbonCombination = 0;
                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
            }
            // UpdateUvOvButtons then sets both Enable flags again, from the bit with value 4 in
            // each side's color, and shows both rows; those final values are what the view gets.
            UpdateUvOvButtons();
            OnPropertyChanged( "Ribbon" );
        }//InitRibbonCombinationUv()

        /****************************************************************
         * * InitRibbonCombinationFrontOnBack
         * ** Fills the list of ribbon combinations when the front image
         * ** is printed on the back side.
         * **************************************************************/
        private void InitRibbonCombinationFrontOnBack()
        {
            // Builds the Back / Front lists used when the front image prints on the back side.
            // Colors are snapshotted before anything changes, and most cases only choose an index
            // without rewriting the pair. The exceptions are the one-sided mono case, which clears
            // FrontColor, and the helpers' one-sided forms. The YMCK and default cases test
            // printSide, not the side flags.
            Print_Type backColor = _Ribbon.backColor;
            Print_Type frontColor = _Ribbon.FrontColor;
            _RibbonCombination.Clear();
            switch ( ( MediaType )viewModel_Page.devmode.dm.dmMediaType )
            {
                case MediaType.DMMEDIATYPE_COLOR_YMCK:
                    if ( _PrintingOptions.printSide != PrintSide.PRINT_SIDE_BOTH )
                    {
                        _RibbonCombination.Add( "YMC Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                        // One-sided YMCK sets printSide FRONT; callers that need BACK assign it
                        // after this returns.
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_FRONT;
                    }
                    else
                    {
                        _RibbonCombination.Add( "YMC Back / YMC Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_BOTH;
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCI:
                    // Tests _PrintBothSideNo, so when both side flags are false the three-entry
                    // list is built.
                    if ( _PrintBothSideNo )
                    {
                        _RibbonCombination.Add( "YMCK Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                    }
                    else
                    {
                        _RibbonCombination.Add( "YMCK Back / YMCK Front" );
                        _RibbonCombination.Add( "YMCK Back / K Front" );
                        _RibbonCombination.Add( "K Back / YMCK Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        // The index comes from the snapshot: YMCK on both sides gives 0, YMCK back
                        // with another front gives 2, and any other back gives 1. The colors are
                        // left as they were.
                        if ( backColor == Print_Type.PRINT_TYPE_YMCK )
                        {
                            if ( frontColor == Print_Type.PRINT_TYPE_YMCK )
                            {
                                _Ribbon.RibbonCombination = 0;
                                _SelectedRibbonCombination = 0;
                            }
                            else
                            {
                                _Ribbon.RibbonCombination = 2;
                                _SelectedRibbonCombination = 2;
                            }
                        }
                        else
                        {
                            _Ribbon.RibbonCombination = 1;
                            _SelectedRibbonCombination = 1;
                        }
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCI_K:
                    InitRibbonCombinationFrontOnBackInhibit();
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCKI_K_KI:
                    InitRibbonCombinationFrontOnBackInhibitYMCKKI();
                    break;

                case MediaType.DMMEDIATYPE_MONO_K:
                case MediaType.DMMEDIATYPE_MONO_BLACK:
                case MediaType.DMMEDIATYPE_MONO_WHITE:
                case MediaType.DMMEDIATYPE_MONO_RED:
                case MediaType.DMMEDIATYPE_MONO_GREEN:
                case MediaType.DMMEDIATYPE_MONO_BLUE:
                case MediaType.DMMEDIATYPE_MONO_GOLD:
                case MediaType.DMMEDIATYPE_MONO_SILVER:
                case MediaType.DMMEDIATYPE_MONO_GREY:
                case MediaType.DMMEDIATYPE_END:
                    // Monochrome: two-sided keeps both colors. One-sided clears the front color
                    // and selects the single entry.
                    if ( _PrintBothSide )
                    {
                        _RibbonCombination.Add( "K Back / K Front" );
                        OnPropertyChanged( "RibbonCombination" );
                    }
                    else
                    {
                        _RibbonCombination.Add( "K Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_NONE;
                    }
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCUV_K:
                    InitRibbonCombinationFrontOnBackUv();
                    break;

                // YMCKH uses _PrintBothSideNo as in the normal builder. Its one-sided form sets
                // printSide FRONT, and a YMCK_H front in the snapshot selects index 1 of the
                // two-sided list.
                case MediaType.DMMEDIATYPE_COLOR_YMCKH:
                    if ( _PrintBothSideNo )
                    {
                        _RibbonCombination.Add( "YMCKH Back" );
                        OnPropertyChanged( "RibbonCombination" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                        _PrintingOptions.printSide = PrintSide.PRINT_SIDE_FRONT;
                    }
                    else
                    {
                        _RibbonCombination.Add( "YMCH Back / K Front" );
                        _RibbonCombination.Add( "YMCKH Back / YMCKH Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        if ( frontColor == Print_Type.PRINT_TYPE_YMCK_H )
                        {
                            _Ribbon.RibbonCombination = 1;
                            _SelectedRibbonCombination = 1;
                        }
                        else
                        {
                            _Ribbon.RibbonCombination = 0;
                            _SelectedRibbonCombination = 0;
                        }
                    }
                    break;

                // Default media types: any printSide other than BOTH gives the single "YMCK Back"
                // entry. BOTH gives two entries, and only a YMCK/YMCK snapshot selects index 1.
                default:
                    if ( _PrintingOptions.printSide != PrintSide.PRINT_SIDE_BOTH )
                    {
                        _RibbonCombination.Add( "YMCK Back" );
                        _Ribbon.RibbonCombination = 0;
                        _SelectedRibbonCombination = 0;
                    }
                    else
                    {
                        _RibbonCombination.Add( "YMC Back / K Front" );
                        _RibbonCombination.Add( "YMCK Back / YMCK Front" );
                        OnPropertyChanged( "RibbonCombination" );
                        if ( backColor == Print_Type.PRINT_TYPE_YMCK && frontColor == Print_Type.PRINT_TYPE_YMCK )
                        {
                            _Ribbon.RibbonCombination = 1;
                            _SelectedRibbonCombination = 1;
                        }
                        else
                        {
                            _Ribbon.RibbonCombination = 0;
                            _SelectedRibbonCombination = 0;
                        }
                    }
                    break;
            }
            // K buttons are recomputed after the index is chosen; UpdateKButtons reads the sides
            // swapped while printFrontOnBackSide is set.
            UpdateKButtons();
            OnPropertyChanged( "Ribbon" );
            OnPropertyChanged( "SelectedRibbonCombination" );
        }//InitRibbonCombinationFrontOnBack()

        /// <summary>
        /// Front-on-back form for YMCI_K media; the two-sided list is chosen by printSide == BOTH.
        /// The snapshot is tested in the same front-then-back order as the normal helper, but only
        /// the index and the button enable flags change. The one-sided form sets back YMCK_INHIBIT
        /// and front BLANK_K.
        /// </summary>
        private void InitRibbonCombinationFrontOnBackInhibit()
        {
            Print_Type backColor = _Ribbon.backColor;
            Print_Type frontColor = _Ribbon.FrontColor;
            _RibbonCombination.Clear();
            if ( _PrintingOptions.printSide == PrintSide.PRINT_SIDE_BOTH )
            {
                _RibbonCombination.Add( "YMCI Back / K Front" );
                _RibbonCombination.Add( "YMC Back / KI Front" );
                _RibbonCombination.Add( "YMCKI Back / YMCKI Front" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = false;
                _Ribbon.EnableBackUv = false;
                // For example, a front of YMC_INHIBIT selects index 0 and enables only the back
                // button; a front of YMC selects index 1 and enables only the front button.
                if ( frontColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( frontColor == Print_Type.PRINT_TYPE_YMC_INHIBIT )
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( frontColor == Print_Type.PRINT_TYPE_YMC )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else if ( backColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT )
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( backColor == Print_Type.PRINT_TYPE_YMC_INHIBIT )
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( backColor == Print_Type.PRINT_TYPE_YMC )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
            }
            else
            {
                // One-sided: printSide BACK enables the back button, and any other value enables
                // the front one.
                _RibbonCombination.Add( "YMCKI Back" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableBackUv = _PrintingOptions.printSide == PrintSide.PRINT_SIDE_BACK;
                _Ribbon.EnableFrontUv = _PrintingOptions.printSide != PrintSide.PRINT_SIDE_BACK;
                _Ribbon.RibbonCombination = 0;
                _SelectedRibbonCombination = 0;
                _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_BLANK_K;
            }
            _Ribbon.VisibleFrontUv = true;
            _Ribbon.VisibleBackUv = true;
            OnPropertyChanged( "Ribbon" );
        }//InitRibbonCombinationFrontOnBackInhibit()

        /// <summary>
        /// Four Back / Front entries, tested as exact pairs from the snapshot: back K with front
        /// YMCK_INHIBIT is 1, YMCK_INHIBIT on both is 2, front YMCK with back K_INHIBIT is 0, and
        /// anything else is 3. Colors change only in the one-sided form.
        /// </summary>
        private void InitRibbonCombinationFrontOnBackInhibitYMCKKI()
        {
            Print_Type backColor = _Ribbon.backColor;
            Print_Type frontColor = _Ribbon.FrontColor;
            _RibbonCombination.Clear();
            if ( _PrintingOptions.printSide == PrintSide.PRINT_SIDE_BOTH )
            {
                _RibbonCombination.Add( "YMCK Back / KI Front" );
                _RibbonCombination.Add( "YMCKI Back / K Front" );
                _RibbonCombination.Add( "YMCKI Back / YMCKI Front" );
                _RibbonCombination.Add( "KI Back / YMCK Front" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = false;
                _Ribbon.EnableBackUv = false;
                if ( backColor == Print_Type.PRINT_TYPE_K && frontColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT )
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else if ( frontColor == Print_Type.PRINT_TYPE_YMCK_INHIBIT && backColor == frontColor )
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( frontColor == Print_Type.PRINT_TYPE_YMCK && backColor == Print_Type.PRINT_TYPE_K_INHIBIT )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 3;
                    _SelectedRibbonCombination = 3;
                }
            }
            else
            {
                _RibbonCombination.Add( "YMCKI Back" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = _PrintingOptions.printSide != PrintSide.PRINT_SIDE_BACK;
                _Ribbon.EnableBackUv = _PrintingOptions.printSide == PrintSide.PRINT_SIDE_BACK;
                _Ribbon.RibbonCombination = 0;
                _SelectedRibbonCombination = 0;
                // One-sided: back YMCK_INHIBIT and front NONE, with the back button enabled only
                // when printSide is BACK.
                _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_NONE;
            }
            _Ribbon.VisibleFrontUv = true;
            _Ribbon.VisibleBackUv = true;
            OnPropertyChanged( "Ribbon" );
        }//InitRibbonCombinationFrontOnBackInhibitYMCKKI()

        /// <summary>
        /// UV counterpart of the front-on-back helpers. Two-sided changes only the index and the
        /// enable flags, following the same front-then-back tests, and one-sided sets back YMC_UV_K
        /// and front NONE. UpdateUvOvButtons at the end recomputes both enable flags from the color
        /// bits.
        /// </summary>
        private void InitRibbonCombinationFrontOnBackUv()
        {
            Print_Type backColor = _Ribbon.backColor;
            Print_Type frontColor = _Ribbon.FrontColor;
            _RibbonCombination.Clear();
            if ( _PrintingOptions.printSide == PrintSide.PRINT_SIDE_BOTH )
            {
                _RibbonCombination.Add( "YMCUv Back / K Front" );
                _RibbonCombination.Add( "YMC Back / UvK Front" );
                _RibbonCombination.Add( "YMCUvK Back / YMCUvK Front" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = false;
                _Ribbon.EnableBackUv = false;
                // For example, a front of YMC_UV selects index 0 with only the back button
                // enabled. A pair matching nothing also selects 0.
                if ( frontColor == Print_Type.PRINT_TYPE_YMC_UV_K )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( frontColor == Print_Type.PRINT_TYPE_YMC_UV )
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( frontColor == Print_Type.PRINT_TYPE_YMC )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else if ( backColor == Print_Type.PRINT_TYPE_YMC_UV_K )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 2;
                    _SelectedRibbonCombination = 2;
                }
                else if ( backColor == Print_Type.PRINT_TYPE_YMC_UV )
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
                else if ( backColor == Print_Type.PRINT_TYPE_YMC )
                {
                    _Ribbon.EnableFrontUv = true;
                    _Ribbon.RibbonCombination = 1;
                    _SelectedRibbonCombination = 1;
                }
                else
                {
                    _Ribbon.EnableBackUv = true;
                    _Ribbon.RibbonCombination = 0;
                    _SelectedRibbonCombination = 0;
                }
            }
            else
            {
                _RibbonCombination.Add( "YMCUvK Back" );
                OnPropertyChanged( "RibbonCombination" );
                _Ribbon.EnableFrontUv = _PrintingOptions.printSide != PrintSide.PRINT_SIDE_BACK;
                _Ribbon.EnableBackUv = _PrintingOptions.printSide == PrintSide.PRINT_SIDE_BACK;
                _Ribbon.RibbonCombination = 0;
                _SelectedRibbonCombination = 0;
                _Ribbon.backColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                _Ribbon.FrontColor = Print_Type.PRINT_TYPE_NONE;
            }
            UpdateUvOvButtons();
            OnPropertyChanged( "Ribbon" );
        }//InitRibbonCombinationFrontOnBackUv()

        /****************************************************************
         * * SaveRibbonCombinations
         * ** Sets the front and back colors from the selected ribbon
         * ** combination.
         * **************************************************************/
        private void SaveRibbonCombinations()
        {
            // Inverse of the Init methods: it turns _Ribbon.RibbonCombination into a front/back
            // color pair for the devmode media type, with each case's index order matching the
            // entries its two-sided list adds. When the card is one-sided, most cases ignore the
            // index and write a fixed pair. Indices without a case, and media types not listed,
            // leave the colors unchanged.
            switch ( ( MediaType )viewModel_Page.devmode.dm.dmMediaType )
            {
                case MediaType.DMMEDIATYPE_COLOR_YMCK:
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                    // YMCK media has one entry either way; only the back color depends on the side
                    // flag. For example, _PrintBothSideNo true gives YMC front and BLANK back.
                    _Ribbon.backColor = _PrintBothSideNo ? Print_Type.PRINT_TYPE_BLANK : Print_Type.PRINT_TYPE_YMC;
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMC:
                    // YMC media matches the default list of InitRibbonCombination: index 0 is
                    // YMC/K and any other index is YMCK/YMCK.
                    if ( _PrintBothSideNo )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_BLANK;
                    }
                    else if ( _Ribbon.RibbonCombination == 0 )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    }
                    else
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCKO:
                    if ( _PrintBothSideNo )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_O;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_BLANK;
                        break;
                    }
                    // YMCKO: indices 0 to 2 each have a pair, and any other index leaves the
                    // colors as they were.
                    switch ( _Ribbon.RibbonCombination )
                    {
                        case 0:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_O;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_O;
                            break;
                        case 1:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_O;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            break;
                        case 2:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K_O;
                            break;
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCI:
                    if ( _PrintBothSideNo )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                        break;
                    }
                    // YMCI: 0, 1 and 2 match the order "YMCK/YMCK", "YMCK/K", "K/YMCK" used by
                    // InitRibbonCombination.
                    switch ( _Ribbon.RibbonCombination )
                    {
                        case 0:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                            break;
                        case 1:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            break;
                        case 2:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                            break;
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCI_K:
                    if ( _PrintBothSideNo )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                        break;
                    }
                    // YMCI_K: any index without a case, including 0, falls to the default
                    // YMC_INHIBIT/K pair, which is entry 0 of the two-sided list.
                    switch ( _Ribbon.RibbonCombination )
                    {
                        case 1:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K_INHIBIT;
                            break;
                        case 2:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                            break;
                        default:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_INHIBIT;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            break;
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCKI_K_KI:
                    if ( _PrintBothSideNo )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                        break;
                    }
                    switch ( _Ribbon.RibbonCombination )
                    {
                        case 1:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            break;
                        case 2:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                            break;
                        case 3:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K_INHIBIT;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                            break;
                        default:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K_INHIBIT;
                            break;
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCKH:
                    if ( _PrintBothSideNo )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_H;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                    }
                    else if ( _Ribbon.RibbonCombination == 1 )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_H;
                        _Ribbon.backColor = _Ribbon.FrontColor;
                    }
                    else
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_H;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    }
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCKOK:
                    if ( _PrintBothSideNo )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_K_O;
                        break;
                    }
                    switch ( _Ribbon.RibbonCombination )
                    {
                        case 0:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_O;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            break;
                        case 1:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_O;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK;
                            break;
                        case 2:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK_O;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMCK_O;
                            break;
                        case 3:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMCK;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            break;
                    }
                    break;

                // Black mono types set the back from _PrintBothSide, while the coloured mono types
                // below write K on both sides.
                case MediaType.DMMEDIATYPE_MONO_K:
                case MediaType.DMMEDIATYPE_MONO_BLACK:
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.backColor = _PrintBothSide ? Print_Type.PRINT_TYPE_K : Print_Type.PRINT_TYPE_NONE;
                    break;

                case MediaType.DMMEDIATYPE_COLOR_YMCUV_K:
                    if ( !_PrintBothSide )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_NONE;
                        break;
                    }
                    // Here the one-sided test is !_PrintBothSide rather than _PrintBothSideNo, and
                    // index -1 leaves both colors as they were.
                    switch ( _Ribbon.RibbonCombination )
                    {
                        case -1:
                            break;
                        case 1:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_UV_K;
                            break;
                        case 2:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_YMC_UV_K;
                            break;
                        default:
                            _Ribbon.FrontColor = Print_Type.PRINT_TYPE_YMC_UV;
                            _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                            break;
                    }
                    break;

                case MediaType.DMMEDIATYPE_MONO_WHITE:
                case MediaType.DMMEDIATYPE_MONO_RED:
                case MediaType.DMMEDIATYPE_MONO_GREEN:
                case MediaType.DMMEDIATYPE_MONO_BLUE:
                case MediaType.DMMEDIATYPE_MONO_GOLD:
                case MediaType.DMMEDIATYPE_MONO_SILVER:
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    break;

                case MediaType.DMMEDIATYPE_MONO_GREY:
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_GRAY;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_GRAY;
                    break;

                // DMMEDIATYPE_END reads _SelectedRibbonCombination, not _Ribbon.RibbonCombination;
                // index 7 gives gray, and any other index gives K.
                case MediaType.DMMEDIATYPE_END:
                    _Ribbon.FrontColor = Print_Type.PRINT_TYPE_K;
                    _Ribbon.backColor = Print_Type.PRINT_TYPE_K;
                    if ( _SelectedRibbonCombination == 7 )
                    {
                        _Ribbon.FrontColor = Print_Type.PRINT_TYPE_GRAY;
                        _Ribbon.backColor = Print_Type.PRINT_TYPE_GRAY;
                    }
                    break;
            }
        }//SaveRibbonCombinations()

        /// <summary>
        /// Enables each side's K button when both low bits of that side's color value are set. For
        /// example, a value of 7 passes and 5 does not.
        /// </summary>
        public void UpdateKButtons()
        {
            Print_Type frontColor;
            Print_Type backColor;
            // With front printed on back, backColor is treated as the front and FrontColor as the
            // back, so the buttons follow the physical sides.
            if ( _PrintingOptions.printFrontOnBackSide )
            {
                frontColor = _Ribbon.backColor;
                backColor = _Ribbon.FrontColor;
            }
            else
            {
                frontColor = _Ribbon.FrontColor;
                backColor = _Ribbon.backColor;
            }
            _Ribbon.EnableFrontK = ( ( int )frontColor & 3 ) == 3;
            _Ribbon.EnableBackK = ( ( int )backColor & 3 ) == 3;
        }//UpdateKButtons()

        /// <summary>
        /// Sets the UV/inhibit captions and enable flags from the media type. YMCUV_K tests the bit
        /// with value 4 in each side's color, the two inhibit types test the bit with value 64, and
        /// every other type hides both buttons. Sides are swapped while printFrontOnBackSide is
        /// set, as in UpdateKButtons.
        /// </summary>
        public void UpdateUvOvButtons()
        {
            Print_Type frontColor;
            Print_Type backColor;
            if ( _PrintingOptions.printFrontOnBackSide )
            {
                frontColor = _Ribbon.backColor;
                backColor = _Ribbon.FrontColor;
            }
            else
            {
                frontColor = _Ribbon.FrontColor;
                backColor = _Ribbon.backColor;
            }

            if ( viewModel_Page.devmode.dm.dmMediaType == ( int )MediaType.DMMEDIATYPE_COLOR_YMCUV_K )
            {
                _SetFrontContent = "Front Uv...";
                OnPropertyChanged( "SetFrontContent" );
                // For example, a color value of 6 has the 4 bit set and enables the button, while
                // 3 does not.
                _Ribbon.EnableBackUv = ( ( int )backColor & 4 ) == 4;
                _SetBackContent = "Back Uv...";
                OnPropertyChanged( "SetBackContent" );
                _Ribbon.EnableFrontUv = ( ( int )frontColor & 4 ) == 4;
                _Ribbon.VisibleFrontUv = true;
                _Ribbon.VisibleBackUv = true;
            }
            else if ( viewModel_Page.devmode.dm.dmMediaType == ( int )MediaType.DMMEDIATYPE_COLOR_YMCI_K ||
                viewModel_Page.devmode.dm.dmMediaType == ( int )MediaType.DMMEDIATYPE_COLOR_YMCKI_K_KI )
            {
                _SetFrontContent = "Front Inhibit...";
                OnPropertyChanged( "SetFrontContent" );
                _Ribbon.EnableFrontUv = ( ( int )frontColor & 64 ) == 64;
                _SetBackContent = "Back Inhibit...";
                OnPropertyChanged( "SetBackContent" );
                _Ribbon.EnableBackUv = ( ( int )backColor & 64 ) == 64;
                _Ribbon.VisibleFrontUv = true;
                _Ribbon.VisibleBackUv = true;
            }
            else
            {
                // For other media only visibility changes; captions and enable flags keep their
                // previous values.
                _Ribbon.VisibleFrontUv = false;
                _Ribbon.VisibleBackUv = false;
            }
            OnPropertyChanged( "Ribbon" );
        }//UpdateUvOvButtons()

        /// <summary>
        /// UpdateDevmode runs first, then the settings request, whose completion handler copies
        /// print options and ribbon colors from devmode.
        /// </summary>
        public void RefreshMedia( object Parameter )
        {
            UpdateDevmode();
            GetPrinterSettingsInformation();
        }

        /// <summary>
        /// Each read returns a new command bound to RefreshMedia.
        /// </summary>
        public System.Windows.Input.ICommand cmdMediaRefresh
        {
            get { return new PageCommand( RefreshMedia ); }
        }

    }//viewModel_MediaSettings Class

}//ZXPToolbox.ViewModel NameSpace
