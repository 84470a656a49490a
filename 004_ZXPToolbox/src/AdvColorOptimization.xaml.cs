/*
 * Dialog that tunes the blue, gamma, green, red and saturation values of a shared view model with
 * sliders and shows a live preview. Each slider handler writes its value straight into the shared
 * adjustments object and rebuilds the preview, so edits take effect before the dialog closes. The
 * constructor snapshots the starting values so Cancel can put them back, while OK keeps whatever
 * the sliders hold.
 */
using System.Windows;
using System.Windows.Controls;

using ZXPToolbox.ViewModel;

namespace ZXPToolbox
{
    //-------------------------------------------------------------------------

    public partial class AdvColorOptimization : Window
    {
        /// <summary>
        /// Shared with the caller, so changes made here are visible to it while the dialog is still
        /// open.
        /// </summary>
        public viewModel_CalibrateAndOptimize m_oColor;

        /// <summary>
        /// Snapshot taken once in the constructor, before any slider is touched, and read only by
        /// Cancel.
        /// </summary>
        private int m_nOrigBlue, m_nOrigGamma, m_nOrigGreen, m_nOrigRed, m_nOrigSaturation;

        //-----------------------------------------------------

        public AdvColorOptimization(viewModel_CalibrateAndOptimize oColor)
        {
            InitializeComponent();

            m_oColor = oColor;

            // Read the originals before the slider assignments below, since changing a slider
            // value can run a handler that overwrites these same fields.
            m_nOrigBlue = oColor.ColorAdjustments.Blue;
            m_nOrigGamma = oColor.ColorAdjustments.Gamma;
            m_nOrigGreen = oColor.ColorAdjustments.Green;
            m_nOrigRed = oColor.ColorAdjustments.Red;
            m_nOrigSaturation = oColor.ColorAdjustments.Saturation;

            sliderBlue.Value = oColor.ColorAdjustments.Blue;
            sliderGamma.Value = oColor.ColorAdjustments.Gamma;
            sliderGreen.Value = oColor.ColorAdjustments.Green;
            sliderRed.Value = oColor.ColorAdjustments.Red;
            sliderSaturation.Value = oColor.ColorAdjustments.Saturation;
        }

        //-----------------------------------------------------

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The slider handlers already wrote these values into the shared object, so a Cancel
            // restores the saved originals; these lines only restate the final positions.
            m_oColor.ColorAdjustments.Blue = (int)sliderBlue.Value;
            m_oColor.ColorAdjustments.Gamma = (int)sliderGamma.Value;
            m_oColor.ColorAdjustments.Green = (int)sliderGreen.Value;
            m_oColor.ColorAdjustments.Red = (int)sliderRed.Value;
            m_oColor.GetColorAdjustments().Saturation = (int)sliderSaturation.Value;

            // Setting DialogResult on a window shown with ShowDialog also closes it, so no Close
            // call is needed here.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Undo the live edits made by the slider handlers, restoring the values captured at
            // construction.
            m_oColor.ColorAdjustments.Blue = m_nOrigBlue;
            m_oColor.ColorAdjustments.Gamma = m_nOrigGamma;
            m_oColor.ColorAdjustments.Green = m_nOrigGreen;
            m_oColor.ColorAdjustments.Red = m_nOrigRed;
            m_oColor.ColorAdjustments.Saturation = m_nOrigSaturation;
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Moves each slider to 0 rather than writing the adjustments directly, so any attached
        /// ValueChanged handler updates the shared object and the preview.
        /// </summary>
        private void btnRestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            sliderBlue.Value = 0;
            sliderGamma.Value = 0;
            sliderGreen.Value = 0;
            sliderRed.Value = 0;
            sliderSaturation.Value = 0;
        }

        //-----------------------------------------------------

        private void imageAdjesument_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates toward zero, so a slider at 12.7 stores 12 and one at -3.6 stores
            // -3.
            m_oColor.ColorAdjustments.Gamma = (int)sliderGamma.Value;
            // Filters the untouched original with the full current set of adjustments, so repeated
            // slider moves never compound on an already adjusted image.
            imgPreview.Source = m_oColor.AdjustImage(imgOriginal.Source, m_oColor.ColorAdjustments);
        }

        private void sliderSaturation_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_oColor.ColorAdjustments.Saturation = (int)sliderSaturation.Value;
            imgPreview.Source = m_oColor.AdjustImage(imgOriginal.Source, m_oColor.ColorAdjustments);
        }

        private void sliderRed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_oColor.ColorAdjustments.Red = (int)sliderRed.Value;
            imgPreview.Source = m_oColor.AdjustImage(imgOriginal.Source, m_oColor.ColorAdjustments);
        }

        private void sliderGreen_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_oColor.ColorAdjustments.Green = (int)sliderGreen.Value;
            imgPreview.Source = m_oColor.AdjustImage(imgOriginal.Source, m_oColor.ColorAdjustments);
        }

        private void sliderBlue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_oColor.ColorAdjustments.Blue = (int)sliderBlue.Value;
            imgPreview.Source = m_oColor.AdjustImage(imgOriginal.Source, m_oColor.ColorAdjustments);
        }
    }

    //-------------------------------------------------------------------------
}
