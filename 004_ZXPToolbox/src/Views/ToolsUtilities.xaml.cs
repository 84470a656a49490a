/*
 * A WPF page of printer diagnostic and maintenance tools, bound to a viewModel_ToolsUtilities
 * instance that also supplies the configuration for the cleaning dialogs. Selection-changed
 * handlers refill the dependent combo boxes (motor speeds, transport targets, command lists) so
 * that the click handlers read valid text from them. Fan and sensor buttons send commands at once
 * through the App's shared PrinterCommunicator. The cleaning, diagnostic and motor buttons instead
 * pack their settings into a CleanType or DiagnoticsData and open a modal dialog owned by the main
 * window. Refresh starts a storyboard and a background thread that stops it once the view model
 * reports RefreshCompleted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Management;
using Zebra.Printing.Communication;
using System.IO.Ports;
using System.Threading;
using System.Drawing.Imaging;
using System.Windows.Media.Animation;


namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for ToolsUtilities.xaml
    /// </summary>
    public partial class ToolsUtilities : Page
    {
        /// <summary>
        /// View model used as the DataContext; it also provides GetConfiguration for the cleaning
        /// dialogs and the RefreshCompleted flag polled by Refresh_Thread.
        /// </summary>
        public ViewModel.viewModel_ToolsUtilities PageTools;
        /// <summary>
        /// Set only in the constructor, so every dialog opened from this page uses the printer that
        /// was selected when the page was built.
        /// </summary>
        string Printername;
        /// <summary>
        /// Holds the most recently started refresh polling thread; each Refresh click replaces it
        /// with a new one.
        /// </summary>
        public Thread ThreadRefresh;

        public ToolsUtilities()
        {
            PageTools = new ZXPToolbox.ViewModel.viewModel_ToolsUtilities();
            InitializeComponent();

            this.DataContext = this.PageTools;
            // Uses the IP address when it is non-empty and falls back to the serial number
            // otherwise. Main turns an IP argument of "null" into "", so a USB printer started
            // with "null" is addressed here by its serial number.
            this.Printername = (((App)Application.Current).SelectedIPAddress.Length == 0) ? ((App)Application.Current).SelectedSerialNumber : ((App)Application.Current).SelectedIPAddress;
        }

        /// <summary>
        /// Each change first restores the default layout (speed and direction on, period and RPM
        /// off) and then refills the speed list for the chosen motor. Index 0 gives "100" to "1500"
        /// in steps of 100 (15 entries), indices 2, 4 and 5 give 1 to 16, and index 7 gives 1 to
        /// 14. Index 10 swaps in the period and RPM boxes instead. An index not listed keeps the
        /// previous speed list.
        /// </summary>
        private void ComboMotorCmd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.TextPeriod.IsEnabled = false;
            this.TextRPM.IsEnabled = false;
            this.ComboSpeed.IsEnabled = true;
            this.ComboDirection.IsEnabled = true;

            switch (this.ComboMotorCmd.SelectedIndex)
            {
                // film takeup, film payout, card feed, card x, card y, card z
                case 0:
                case 1:
                case 3:
                case 6:
                case 8:
                case 9:
                    this.ComboSpeed.Items.Clear();
                    for (int count = 100; count <= 1500; count += 100)
                        this.ComboSpeed.Items.Add(count.ToString());
                    break;
                // smart card, transfer roller, head lift
                case 2:
                case 4:
                case 5:
                    this.ComboSpeed.Items.Clear();
                    for (int count = 1; count <= 16; count++)
                        this.ComboSpeed.Items.Add(count.ToString());
                    break;
                // ribbon
                case 7:
                    this.ComboSpeed.Items.Clear();
                    for (int count = 1; count <= 14; count++)
                        this.ComboSpeed.Items.Add(count.ToString());
                    break;
                // PWM
                case 10:
                    this.TextPeriod.IsEnabled = true;
                    this.TextRPM.IsEnabled = true;
                    this.ComboSpeed.IsEnabled = false;
                    this.ComboDirection.IsEnabled = false;
                    break;
            }
            // Selecting entry 0 leaves ComboSpeed holding a numeric string, which MotorRun_Click
            // passes to Int32.Parse while the combo is enabled.
            this.ComboDirection.SelectedIndex = 0;
            this.ComboSpeed.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the destination list for each source. Every listed source has at least one
        /// destination, so selecting index 0 afterwards picks a real entry.
        /// </summary>
        private void ComboTransportFrom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ComboTransportTo.Items.Clear();

            switch (this.ComboTransportFrom.SelectedIndex)
            {
                case 0:     // hopper
                    this.ComboTransportTo.Items.Add("center");
                    this.ComboTransportTo.Items.Add("contact");
                    this.ComboTransportTo.Items.Add("contactless");
                    break;
                 case 1:     // center
                    this.ComboTransportTo.Items.Add("reject");
                    this.ComboTransportTo.Items.Add("output");
                    this.ComboTransportTo.Items.Add("transfer");
                    break;
                 case 2:     // atm
                    this.ComboTransportTo.Items.Add("center");
                    break;
                 case 3:     // cam
                    this.ComboTransportTo.Items.Add("x");
                    this.ComboTransportTo.Items.Add("y");
                    break;
            }
            this.ComboTransportTo.SelectedIndex = 0;
        }

        /// <summary>
        /// Groups 1 and 2 share the same three commands. Group 3 hides the command combo, but
        /// OtherCommand_Click still copies its Text into the request.
        /// </summary>
        private void ComboGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ComboCommand.Items.Clear();
            this.ComboCommand.Visibility = Visibility.Visible;
            switch (this.ComboGroup.SelectedIndex)
            {
                case 0:
                    this.ComboCommand.Items.Add("mechanism");
                    this.ComboCommand.Items.Add("film");
                    this.ComboCommand.Items.Add("card transport");
                    this.ComboCommand.SelectedIndex = 0;
                break;
                case 1:
                case 2:
                    this.ComboCommand.Items.Add("contact");
                    this.ComboCommand.Items.Add("transfer roller");
                    this.ComboCommand.Items.Add("printhead");
                    this.ComboCommand.SelectedIndex = 0;
                break;

                case 3:
                    this.ComboCommand.Visibility = Visibility.Collapsed;
                break;
            }
        }

        /// <summary>
        /// Each cleaning handler opens CleanWindow modally with this page's fixed printer name, its
        /// own CleanType and the view model's current configuration. ShowDialog blocks until the
        /// user closes the window.
        /// </summary>
        private void CleanSidePath_Click(object sender, RoutedEventArgs e)
        {
            CleanWindow cleanDialog =  new CleanWindow(Printername, CleanType.clean_side, this.PageTools.GetConfiguration());
            cleanDialog.Owner = Application.Current.MainWindow;
            cleanDialog.ShowDialog();
        }

        private void CleanFrontPath_Click(object sender, RoutedEventArgs e)
        {
            CleanWindow cleanDialog = new CleanWindow(Printername, CleanType.clean_front, this.PageTools.GetConfiguration());
            cleanDialog.Owner = Application.Current.MainWindow;
            cleanDialog.ShowDialog();
        }

        private void CleanHeaterRollers_Click(object sender, RoutedEventArgs e)
        {
            CleanWindow cleanDialog = new CleanWindow(Printername, CleanType.clean_heater, this.PageTools.GetConfiguration());
            cleanDialog.Owner = Application.Current.MainWindow;
            cleanDialog.ShowDialog();
        }

        /// <summary>
        /// The fan index is passed through unchanged (0, 1 or 2). Any other selection, including -1
        /// when nothing is chosen, leaves nFan at 0. The last argument true turns the fan on, where
        /// OFF_Click passes false.
        /// </summary>
        private void ON_Click(object sender, RoutedEventArgs e)
        {
            CommError error = new CommError();
            int nFan = 0;
            switch (this.cmbFan.SelectedIndex)
            {
               case 0:  // instant-on
                  nFan = 0;
                  break;
               case 1:  // hot
                  nFan = 1;
                  break;
               case 2:  // laminate
                  nFan = 2;
                  break;
            }
            ((App)Application.Current).Communication.SendFanCommand(nFan, true, ref error);
        }

        private void OFF_Click(object sender, RoutedEventArgs e)
        {
            CommError error = new CommError();
            int nFan = 0;
            switch (this.cmbFan.SelectedIndex)
            {
               case 0:  // instant-on
                  nFan = 0;
                  break;
               case 1:  // hot
                  nFan = 1;
                  break;
               case 2:  // laminate
                  nFan = 2;
                  break;
            }
            ((App)Application.Current).Communication.SendFanCommand(nFan, false, ref error);
        }

        /// <summary>
        /// Index 0 calls SetDoorSensor, which takes no error object. Indices 1 to 3 call
        /// SendRFIDCommand with the type code noted on each case and modulation false. Index 4
        /// switches the wireless radio.
        /// </summary>
        private void SensorON_Click(object sender, RoutedEventArgs e)
        {
            CommError error = new CommError();

            switch (this.cmbSensor.SelectedIndex)
            {
                case 0:
                    ((App)Application.Current).Communication.SetDoorSensor(true);
                    break;
                 case 1:  // RFID
                    ((App)Application.Current).Communication.SendRFIDCommand(0x2, true, false, ref error);
                    break;
                 case 2:  // Mag
                    ((App)Application.Current).Communication.SendRFIDCommand(0x0, true, false, ref error);
                    break;
                 case 3:  // Smart
                    ((App)Application.Current).Communication.SendRFIDCommand(0x1, true, false, ref error);
                    break;
                 case 4:  // Wireless radio
                    ((App)Application.Current).Communication.EnableWirelessRadio(true, ref error);
                    break;
            }
        }

        private void SensorOFF_Click(object sender, RoutedEventArgs e)
        {
            CommError error = new CommError();

            switch (this.cmbSensor.SelectedIndex)
            {
                case 0:
                    ((App)Application.Current).Communication.SetDoorSensor(false);
                    break;
                 case 1:  // RFID
                    ((App)Application.Current).Communication.SendRFIDCommand(0x2, false, false, ref error);
                    break;
                 case 2:  // Mag
                    ((App)Application.Current).Communication.SendRFIDCommand(0x0, false, false, ref error);
                    break;
                 case 3:  // Smart
                    ((App)Application.Current).Communication.SendRFIDCommand(0x1, false, false, ref error);
                    break;
                 case 4:  // Wireless radio
                    ((App)Application.Current).Communication.EnableWirelessRadio(false, ref error);
                    break;
            }
        }

        /// <summary>
        /// Only the Mag and Smart cases send anything, passing true as the third argument; cases 0
        /// and 1 do nothing. cmbSensor_SelectionChanged enables this button only for those two
        /// indices.
        /// </summary>
        private void Modulate_Click(object sender, RoutedEventArgs e)
        {
            switch (this.cmbSensor.SelectedIndex)
            {
                case 0:
                    break;
                 case 1:  // RFID
                    break;
                 case 2:  // Mag
                    CommError error = new CommError();
                    ((App)Application.Current).Communication.SendRFIDCommand(0x0, true, true, ref error);
                    break;
                 case 3:  // Smart
                    // The error declared under case 2 is scoped to the whole switch block, so case
                    // 3 assigns that same variable rather than declaring a new one.
                    error = new CommError();
                    ((App)Application.Current).Communication.SendRFIDCommand(0x1, true, true, ref error);
                    break;
            }
        }

        /// <summary>
        /// Maps the group index to a DiagnosticType. If no case matches, Type keeps its default
        /// value. Command is the visible combo text, which stays stale or empty for group 3 where
        /// the combo is collapsed.
        /// </summary>
        private void OtherCommand_Click(object sender, RoutedEventArgs e)
        {
            DiagnoticsData dData = new DiagnoticsData();

            switch (this.ComboGroup.SelectedIndex)
            {
                case 0:
                    dData.Type = DiagnosticType.mechanism_command;
                break;
                case 1:
                    dData.Type = DiagnosticType.film_command;
                break;
                case 2:
                    dData.Type = DiagnosticType.card_transport_command;
                break;
                 case 3:
                    dData.Type = DiagnosticType.volume_command;
                break;
            }

            dData.Command = this.ComboCommand.Text;
            dData.Printername = this.Printername;

            DiagnosticPage z = new DiagnosticPage(dData);
            z.Owner = Application.Current.MainWindow;
            z.ShowDialog();
        }

        private void Panel_Click(object sender, RoutedEventArgs e)
        {
            // The panel test takes the selected panel text as its command and the printer name
            // fixed at construction.
            DiagnosticPage dp = new DiagnosticPage(new DiagnoticsData() { Type = DiagnosticType.type_panel, Command = this.ComboPanel.Text, Printername = this.Printername });
            dp.Owner = Application.Current.MainWindow;
            dp.ShowDialog();
        }

        private void TransportRun_Click(object sender, RoutedEventArgs e)
        {
            DiagnosticPage dp = new DiagnosticPage(new DiagnoticsData() { Type = DiagnosticType.type_transport, From = this.ComboTransportFrom.Text, To = this.ComboTransportTo.Text, Printername = this.Printername });
            dp.Owner = Application.Current.MainWindow;
            dp.ShowDialog();
        }

        /// <summary>
        /// Collects every motor field into DiagnoticsData before opening MotorPage. Disabled
        /// controls contribute "0" or 0, so their text is never parsed.
        /// </summary>
        private void MotorRun_Click(object sender, RoutedEventArgs e)
        {
            DiagnoticsData data = new DiagnoticsData();

            data.Type = DiagnosticType.type_motor;
            data.Command = this.ComboMotorCmd.Text;
            // MotorPage parses Period and RPM for every motor; only the PWM motor has them filled,
            // and it has no speed.
            data.Period = this.TextPeriod.IsEnabled ? this.TextPeriod.Text : "0";
            // Int32.Parse cannot fail on a list entry here, because ComboSpeed is filled only with
            // the numeric strings built in ComboMotorCmd_SelectionChanged.
            data.Speed = this.ComboSpeed.IsEnabled ? Int32.Parse(this.ComboSpeed.Text) : 0;
            data.RPM = this.TextRPM.IsEnabled ? this.TextRPM.Text : "0";
            // Direction entry 0 means forward, and any other index means reverse.
            data.ForwardDirection = (this.ComboDirection.SelectedIndex == 0) ? true : false ;
            // The transport From and To values are copied even for motor runs, taken from whatever
            // the transport tab currently shows.
            data.From = this.ComboTransportFrom.Text;
            data.To = this.ComboTransportTo.Text;
            data.Printername = this.Printername;

            // Only the "ribbon takeup" command is validated here. Both Period and RPM must parse
            // to positive integers, or a message is shown and no dialog opens. For example, "25"
            // passes, "0" fails the <= 0 check, and "abc" throws FormatException, which the catch
            // turns into the same message.
            if (data.Command.CompareTo("ribbon takeup") == 0)
            {
                if (data.Period.Length == 0)
                {
                    MessageBox.Show("Please enter a valid period value.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else
                {
                    try
                    {
                        if (Int32.Parse(data.Period) <= 0)
                        {
                            MessageBox.Show("Please enter a valid period value.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                            return; 
                        }
                    } catch(Exception ex)
                    {
                        MessageBox.Show("Please enter a valid period value.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    
                }

                if (data.RPM.Length == 0)
                {
                    MessageBox.Show("Please enter a valid RPM value.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else
                {
                    try
                    {
                        if (Int32.Parse(data.RPM) <= 0)
                        {
                            MessageBox.Show("Please enter a valid RPM value.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Please enter a valid RPM value.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
            }
            
            MotorPage dp = new MotorPage(data);
            dp.Owner = Application.Current.MainWindow;
            dp.ShowDialog();  
        }

        private void CleanLamCardPath_Click(object sender, RoutedEventArgs e)
        {
            CleanWindow cleanDialog =  new CleanWindow(Printername, CleanType.clean_lam_side, this.PageTools.GetConfiguration());
            cleanDialog.Owner = Application.Current.MainWindow;
            cleanDialog.ShowDialog();
        }

        private void CleanLamRollers_Click(object sender, RoutedEventArgs e)
        {
            CleanWindow cleanDialog = new CleanWindow(Printername, CleanType.clean_lam_rollers, this.PageTools.GetConfiguration());
            cleanDialog.Owner = Application.Current.MainWindow;
            cleanDialog.ShowDialog();
        }

        private void CleanLamOven_Click(object sender, RoutedEventArgs e)
        {
            CleanWindow cleanDialog = new CleanWindow(Printername, CleanType.clean_lam_oven, this.PageTools.GetConfiguration());
            cleanDialog.Owner = Application.Current.MainWindow;
            cleanDialog.ShowDialog();
        }

        private void cmbSensor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((cmbSensor.SelectedIndex == 3) || (cmbSensor.SelectedIndex == 2))
                this.Modulate.IsEnabled = true;
            else
                this.Modulate.IsEnabled = false;
        }

        /// <summary>
        /// Runs off the UI thread and checks the flag once every 1000 ms for as long as it stays
        /// false. It then uses Dispatcher.Invoke to stop the storyboard, because the storyboard
        /// belongs to the UI thread.
        /// </summary>
        public void Refresh_Thread()
        {
            while (PageTools.RefreshCompleted==false)
                Thread.Sleep(1000);
            
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Looks up the resource again rather than sharing the instance started in
                // Refresh_Click. If the lookup returns null, the thread ends without stopping
                // anything.
                Storyboard sb = Refresh.TryFindResource("storyBrd") as Storyboard;
                if (sb != null) 
                {
                    sb.Stop();
                }
            }));
        }

        /// <summary>
        /// The flag is cleared before the polling thread starts, so a true value left over from an
        /// earlier refresh cannot stop the new animation at once. Nothing starts if the storyboard
        /// resource is missing.
        /// </summary>
        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            Storyboard sb = Refresh.TryFindResource("storyBrd") as Storyboard;
            if (sb != null)
            {
                PageTools.RefreshCompleted = false;
                sb.Begin();
                ThreadRefresh = new System.Threading.Thread(Refresh_Thread);
                ThreadRefresh.Start();
            }
        }

        /// <summary>
        /// SelectionChanged also bubbles up from the combo boxes inside the tabs. The e.Source
        /// check keeps those events from changing the Refresh button. Refresh is shown only while
        /// one of the two cleaning tabs is selected.
        /// </summary>
        private void tabTools_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                if (ItemCleanPrinter.IsSelected || itemCleanLaminator.IsSelected)
                    Refresh.Visibility = Visibility.Visible;
                else
                    Refresh.Visibility = Visibility.Collapsed;
            }
        }
    }
}
