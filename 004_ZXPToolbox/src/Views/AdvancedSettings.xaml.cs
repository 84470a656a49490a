/*
 * Code-behind for an advanced settings page that sends printer adjustments and laminator commands.
 * It creates the page's view model and makes it the DataContext. The apply handlers check that the
 * relevant boxes are non-empty before setting a flag on that view model, and the Run and laminator
 * buttons open modal dialogs addressed to the selected printer. The laminator margin, roller and
 * speed boxes are tied to sliders in both directions, with a fixed scale factor and a range limit
 * per pair. Keyboard and paste filters limit the margin boxes to numeric characters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZXPToolbox.ViewModel;
using System.Windows.Baml2006;
using System.Xaml;
using Zebra.Printing.Communication;
using System.Windows.Threading;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for AdvancedSettings.xaml
    /// </summary>
    public partial class AdvancedSettings : Page
    {
        /// <summary>
        /// The single view model instance for this page, created in the constructor; it is both the
        /// binding source and the object whose flags the apply handlers write.
        /// </summary>
        public ViewModel_AdvancedSettings PageAdvancedSettings;

        public AdvancedSettings()
        {
            InitializeComponent();
            // The same instance goes to the field and to DataContext, so bound controls and the
            // handlers below see the same flag values.
            PageAdvancedSettings = new ViewModel_AdvancedSettings();
            this.DataContext = PageAdvancedSettings;
        }

        /// <summary>
        /// Builds calibration input for the selected printer from the command chosen in the combo
        /// box and shows it in a modal Calibration dialog.
        /// </summary>
        private void Run_Click(object sender, RoutedEventArgs e)
        {
            CalibrationData cd = new CalibrationData();
            // An IP address takes priority; the serial number is used only when the IP string is
            // empty, e.g. IP "" and serial "X1" gives "X1".
            cd.Printername = ((App)Application.Current).SelectedIPAddress.Length == 0 ? ((App)Application.Current).SelectedSerialNumber : ((App)Application.Current).SelectedIPAddress;
            cd.Command = ComboCommand.Text;
            // Torque and RPM are passed as the string "0" rather than read from any control on
            // this page.
            cd.LowTorque = "0";
            cd.HighTorque = "0";
            cd.RPM = "0";

            Calibration dialog = new Calibration(cd);
            // Owning the dialog by the main window keeps it in front of the application while it
            // is open; ShowDialog then blocks this handler until it closes.
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Checks each of the nine power boxes in turn and stops at the first empty one with a
        /// message naming that field. The PowerAdjustment flag is set only if all nine pass.
        /// </summary>
        private void PowerApply_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before validation so any early return leaves it false rather
            // than keeping a value from an earlier click.
            PageAdvancedSettings.PowerAdjustment = false;

            if (UpDownYellow.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Yellow", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownMagenta.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Magenta", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownCyan.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Cyan", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownHelper.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Helper", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownInhibit.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Inhibit", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownKResinFront.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for K-resin Front", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownKResinBack.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for K-resin Back", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownUvFront.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Uv Front", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownUvBack.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Uv Back", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Reached only when every box above has text; only emptiness is checked here, not
            // whether the text is a number.
            PageAdvancedSettings.PowerAdjustment = true;
        }

        /// <summary>
        /// Same pattern as PowerApply_Click for the nine mechanical offset boxes, driving
        /// MechanicalAdj: cleared first, set true only after every box is non-empty.
        /// </summary>
        private void MechAdjustment_Click(object sender, RoutedEventArgs e)
        {
            PageAdvancedSettings.MechanicalAdj = false;

            if (UpDownPrintStart.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Film print start", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownFilmExtra.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Film extra takeup move", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownEndTransfer.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Film end transfer", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownRibbonOffset.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Ribbon offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownMagX.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Mag X", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownSmartCardX.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Smart card X", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDowntransferStartY.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Transfer start Y", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDownTransferRollY.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Transfer roll Y", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (UpDowntransferEndY.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Transfer end Y", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            PageAdvancedSettings.MechanicalAdj = true;
        }

        /// <summary>
        /// Validates the two roller temperature boxes and drives LaminatorAdj. Their numeric range
        /// is enforced separately in Top_TextChanged and Bottom_TextChanged.
        /// </summary>
        private void Rollertemp_Click(object sender, RoutedEventArgs e)
        {
            PageAdvancedSettings.LaminatorAdj = false;

            if (Top.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Top roller temperature offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (Bottom.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Bottom roller temperature offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            PageAdvancedSettings.LaminatorAdj = true;
        }

        /// <summary>
        /// Single-box version of the same check for the laminator speed offset, again writing
        /// LaminatorAdj.
        /// </summary>
        private void LamSpeed_Click(object sender, RoutedEventArgs e)
        {
            PageAdvancedSettings.LaminatorAdj = false;

            if (LaminatorSpeed.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Laminator speed offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            PageAdvancedSettings.LaminatorAdj = true;
        }

        /// <summary>
        /// Checks the four margin and patch boxes before setting LaminatorAdj, the same flag used
        /// by the roller and speed handlers. Whichever of these three handlers ran last determines
        /// its value.
        /// </summary>
        private void SaveAndSend_Click(object sender, RoutedEventArgs e)
        {
            PageAdvancedSettings.LaminatorAdj = false;

            if (TLEM.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Top leading edge margin", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (BLEM.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Bottom leading edge margin", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (TEM.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Trailing edge margin", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (PPA.Text.Length == 0)
            {
                MessageBox.Show("Please enter a valid value for Patch placement adjust", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            PageAdvancedSettings.LaminatorAdj = true;
        }

        /// <summary>
        /// Sends the "Defaults" command with the LAMINATOR type through a DiagnosticPage shown
        /// modally. The printer name follows the same IP-then-serial rule as Run_Click.
        /// </summary>
        private void LamRestoreFactoryDefaults_Click(object sender, RoutedEventArgs e)
        {
            DiagnoticsData diagdata = new DiagnoticsData();
            diagdata.Type = DiagnosticType.LAMINATOR;
            diagdata.Command = "Defaults";
            diagdata.Printername = ((App)Application.Current).SelectedIPAddress.Length == 0 ? ((App)Application.Current).SelectedSerialNumber : ((App)Application.Current).SelectedIPAddress;
            DiagnosticPage defaultdiag = new DiagnosticPage(diagdata);
            // No Owner is assigned here, unlike the Calibration dialog in Run_Click.
            defaultdiag.ShowDialog();
        }

        /// <summary>
        /// Same flow as LamRestoreFactoryDefaults_Click, differing only in the command string
        /// "Calc".
        /// </summary>
        private void MediaCalibration_Click(object sender, RoutedEventArgs e)
        {
            DiagnoticsData diagdata = new DiagnoticsData();
            diagdata.Type = DiagnosticType.LAMINATOR;
            diagdata.Command = "Calc";
            diagdata.Printername = ((App)Application.Current).SelectedIPAddress.Length == 0 ? ((App)Application.Current).SelectedSerialNumber : ((App)Application.Current).SelectedIPAddress;
            DiagnosticPage mediadiag = new DiagnosticPage(diagdata);
            mediadiag.ShowDialog();
        }

        /// <summary>
        /// Converts the slider position to the displayed margin by dividing by 15 and formatting to
        /// at most two decimals. For example, 22.5 gives "1.5" and 10 gives "0.67".
        /// </summary>
        private void sliderTopLeading_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A zero value is written as the literal "0" instead of going through the format.
            if (sliderTopLeading.Value != 0)
            {
                double textvalue = sliderTopLeading.Value / 15;
                // Setting the text raises TLEM_TextChanged, which writes the parsed value times 15
                // back into the slider. The exchange stops once a write leaves the value
                // unchanged.
                TLEM.Text = string.Format("{0:0.##}", textvalue);
            }
            else
                TLEM.Text = "0";
        }

        private void sliderBottomLeading_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sliderBottomLeading.Value != 0)
            {
                // Same conversion as the top margin, dividing by 15, with BLEM_TextChanged feeding
                // the value back.
                double textvalue = sliderBottomLeading.Value / 15;
                BLEM.Text = string.Format("{0:0.##}", textvalue);
            }
            else
                BLEM.Text = "0";
        }

        private void sliderTrailing_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The trailing and patch sliders use a divisor of 16.65. For example, 33.3 gives "2"
            // and 10 gives "0.6".
            if (sliderTrailing.Value != 0)
            {
                double textvalue = sliderTrailing.Value / 16.65;
                TEM.Text = string.Format("{0:0.##}", textvalue);
            }
            else
                TEM.Text = "0";
        }

        private void sliderPatch_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sliderPatch.Value != 0)
            {
                // Same 16.65 divisor as the trailing margin; PPA_TextChanged multiplies by it on
                // the way back.
                double textvalue = sliderPatch.Value / 16.65;
                PPA.Text = string.Format("{0:0.##}", textvalue);
            }
            else
                PPA.Text = "0";
        }

        /// <summary>
        /// Lets a typed character through only if it is ASCII 45 '-', 48–57 '0'–'9' or 46 '.';
        /// setting Handled to true discards the keystroke.
        /// </summary>
        private void TLEM_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Empty composition text returns early and leaves Handled at its default, so the input
            // is not blocked.
            if (e.Text.Length == 0) return;
            char c = Convert.ToChar(e.Text);
            // Each character is checked alone, so sequences such as "1-." can still be typed. The
            // TextChanged handlers reject anything that does not parse.
            if (c == 45 || (c >= 48 && c <= 57) || c == 46)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Scans the pasted text and, if it has any character other than '-', digits or '.', shows
        /// a message and clears the receiving box. The box is taken from sender, so the handler is
        /// not tied to one control.
        /// </summary>
        private void TLEM_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            bool isAllowablePaste = false;
            string s = "";
            s = e.DataObject.GetData(DataFormats.Text).ToString();
            char[] chars = s.ToCharArray();
            // Every character must pass; the first bad one sets the flag false and ends the loop.
            // Empty pasted text never enters the loop, so it is also treated as not allowed.
            for (int i = 0; i < s.Length; i++)
            {
                if (chars[i] == 45 || (chars[i] >= 48 && chars[i] <= 57) || chars[i] == '.')
                    isAllowablePaste = true;
                else
                {
                    isAllowablePaste = false;
                    break;
                }
            }

            // The paste itself is not cancelled here; the queued action clears the box after this
            // handler returns.
            if (!isAllowablePaste)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>  // Use BeginInvoke to ensure it is added to the current message queue.
                {
                    MessageBox.Show("Please enter a valid data.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "";
                }));
            }
        }

        /// <summary>
        /// Parses the top margin text and accepts -2 to 2, moving the slider to value × 15 (e.g.
        /// 1.2 → 18). Out-of-range or unparsable text shows a message and resets the box to "0".
        /// </summary>
        private void TLEM_TextChanged(object sender, TextChangedEventArgs e)
        {
            double checkvalue = 0;
            if (double.TryParse(((TextBox)sender).Text, out checkvalue))
            {
                // Resetting the text to "0" raises this handler again, which parses 0 and moves
                // the slider to 0.
                if (checkvalue > 2 || checkvalue < -2)
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
                else
                    sliderTopLeading.Value = checkvalue * 15;
            }
            else
            {
                // A lone "-" fails to parse but is left alone so a negative number can be typed
                // one character at a time. An empty box is not exempt: it triggers the message and
                // becomes "0".
                if (((TextBox)sender).Text != "-")
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
            }
        }

        /// <summary>
        /// Same rules as TLEM_TextChanged for the bottom margin: range -2 to 2, slider = value ×
        /// 15, lone "-" tolerated.
        /// </summary>
        private void BLEM_TextChanged(object sender, TextChangedEventArgs e)
        {
            double checkvalue = 0;
            if (double.TryParse(((TextBox)sender).Text, out checkvalue))
            {
                if (checkvalue > 2 || checkvalue < -2)
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
                else
                    sliderBottomLeading.Value = checkvalue * 15;
            }
            else
            {
                if (((TextBox)sender).Text != "-")
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
            }
        }

        /// <summary>
        /// Patch placement allows a wider range, -3 to 3, and scales by 16.65 to match
        /// sliderPatch_ValueChanged. For example, 1.5 → 24.975.
        /// </summary>
        private void PPA_TextChanged(object sender, TextChangedEventArgs e)
        {
            double checkvalue = 0;
            if (double.TryParse(((TextBox)sender).Text, out checkvalue))
            {
                if (checkvalue > 3 || checkvalue < -3)
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
                else
                    sliderPatch.Value = checkvalue * 16.65;
            }
            else
            {
                if (((TextBox)sender).Text != "-")
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
            }
        }

        /// <summary>
        /// Trailing margin uses the same -3 to 3 range and 16.65 scale as the patch box, feeding
        /// sliderTrailing.
        /// </summary>
        private void TEM_TextChanged(object sender, TextChangedEventArgs e)
        {
            double checkvalue = 0;
            if (double.TryParse(((TextBox)sender).Text, out checkvalue))
            {
                if (checkvalue > 3 || checkvalue < -3)
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
                else
                    sliderTrailing.Value = checkvalue * 16.65;
            }
            else
            {
                if (((TextBox)sender).Text != "-")
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
            }
        }

        /// <summary>
        /// Top roller offset accepts -5 to 5 and is copied to its slider with no scaling. Otherwise
        /// it follows the same message-and-reset rules as the margin boxes.
        /// </summary>
        private void Top_TextChanged(object sender, TextChangedEventArgs e)
        {
            double checkvalue = 0;
            if (double.TryParse(((TextBox)sender).Text, out checkvalue))
            {
                if (checkvalue > 5 || checkvalue < -5)
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
                else
                    SliderTopRoller.Value = checkvalue;
            }
            else
            {
                if (((TextBox)sender).Text != "-")
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
            }
        }

        /// <summary>
        /// Bottom roller counterpart of Top_TextChanged: the same -5 to 5 range and unscaled slider
        /// value.
        /// </summary>
        private void Bottom_TextChanged(object sender, TextChangedEventArgs e)
        {
            double checkvalue = 0;
            if (double.TryParse(((TextBox)sender).Text, out checkvalue))
            {
                if (checkvalue > 5 || checkvalue < -5)
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
                else
                    SliderBottomRoller.Value = checkvalue;
            }
            else
            {
                if (((TextBox)sender).Text != "-")
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
            }
        }

        /// <summary>
        /// Laminator speed accepts -8 to 8 and moves the slider to value × 5, so 1.5 → 7.5 and the
        /// full range spans -40 to 40 on the slider.
        /// </summary>
        private void LaminatorSpeed_TextChanged(object sender, TextChangedEventArgs e)
        {
            double checkvalue = 0;
            if (double.TryParse(((TextBox)sender).Text, out checkvalue))
            {
                if (checkvalue > 8 || checkvalue < -8)
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
                else
                    SliderLaminatorSpeed.Value = checkvalue * 5;
            }
            else
            {
                if (((TextBox)sender).Text != "-")
                {
                    MessageBox.Show("Please enter a valid data", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    ((TextBox)sender).Text = "0";
                }
            }
        }

        /// <summary>
        /// Inverse of LaminatorSpeed_TextChanged: divides the slider value by 5 and shows at most
        /// two decimals. For example, 7 gives "1.4", and zero is written directly as "0".
        /// </summary>
        private void SliderLaminatorSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (SliderLaminatorSpeed.Value != 0)
            {
                double textvalue = SliderLaminatorSpeed.Value / 5;
                LaminatorSpeed.Text = string.Format("{0:0.##}", textvalue);
            }
            else
                LaminatorSpeed.Text = "0";
        }
    }
}
