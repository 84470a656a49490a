using System.Windows;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for SecurityID.xaml: where and which security ID text the UV panel of a
    /// card side prints. The combo indexes are the location and text type codes.
    /// </summary>
    public partial class SecurityID : Window
    {
        public SecurityIDs m_ID;
        public bool SecurityEnabled;

        public SecurityID(SecurityIDs id, bool enabled, bool frontSide)
        {
            InitializeComponent();
            m_ID = id;
            SecurityEnabled = enabled;
            Title = Title + (frontSide ? " (Front)" : " (Back)");
            chkEnable.IsChecked = enabled;
            cmbLocation.SelectedIndex = id.location;
            cmbTextType.SelectedIndex = id.textType;
            chkInvert.IsChecked = id.invertText == 1;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            SecurityEnabled = chkEnable.IsChecked == true;
            m_ID.location = cmbLocation.SelectedIndex;
            m_ID.textType = cmbTextType.SelectedIndex;
            m_ID.invertText = chkInvert.IsChecked == true ? 1 : 0;
            DialogResult = true;
        }
    }
}
