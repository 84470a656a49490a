/*
 * Shows a dialog for editing one card side's UV print settings and writes the user's choices back
 * into the shared Uv object when OK is pressed. The constructor copies fields from m_Uv into the
 * controls. For area extraction it also draws the stored areas on the area manager's canvas at one
 * fifth of their stored coordinates. The selection and check handlers keep the control groups and
 * option buttons consistent while the dialog is open. OK_Click reverses the mapping, scaling
 * canvas rectangles back up by five. For bitmap-based UV, the bitmap path is read from and written
 * to the printer's ZMOTIF_SETTING registry key, not kept in m_Uv.
 */
namespace ZXPToolbox
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Microsoft.Win32;
    using Zebra.Printing.ZMJXML;

    public partial class UvPanel : Window
    {
        /// <summary>
        /// Settings object edited in place; OK_Click writes into it and the caller reads the result
        /// from the same instance.
        /// </summary>
        public Uv m_Uv;
        /// <summary>
        /// When true the double-pass option can be used; otherwise the constructor forces it off
        /// and disabled.
        /// </summary>
        public bool PVC;
        /// <summary>
        /// Selects which registry value (front or back) holds the bitmap path and is passed on to
        /// the security ID dialog.
        /// </summary>
        public bool m_FrontSide;

        /// <summary>
        /// Reads every value under the printer's ZMOTIF_SETTING subkey into a dictionary and picks
        /// the front or back file name by m_FrontSide. If that value is absent, Filepath keeps
        /// whatever the caller passed in. The method returns true on every path that completes.
        /// </summary>
        public bool GetUvImagePath(string PrinterName, ref string Filepath)
        {
            Dictionary<string, object> values;
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + PrinterName + @"\ZMOTIF_SETTING"))
            {
                // Each value name maps to its stored object; the later cast to string throws if
                // the chosen value is not a string type.
                values = (from name in key.GetValueNames() select name).ToDictionary(name => name, new Func<string, object>(key.GetValue));
            }
            object value;
            if (this.m_FrontSide)
            {
                values.TryGetValue("UVFileNameFront", out value);
            }
            else
            {
                values.TryGetValue("UVFileNameBack", out value);
            }
            if (value != null)
            {
                Filepath = (string) value;
            }
            return true;
        }

        /// <summary>
        /// Opens the same subkey writable and stores Filepath as the front or back file name.
        /// Registry exceptions propagate to the caller, which OK_Click catches.
        /// </summary>
        public bool SetUvImagePath(string PrinterName, string Filepath)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\" + PrinterName + @"\ZMOTIF_SETTING", true))
            {
                if (this.m_FrontSide)
                {
                    key.SetValue("UVFileNameFront", Filepath);
                }
                else
                {
                    key.SetValue("UVFileNameBack", Filepath);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the combo items, then mirrors each Uv field onto its control. m_Uv and the side
        /// flag are assigned before SelectedIndex is set, because changing the index can raise
        /// ComboUvType_SelectionChanged, which reads m_Uv.
        /// </summary>
        public UvPanel(Uv uv, bool bPVC, bool FrontSide)
        {
            double canvasScale = 5;
            this.InitializeComponent();
            // Item order must match the UvType numeric values, since the index is cast from the
            // enum here and back to the enum in OK_Click.
            this.ComboUvType.Items.Add("Disable Uv");
            this.ComboUvType.Items.Add("Bitmap based Uv Print");
            this.ComboUvType.Items.Add("Uv image area extraction");
            this.m_Uv = uv;
            this.PVC = bPVC;
            this.m_FrontSide = FrontSide;
            this.ComboUvType.SelectedIndex = (int) this.m_Uv.type;
            this.Rotate180.IsChecked = this.m_Uv.rotationEnabled == 1;
            if (this.PVC)
            {
                this.DoublePass.IsEnabled = true;
                this.DoublePass.IsChecked = this.m_Uv.doublePass == 1;
            }
            else
            {
                this.DoublePass.IsChecked = false;
                this.DoublePass.IsEnabled = false;
            }
            // If uvOptions matches none of the three values, the three option buttons keep their
            // initial state.
            if (this.m_Uv.uvOptions == UvOption.uvGrayscale)
            {
                this.Grayscale.IsChecked = true;
                this.halftone.IsChecked = false;
                this.Diffusion.IsChecked = false;
            }
            else if (this.m_Uv.uvOptions == UvOption.uvHalftone)
            {
                this.halftone.IsChecked = true;
                this.Grayscale.IsChecked = false;
                this.Diffusion.IsChecked = false;
            }
            else if (this.m_Uv.uvOptions == UvOption.uvDither)
            {
                this.Diffusion.IsChecked = true;
                this.Grayscale.IsChecked = false;
                this.halftone.IsChecked = false;
            }
            if (this.m_Uv.rotationEnabled == 1)
            {
                this.Rotate180.IsChecked = true;
            }
            else
            {
                this.Rotate180.IsChecked = false;
            }
            if (this.m_Uv.invert == 1)
            {
                this.Invert.IsChecked = true;
            }
            else
            {
                this.Invert.IsChecked = false;
            }
            // Radio state is only restored for the extraction type; any subType other than the
            // blank or UV area kinds is shown as full card with the area manager disabled.
            if (this.m_Uv.type == UvType.uvImageAreaExtraction)
            {
                if (this.m_Uv.subType == DevModeParser.UV_SUBTYPE_SELECTED_AREA_BLANK)
                {
                    this.areaManager.IsEnabled = true;
                    this.FullCard.IsChecked = false;
                    this.DefinedAreas.IsChecked = false;
                    this.UndefinedAreas.IsChecked = true;
                }
                else if (this.m_Uv.subType == DevModeParser.UV_SUBTYPE_SELECTED_AREA_UV)
                {
                    this.areaManager.IsEnabled = true;
                    this.FullCard.IsChecked = false;
                    this.DefinedAreas.IsChecked = true;
                    this.UndefinedAreas.IsChecked = false;
                }
                else
                {
                    this.areaManager.IsEnabled = false;
                    this.FullCard.IsChecked = true;
                }
            }
            // Unit and orientation are copied onto the area manager before Init() and before any
            // rectangle is added.
            this.areaManager.Units = this.m_Uv.areasUnit;
            this.areaManager.Orientation = this.m_Uv.orientation;
            this.areaManager.Init();
            if (this.m_Uv.subType != DevModeParser.UV_SUBTYPE_FULL)
            {
                // Stored areas are in units five times larger than canvas units. For example,
                // Area0 left 100, top 50, right 600, bottom 300 becomes a rectangle at (20, 10)
                // with width 100 and height 50. Only indices 0 to 5 map to stored areas; a higher
                // index adds a rectangle with no size or position set.
                for (int i = 0; i < this.m_Uv.areaCnt; i++)
                {
                    Rectangle rectangle = new Rectangle();
                    switch (i)
                    {
                        case 0:
                            rectangle.Height = (this.m_Uv.Area0.bottom - this.m_Uv.Area0.top) / canvasScale;
                            rectangle.Width = (this.m_Uv.Area0.right - this.m_Uv.Area0.left) / canvasScale;
                            Canvas.SetLeft(rectangle, this.m_Uv.Area0.left / canvasScale);
                            Canvas.SetTop(rectangle, this.m_Uv.Area0.top / canvasScale);
                            break;
                        case 1:
                            rectangle.Height = (this.m_Uv.Area1.bottom - this.m_Uv.Area1.top) / canvasScale;
                            rectangle.Width = (this.m_Uv.Area1.right - this.m_Uv.Area1.left) / canvasScale;
                            Canvas.SetLeft(rectangle, this.m_Uv.Area1.left / canvasScale);
                            Canvas.SetTop(rectangle, this.m_Uv.Area1.top / canvasScale);
                            break;
                        case 2:
                            rectangle.Height = (this.m_Uv.Area2.bottom - this.m_Uv.Area2.top) / canvasScale;
                            rectangle.Width = (this.m_Uv.Area2.right - this.m_Uv.Area2.left) / canvasScale;
                            Canvas.SetLeft(rectangle, this.m_Uv.Area2.left / canvasScale);
                            Canvas.SetTop(rectangle, this.m_Uv.Area2.top / canvasScale);
                            break;
                        case 3:
                            rectangle.Height = (this.m_Uv.Area3.bottom - this.m_Uv.Area3.top) / canvasScale;
                            rectangle.Width = (this.m_Uv.Area3.right - this.m_Uv.Area3.left) / canvasScale;
                            Canvas.SetLeft(rectangle, this.m_Uv.Area3.left / canvasScale);
                            Canvas.SetTop(rectangle, this.m_Uv.Area3.top / canvasScale);
                            break;
                        case 4:
                            rectangle.Height = (this.m_Uv.Area4.bottom - this.m_Uv.Area4.top) / canvasScale;
                            rectangle.Width = (this.m_Uv.Area4.right - this.m_Uv.Area4.left) / canvasScale;
                            Canvas.SetLeft(rectangle, this.m_Uv.Area4.left / canvasScale);
                            Canvas.SetTop(rectangle, this.m_Uv.Area4.top / canvasScale);
                            break;
                        case 5:
                            rectangle.Height = (this.m_Uv.Area5.bottom - this.m_Uv.Area5.top) / canvasScale;
                            rectangle.Width = (this.m_Uv.Area5.right - this.m_Uv.Area5.left) / canvasScale;
                            Canvas.SetLeft(rectangle, this.m_Uv.Area5.left / canvasScale);
                            Canvas.SetTop(rectangle, this.m_Uv.Area5.top / canvasScale);
                            break;
                    }
                    // Undefined-area mode draws white rectangles on a black canvas; the other
                    // modes draw black on white. The background is set on each pass, so with
                    // areaCnt of zero it is left unchanged.
                    if (this.UndefinedAreas.IsChecked == true)
                    {
                        this.areaManager.cvDrawingArea.Background = System.Windows.Media.Brushes.Black;
                        rectangle.Stroke = System.Windows.Media.Brushes.White;
                        rectangle.Fill = System.Windows.Media.Brushes.White;
                    }
                    else
                    {
                        this.areaManager.cvDrawingArea.Background = System.Windows.Media.Brushes.White;
                        rectangle.Stroke = System.Windows.Media.Brushes.Black;
                        rectangle.Fill = System.Windows.Media.Brushes.Black;
                    }
                    this.areaManager.cvDrawingArea.Children.Add(rectangle);
                }
            }
            // The bitmap path comes from the registry for the selected printer, not from m_Uv; an
            // absent value leaves the text box empty.
            if (this.m_Uv.type == UvType.uvBitmapBased)
            {
                string printerName = ((App) Application.Current).SelectedPrinterName;
                string filepath = "";
                this.GetUvImagePath(printerName, ref filepath);
                this.TextFilename.Text = filepath;
            }
        }

        /// <summary>
        /// Enables the control groups for the chosen index: 0 disables all, 1 enables bitmap and
        /// printing options, 2 enables extraction and printing options. Any other index changes
        /// nothing.
        /// </summary>
        private void ComboUvType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (this.ComboUvType.SelectedIndex)
            {
                case 0:
                    this.GroupBitmapBasedUvPrint.IsEnabled = false;
                    this.GroupUvImageExtraction.IsEnabled = false;
                    this.GroupUvPrintingOptions.IsEnabled = false;
                    this.areaManager.IsEnabled = false;
                    break;

                case 1:
                    this.GroupBitmapBasedUvPrint.IsEnabled = true;
                    this.GroupUvImageExtraction.IsEnabled = false;
                    this.GroupUvPrintingOptions.IsEnabled = true;
                    this.areaManager.IsEnabled = false;
                    break;

                case 2:
                    this.GroupBitmapBasedUvPrint.IsEnabled = false;
                    this.GroupUvImageExtraction.IsEnabled = true;
                    this.GroupUvPrintingOptions.IsEnabled = true;
                    // The area manager's enabled state follows FullCard as it stands before the
                    // stored subType is re-applied below.
                    if (this.FullCard.IsChecked == true)
                    {
                        this.areaManager.IsEnabled = false;
                    }
                    else
                    {
                        this.areaManager.IsEnabled = true;
                    }
                    // Each time extraction is selected, the radio buttons and the extract check
                    // box are reset from m_Uv, so unsaved changes to them are replaced by the
                    // stored values.
                    if (this.m_Uv.subType == DevModeParser.UV_SUBTYPE_SELECTED_AREA_BLANK)
                    {
                        this.UndefinedAreas.IsChecked = true;
                    }
                    else if (this.m_Uv.subType == DevModeParser.UV_SUBTYPE_SELECTED_AREA_UV)
                    {
                        this.DefinedAreas.IsChecked = true;
                    }
                    else if (this.m_Uv.subType == DevModeParser.UV_SUBTYPE_FULL)
                    {
                        this.FullCard.IsChecked = true;
                    }
                    if (this.m_Uv.extract == 1)
                    {
                        this.ExtractUvFromCurrentImage.IsChecked = true;
                    }
                    else
                    {
                        this.ExtractUvFromCurrentImage.IsChecked = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the sender's Name, so one handler can serve the three area radio buttons;
        /// any other name is ignored. Choosing a mode sets the canvas colours and redraws, and full
        /// card resets the areas.
        /// </summary>
        private void DefinedAreas_Checked(object sender, RoutedEventArgs e)
        {
            switch (((RadioButton) sender).Name)
            {
                case "DefinedAreas":
                    this.areaManager.IsEnabled = true;
                    this.areaManager.cvDrawingArea.Background = System.Windows.Media.Brushes.White;
                    this.areaManager.RectFill = System.Windows.Media.Brushes.Black;
                    this.areaManager.RefreshDrawingArea();
                    break;

                case "UndefinedAreas":
                    this.areaManager.cvDrawingArea.Background = System.Windows.Media.Brushes.Black;
                    this.areaManager.IsEnabled = true;
                    this.areaManager.RectFill = System.Windows.Media.Brushes.White;
                    this.areaManager.RefreshDrawingArea();
                    break;

                case "FullCard":
                    this.areaManager.RestoreDefaults();
                    this.areaManager.IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// Lets the user pick a bitmap; on cancel the text box keeps its previous value. The path
        /// is only written to the registry later, in OK_Click.
        /// </summary>
        private void BrowseFilename_Click(object sender, RoutedEventArgs e)
        {
            string titleText = "Select a bitmap file";
            string filterText = "Bmp files (*.bmp)|*.bmp|All files (*.*)|*.*";
            OpenFileDialog dialog = new OpenFileDialog {
                Filter = filterText,
                Title = titleText,
                InitialDirectory = ""
            };
            if (dialog.ShowDialog().Value)
            {
                this.TextFilename.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Opens the security ID dialog, owned by the main window, with the current ID and enabled
        /// flag. The result is written straight into m_Uv when accepted, so it stays in the object
        /// even if this panel is then cancelled.
        /// </summary>
        private void SecurityID_Click(object sender, RoutedEventArgs e)
        {
            SecurityID security = new SecurityID(this.m_Uv.securityID, this.m_Uv.securityIdEnabled == 1, this.m_FrontSide);
            security.Owner = Application.Current.MainWindow;
            Nullable<bool> accepted = security.ShowDialog();
            if (accepted == true)
            {
                this.m_Uv.securityID = security.m_ID;
                this.m_Uv.securityIdEnabled = security.SecurityEnabled ? 1 : 0;
            }
        }

        /// <summary>
        /// Closes with a false result without copying control values into m_Uv.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
            base.Close();
        }

        /// <summary>
        /// Copies the controls back into m_Uv and closes with a true result. Validation or registry
        /// failures return early and keep the dialog open.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The type is assigned before validation, so a rejected bitmap attempt still leaves
            // m_Uv.type changed.
            this.m_Uv.type = (UvType) this.ComboUvType.SelectedIndex;
            switch (this.m_Uv.type)
            {
                case UvType.uvBitmapBased:
                    if (this.TextFilename.Text == "")
                    {
                        MessageBox.Show("Please select the bitmap for static image and try again.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    try
                    {
                        // A registry write failure is reported and the dialog stays open, so no
                        // success message appears for a path that was not stored.
                        this.SetUvImagePath(((App) Application.Current).SelectedPrinterName, this.TextFilename.Text);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("The bitmap path could not be saved to the printer settings. Please try again.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    break;

                case UvType.uvImageAreaExtraction:
                    // If no area radio button is checked, subType keeps its previous value.
                    if (this.FullCard.IsChecked == true)
                    {
                        this.m_Uv.subType = DevModeParser.UV_SUBTYPE_FULL;
                    }
                    else if (this.DefinedAreas.IsChecked == true)
                    {
                        this.m_Uv.subType = DevModeParser.UV_SUBTYPE_SELECTED_AREA_UV;
                    }
                    else if (this.UndefinedAreas.IsChecked == true)
                    {
                        this.m_Uv.subType = DevModeParser.UV_SUBTYPE_SELECTED_AREA_BLANK;
                    }
                    if (this.FullCard.IsChecked == false)
                    {
                        // Rectangles are read in canvas child order and scaled up by five, the
                        // inverse of the constructor. For example, left 20, width 100 gives left
                        // 100 and right 600. Rectangles past index 5 are not stored.
                        IEnumerable<Rectangle> rectangles = this.areaManager.cvDrawingArea.Children.OfType<Rectangle>();
                        int areaIndex = 0;
                        double canvasScale = 5;
                        foreach (Rectangle current in rectangles)
                        {
                            switch (areaIndex)
                            {
                                case 0:
                                    this.m_Uv.Area0.left = (float) (Canvas.GetLeft(current) * canvasScale);
                                    this.m_Uv.Area0.top = (float) (Canvas.GetTop(current) * canvasScale);
                                    this.m_Uv.Area0.right = (float) ((Canvas.GetLeft(current) + current.Width) * canvasScale);
                                    this.m_Uv.Area0.bottom = (float) ((Canvas.GetTop(current) + current.Height) * canvasScale);
                                    break;

                                case 1:
                                    this.m_Uv.Area1.left = (float) (Canvas.GetLeft(current) * canvasScale);
                                    this.m_Uv.Area1.top = (float) (Canvas.GetTop(current) * canvasScale);
                                    this.m_Uv.Area1.right = (float) ((Canvas.GetLeft(current) + current.Width) * canvasScale);
                                    this.m_Uv.Area1.bottom = (float) ((Canvas.GetTop(current) + current.Height) * canvasScale);
                                    break;

                                case 2:
                                    this.m_Uv.Area2.left = (float) (Canvas.GetLeft(current) * canvasScale);
                                    this.m_Uv.Area2.top = (float) (Canvas.GetTop(current) * canvasScale);
                                    this.m_Uv.Area2.right = (float) ((Canvas.GetLeft(current) + current.Width) * canvasScale);
                                    this.m_Uv.Area2.bottom = (float) ((Canvas.GetTop(current) + current.Height) * canvasScale);
                                    break;

                                case 3:
                                    this.m_Uv.Area3.left = (float) (Canvas.GetLeft(current) * canvasScale);
                                    this.m_Uv.Area3.top = (float) (Canvas.GetTop(current) * canvasScale);
                                    this.m_Uv.Area3.right = (float) ((Canvas.GetLeft(current) + current.Width) * canvasScale);
                                    this.m_Uv.Area3.bottom = (float) ((Canvas.GetTop(current) + current.Height) * canvasScale);
                                    break;

                                case 4:
                                    this.m_Uv.Area4.left = (float) (Canvas.GetLeft(current) * canvasScale);
                                    this.m_Uv.Area4.top = (float) (Canvas.GetTop(current) * canvasScale);
                                    this.m_Uv.Area4.right = (float) ((Canvas.GetLeft(current) + current.Width) * canvasScale);
                                    this.m_Uv.Area4.bottom = (float) ((Canvas.GetTop(current) + current.Height) * canvasScale);
                                    break;

                                case 5:
                                    this.m_Uv.Area5.left = (float) (Canvas.GetLeft(current) * canvasScale);
                                    this.m_Uv.Area5.top = (float) (Canvas.GetTop(current) * canvasScale);
                                    this.m_Uv.Area5.right = (float) ((Canvas.GetLeft(current) + current.Width) * canvasScale);
                                    this.m_Uv.Area5.bottom = (float) ((Canvas.GetTop(current) + current.Height) * canvasScale);
                                    break;
                            }
                            areaIndex++;
                        }
                        // The count comes from all canvas children, not only the rectangles
                        // enumerated above.
                        this.m_Uv.areaCnt = this.areaManager.cvDrawingArea.Children.Count;
                        this.m_Uv.orientation = this.areaManager.Orientation;
                        // Units is narrowed to a byte for storage.
                        this.m_Uv.areasUnit = (byte) this.areaManager.Units;
                    }
                    break;

                // No type-specific fields change, but the shared options below are still stored.
                case UvType.uvNone:
                    break;
            }
            // The shared options are saved for every type, including disabled UV.
            this.m_Uv.rotationEnabled = this.Rotate180.IsChecked == true ? 1 : 0;
            this.m_Uv.invert = this.Invert.IsChecked == true ? 1 : 0;
            // Dither is the fallback whenever neither grayscale nor halftone is checked.
            if (this.Grayscale.IsChecked == true)
            {
                this.m_Uv.uvOptions = UvOption.uvGrayscale;
            }
            else if (this.halftone.IsChecked == true)
            {
                this.m_Uv.uvOptions = UvOption.uvHalftone;
            }
            else
            {
                this.m_Uv.uvOptions = UvOption.uvDither;
            }
            // When PVC is false, the constructor left this unchecked and disabled, so 0 is stored.
            if (this.DoublePass.IsChecked == true)
            {
                this.m_Uv.doublePass = 1;
            }
            else
            {
                this.m_Uv.doublePass = 0;
            }
            this.m_Uv.extract = this.ExtractUvFromCurrentImage.IsChecked == true ? 1 : 0;
            // The success message is shown before the dialog result is set and the window closes.
            MessageBox.Show("Uv settings are saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Changes only the controls, not m_Uv, until OK is pressed. Rotation, invert and double
        /// pass are left as they are.
        /// </summary>
        private void RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            // Index 2 is area extraction. FullCard is set after this line, so it overrides the
            // stored subType that the selection handler may re-apply.
            this.ComboUvType.SelectedIndex = 2;
            this.GroupUvPrintingOptions.IsEnabled = true;
            this.GroupUvImageExtraction.IsEnabled = true;
            this.FullCard.IsChecked = true;
            this.areaManager.RestoreDefaults();
            this.GroupBitmapBasedUvPrint.IsEnabled = false;
            this.Diffusion.IsChecked = true;
            this.halftone.IsChecked = false;
            this.Grayscale.IsChecked = false;
        }

        /// <summary>
        /// Grayscale, halftone and diffusion are kept mutually exclusive by hand. Each handler
        /// clears the other two only when its own control ends up checked.
        /// </summary>
        private void Grayscale_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Grayscale.IsChecked == true)
            {
                this.halftone.IsChecked = false;
                this.Diffusion.IsChecked = false;
            }
        }

        /// <summary>
        /// Same exclusion rule, with halftone as the selected option.
        /// </summary>
        private void halftone_Checked(object sender, RoutedEventArgs e)
        {
            if (this.halftone.IsChecked == true)
            {
                this.Grayscale.IsChecked = false;
                this.Diffusion.IsChecked = false;
            }
        }

        /// <summary>
        /// Same exclusion rule, with diffusion as the selected option.
        /// </summary>
        private void Diffusion_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Diffusion.IsChecked == true)
            {
                this.Grayscale.IsChecked = false;
                this.halftone.IsChecked = false;
            }
        }
    }
}
