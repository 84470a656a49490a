/*
 * Code-behind for an about window that the user can drag with the mouse and close through its
 * close button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// AboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove requires the left mouse button to be held down, so it is called from
            // a button-down handler.
            this.DragMove();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            //关闭时图标变色
            this.CloseButton.Focusable = false;

            //关闭窗口
            this.Close();
        }
    }
}
