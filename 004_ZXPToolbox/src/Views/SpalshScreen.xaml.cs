/*
 * Splash window that closes once its progress bar reaches 100, adding 25 on each tick of a
 * one-second dispatcher timer; starting from 0, that takes four ticks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace ZXPToolbox.Views
{
    /// <summary>
    /// Interaction logic for SpalshScreen.xaml
    /// </summary>
    public partial class SpalshScreen : Window
    {
        DispatcherTimer Timer = new DispatcherTimer();

        public SpalshScreen()
        {
            InitializeComponent();
          
            Timer.Tick += new EventHandler(OnTimer);
            Timer.Interval = new TimeSpan(0, 0, 1);
            Timer.Start();
        }

        private void OnTimer(object sender, EventArgs arg)
        {
            ProgressSplash.Value += 25;
            if (ProgressSplash.Value >= 100) { Close(); }
        }
    }
}
