/*
 * Moves printing, card and lamination choices between the driver's devmode and the media settings
 * page. The Fill_ methods copy devmode, and the laminate descriptions read from the printer, into
 * the page's backing fields and then raise change notifications. The Apply and Save handlers copy
 * the page's choices back into devmode and hand each group to SaveDevmode under its own label.
 * CardSave_Completed writes devmode only after a printer request comes back with an empty error
 * description. Lamination uses two arrays indexed alike: a mode name and its destination share the
 * same index.
 */
using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using ZMOTIFPRINTERLib;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZXPToolbox.ViewModel
{
    public partial class viewModel_MediaSettings
    {
        /// <summary>
        /// Lamination modes shown in the list and the devmode destination of each; indexes 0 and 4
        /// are the modes the page allows no laminate-only for.
        /// </summary>
        private string[] strLaminationMode = new string[] { "Any", "Top", "Bottom", "Top and Bottom", "None" };
        /// <summary>
        /// Same order as strLaminationMode, so one index maps between them both ways. For example,
        /// index 3 is "Top and Bottom", which maps to LaminatorBoth.
        /// </summary>
        private DestinationTypeEnum[] LaminationDestination = new DestinationTypeEnum[] { DestinationTypeEnum.LaminatorAny, DestinationTypeEnum.LaminatorTop,
            DestinationTypeEnum.LaminatorBottom, DestinationTypeEnum.LaminatorBoth, DestinationTypeEnum.LaminatorNone };

        /// <summary>
        /// Re-reads the driver settings of the selected printer into devmode.
        /// </summary>
        public void UpdateDevmode()
        {
            // Used to reload devmode from the driver, for example after another part of the page
            // has changed it.
            ReadPrinterSetting( ( Application.Current as App ).SelectedPrinterName, ( Application.Current as App ).Standalone );
        }

        /// <summary>
        /// Sets the printing option choices from the printing options copied out of devmode.
        /// </summary>
        public void Fill_PrintingOptions()
        {
            // A devmode orientation of 2 is landscape.
            _Landscape = _PrintingOptions.dmOrientation == 2;
            // Each choice is kept as a true/false pair so that both radio buttons of a group can
            // bind to a field.
            _Portrait = !_Landscape;
            _PrintBothSide = _PrintingOptions.printSide == PrintSide.PRINT_SIDE_BOTH;
            _PrintBothSideNo = !_PrintBothSide;
            _SwapFrontBack = _PrintingOptions.printFrontOnBackSide;
            _SwapFrontBackNo = !_SwapFrontBack;
            // Two 180-degree checks give four flags, and exactly one of them is true. For example,
            // front at 180 and back at 0 sets only _RotateFront.
            bool bFront = _PrintingOptions.frontRotation == RotationEnum.Rotate_180;
            bool bBack = _PrintingOptions.backRotation == RotationEnum.Rotate_180;
            _RotateNone = !bFront && !bBack;
            _RotateFront = bFront && !bBack;
            _RotateBack = !bFront && bBack;
            _RotateBoth = bFront && bBack;

            // The fields above were set directly, so the bound properties are notified here by
            // name.
            OnPropertyChanged( "Landscape" );
            OnPropertyChanged( "Portrait" );
            OnPropertyChanged( "PrintBothSide" );
            OnPropertyChanged( "PrintBothSideNo" );
            OnPropertyChanged( "SwapFrontBack" );
            OnPropertyChanged( "SwapFrontBackNo" );
            OnPropertyChanged( "RotateNone" );
            OnPropertyChanged( "RotateFront" );
            OnPropertyChanged( "RotateBack" );
            OnPropertyChanged( "RotateBoth" );
        }

        /// <summary>
        /// Fills the lamination list, mode and laminate-only from devmode and the laminates
        /// installed from the printer.
        /// </summary>
        public void Fill_Laminator()
        {
            // The list is rebuilt from the mode names in array order, which LaminatorSave_Click
            // relies on when it looks a mode up by index.
            _LaminatorSources = new List<string>( strLaminationMode );
            // If devmode.destination is not one of the lamination destinations, IndexOf gives -1
            // and the mode shows as "Any" (index 0).
            int nMode = Array.IndexOf( LaminationDestination, devmode.destination );
            _Laminator.Mode = strLaminationMode[( nMode < 0 ) ? 0 : nMode];
            _Laminator.laminateOnly = devmode.laminateOnly;

            // The laminate descriptions come from the printer's dashboard media information, not
            // from devmode.
            CommError error = new CommError();
            Dashboard_Mediaformation media = new Dashboard_Mediaformation();
            ( Application.Current as App ).Communication.GetDashboard_MediaInformation( ref media, ref error );
            _Laminator.TopLaminate = media.topLaminateDescription;
            _Laminator.BottomLaminate = media.bottomLaminateDescription;
            OnPropertyChanged( "LaminatorSources" );
        }

        /// <summary>
        /// Gives both sides the full panel set of the ribbon; a side that is not printed is left
        /// blank. The ribbon combination lists then pick their entry from these colors.
        /// </summary>
        private void SetNewColor( int mediaType, bool bothSides, ref Print_Type front, ref Print_Type back )
        {
            // Maps the ribbon media type to the panels of one printed side. Any media type not
            // listed gets PRINT_TYPE_YMCK. For example, YMCKO maps to PRINT_TYPE_YMCK_O.
            Print_Type full;
            switch ( ( MediaType )mediaType )
            {
                case MediaType.DMMEDIATYPE_COLOR_YMCK:
                    full = Print_Type.PRINT_TYPE_YMC;
                    break;
                case MediaType.DMMEDIATYPE_COLOR_YMCKO:
                    full = Print_Type.PRINT_TYPE_YMCK_O;
                    break;
                case MediaType.DMMEDIATYPE_COLOR_YMCI_K:
                case MediaType.DMMEDIATYPE_COLOR_YMCKI_K_KI:
                    full = Print_Type.PRINT_TYPE_YMCK_INHIBIT;
                    break;
                case MediaType.DMMEDIATYPE_COLOR_YMCKH:
                    full = Print_Type.PRINT_TYPE_YMCK_H;
                    break;
                case MediaType.DMMEDIATYPE_COLOR_YMCUV_K:
                    full = Print_Type.PRINT_TYPE_YMC_UV_K;
                    break;
                case MediaType.DMMEDIATYPE_MONO_GREY:
                    full = Print_Type.PRINT_TYPE_GRAY;
                    break;
                case MediaType.DMMEDIATYPE_MONO_K:
                case MediaType.DMMEDIATYPE_MONO_BLACK:
                case MediaType.DMMEDIATYPE_MONO_WHITE:
                case MediaType.DMMEDIATYPE_MONO_RED:
                case MediaType.DMMEDIATYPE_MONO_GREEN:
                case MediaType.DMMEDIATYPE_MONO_BLUE:
                case MediaType.DMMEDIATYPE_MONO_GOLD:
                case MediaType.DMMEDIATYPE_MONO_SILVER:
                case MediaType.DMMEDIATYPE_END:
                    full = Print_Type.PRINT_TYPE_K;
                    break;
                default:
                    full = Print_Type.PRINT_TYPE_YMCK;
                    break;
            }
            // In front-on-back mode a single-sided job is printed on the back.
            front = ( bothSides || !_SwapFrontBack ) ? full : Print_Type.PRINT_TYPE_NONE;
            // For example, if bothSides is false and _SwapFrontBack is true, front becomes NONE
            // and back gets full. If both are false, front gets full and back becomes NONE.
            back = ( bothSides || _SwapFrontBack ) ? full : Print_Type.PRINT_TYPE_NONE;
        }

        private void PrintOptionsApply_Click( object Parameter )
        {
            // The reverse of Fill_PrintingOptions: 2 means landscape and 1 means portrait.
            devmode.dm.dmOrientation = ( short )( _Landscape ? 2 : 1 );
            // The side setting is copied from _PrintingOptions, not from the PrintBothSide flags.
            devmode.printSide = _PrintingOptions.printSide;
            devmode.printFrontOnBackSide = _SwapFrontBack;
            // The four rotation flags collapse back into a per-side rotation of either 180 or 0
            // degrees.
            devmode.frontRotation = ( _RotateFront || _RotateBoth ) ? RotationEnum.Rotate_180 : RotationEnum.Rotate_0;
            devmode.backRotation = ( _RotateBack || _RotateBoth ) ? RotationEnum.Rotate_180 : RotationEnum.Rotate_0;
            // Changing the sides changes the panels of each side.
            devmode.frontColor = _Ribbon.FrontColor;
            devmode.backColor = _Ribbon.backColor;
            SaveDevmode( "Printing options" );
        }

        private void CardSave_Completed( ref CommRequest Request )
        {
            // The finished request carries a CommError as its response. A null or empty
            // description counts as success.
            CommError error = ( CommError )Request.responseData;
            if ( error.description == null || error.description.Length == 0 )
            {
                // The page's indexes are stored with an offset. For example, CardSource 0 becomes
                // 256 and ImageSize 0 becomes 257.
                devmode.dm.dmDefaultSource = ( short )( _CardPage.CardSource + 256 );
                devmode.dm.dmPaperSize = ( short )( _CardPage.ImageSize + 257 );
                devmode.cardType = ( byte )_CardPage.CardType;
                // With a laminator the destination holds the lamination mode.
                if ( !_LaminatorPresent )
                    devmode.destination = ( DestinationTypeEnum )_CardPage.CardDestination;
                SaveDevmode( "Card settings" );
            }
            else
                MessageBox.Show( error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error );
        }

        private void LaminatorSave_Click( object Parameter )
        {
            // The selected mode's position in _LaminatorSources picks the destination at the same
            // index. This needs Fill_Laminator to have filled the list, because a mode missing
            // from it gives -1 and an out-of-range index.
            devmode.destination = LaminationDestination[_LaminatorSources.IndexOf( _Laminator.Mode )];
            devmode.laminateOnly = _Laminator.laminateOnly;
            SaveDevmode( "Laminator settings" );
        }
    }
}
