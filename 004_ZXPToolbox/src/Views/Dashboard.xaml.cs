/*
 * Shows the dashboard view model and runs a manual refresh animation. A click starts a storyboard
 * and a worker thread, and the thread checks the view model's DashboardCompleted flag once a
 * second. When the flag turns true, the thread stops the storyboard on the UI thread and clears
 * the flag again. Any key on the tab opens help from the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Management;
using System.Threading;
using System.Windows.Media.Animation;
using ZXPToolbox.ViewModel;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for Dashboard.xaml
    /// </summary>
    public partial class Dashboard : Page
    {
        public viewModel_Dashboard objDashboard;
        /// <summary>
        /// Holds the most recently started polling thread; each click replaces the reference.
        /// </summary>
        public Thread ThreadRefresh;

        public Dashboard()
        {           

            InitializeComponent();
            objDashboard = new viewModel_Dashboard(); 
            this.DataContext = objDashboard;

        }

        public void RefreshPage()
        {
            objDashboard.Refresh(null);
        }


        public void Refresh_Thread()
        {
            // Because of this one-second polling interval, the animation can stop up to a second
            // after completion.
            while (objDashboard.DashboardCompleted == false)
            {
                Thread.Sleep(1000);
            }

            // The storyboard belongs to the UI thread, so stopping it goes through the Dispatcher.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                Storyboard sb = (Storyboard)Refresh.TryFindResource("storyBrd");
                if (sb != null)
                {
                    sb.Stop();
                    objDashboard.DashboardCompleted = false;
                }
            }));
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Reset first so that a flag left true by earlier work does not end the new wait at
            // once.
            objDashboard.DashboardCompleted = false;
            Storyboard sb = (Storyboard)Refresh.TryFindResource("storyBrd");
            if (sb != null)
            {
                sb.Begin();
                ThreadRefresh = new Thread(Refresh_Thread);
                ThreadRefresh.Start();
            }

            
        }

        private void TabDashboard_KeyDown(object sender, KeyEventArgs e)
        {
            MainWindow x = (MainWindow)System.Windows.Application.Current.MainWindow;
            x.ShowHelp();
        }

    }
}
