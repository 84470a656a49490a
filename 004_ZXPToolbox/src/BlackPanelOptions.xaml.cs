/*
 * Edits a KPanel's black-extraction settings in a WPF dialog, moving them between the panel object
 * and the window's controls in both directions. Window_Loaded decodes the panel's disable flag,
 * mono and color extraction bit masks, area rectangles and near-black RGB level into radio
 * buttons, check boxes, the area canvas and sliders. OK_Click encodes the controls back into those
 * same fields and closes with DialogResult true. While the dialog is open, the Checked handlers
 * keep the area editor's enabled state and colours in step with the selected mode. Both directions
 * scale area coordinates by the same factor of 5 between stored values and canvas units.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Zebra.Printing.ZMJXML;

namespace ZXPToolbox
{
    /// <summary>
    /// Interaction logic for BlackPanelOptions.xaml
    /// </summary>
    public partial class BlackPanelOptions : Window
    {
        //KPAnels
        public KPanel m_Panel;
        private int red;

        /// <summary>
        /// The panel is stored before anything else runs; it is the only source Window_Loaded reads
        /// from and the only target OK_Click writes to.
        /// </summary>
        public BlackPanelOptions(KPanel Panel)
        {
            this.m_Panel = Panel;
            InitializeComponent();
        }

        /// <summary>
        /// One handler serves the three mode radio buttons, which it tells apart by control name.
        /// Disabling extraction greys out the method, level, K-panel and area groups. Either
        /// printing mode re-enables the three groups, but it enables the area editor only when
        /// Fullcard is not selected.
        /// </summary>
        private void DisableBlackExtraction_Checked(object sender, RoutedEventArgs e)
        {
            switch ( ((RadioButton)sender).Name)
                 {
                     case "DisableBlackExtraction":
                         GroupApplyBlackExtraction.IsEnabled = false;
                         GroupBlackLevel.IsEnabled = false;
                         GroupPrintBlackWithKPanel.IsEnabled = false;
                         areaManager.IsEnabled = false;
                         break;

                    //Print Black as YMC Composite black
                    case "PrintYMCComposite":
                         GroupApplyBlackExtraction.IsEnabled = true;
                         GroupBlackLevel.IsEnabled = true;
                         GroupPrintBlackWithKPanel.IsEnabled = true;

                         // Fullcard takes precedence over the mode: while it is checked, the area
                         // editor stays disabled even though extraction is on.
                         if (Fullcard.IsChecked == true)
                         {
                             areaManager.IsEnabled = false;
                         }
                         else
                         {
                             areaManager.IsEnabled = true;
                         }
                         break;

                    //Print Black as black data plane
                     case "PrintAllBlackData":
                         GroupApplyBlackExtraction.IsEnabled = true;
                         GroupBlackLevel.IsEnabled = true;
                         GroupPrintBlackWithKPanel.IsEnabled = true;

                         if (Fullcard.IsChecked == true)
                         {
                             areaManager.IsEnabled = false;
                         }
                         else
                         {
                             areaManager.IsEnabled = true;
                         }
                         break;
                 }
        }

        /// <summary>
        /// If none of the three filter boxes is checked when this runs, BlackText is checked again,
        /// so at least one black filter always remains selected.
        /// </summary>
        private void BlackText_Checked(object sender, RoutedEventArgs e)
        {
            if (BlackGraphics.IsChecked == false 
                && BlackMonoBitmap.IsChecked == false 
                && BlackText.IsChecked == false )
            {
                BlackText.IsChecked = true;
                
            }
            
        }

        /// <summary>
        /// The filled rectangles mark the areas. Defined mode draws black areas on a white canvas,
        /// and Undefined mode inverts that to white on black; RefreshDrawingArea then redraws the
        /// existing shapes with the new fill. Fullcard resets the editor to its defaults before
        /// locking it, so any drawn areas are discarded.
        /// </summary>
        private void DefinedAreas_Checked(object sender, RoutedEventArgs e)
        {
            switch (((RadioButton)sender).Name)
            {
                case "DefinedAreas":
                    areaManager.IsEnabled = true;
                    areaManager.cvDrawingArea.Background = Brushes.White;
                    areaManager.RectFill = Brushes.Black;
                    areaManager.RefreshDrawingArea();
                    break;
                case "UndefinedAreas":
                    areaManager.cvDrawingArea.Background = Brushes.Black;
                    areaManager.IsEnabled = true;
                    areaManager.RectFill = Brushes.White;
                    areaManager.RefreshDrawingArea();
                    break;
                case "Fullcard":
                    areaManager.RestoreDefaults();
                    areaManager.IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// Resets the controls to print all black data, with all three filters on and full-card
        /// scope. It resets and locks the area editor and sets the near-black level to 0,0,0, which
        /// means OK_Click will add no near-black flag.
        /// </summary>
        private void RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            this.PrintAllBlackData.IsChecked = true;
            this.BlackText.IsChecked = true;
            this.BlackGraphics.IsChecked = true;
            this.BlackMonoBitmap.IsChecked = true;
            this.Fullcard.IsChecked = true;
            areaManager.IsEnabled = false;
            areaManager.RestoreDefaults();
            this.SliderBlue.Value = 0;
            this.SliderGreen.Value = 0;
            this.SliderRed.Value = 0; 
        }

        /// <summary>
        /// Builds the panel's flags from the current controls, copies the drawn areas into its
        /// fields, and closes the dialog only if the RGB text boxes pass validation.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The three fields are cleared first because every later step only ORs bits into them.
            // Without this, bits from the settings loaded in Window_Loaded would survive a mode
            // change.
            m_Panel.disableExtraction = 0;
            m_Panel.monoExtraction = 0;
            m_Panel.colorExtraction = 0;

            // Each scope option adds KCE_THIS_SCAN_BIT. The defined and undefined options also add
            // their own area bit.
            if (DefinedAreas.IsChecked == true)
                m_Panel.colorExtraction |= (int)KColorExtraction.KCE_IN_DEFINED_AREAS_ONLY_BIT | (int)KColorExtraction.KCE_THIS_SCAN_BIT;
            if (UndefinedAreas.IsChecked == true)
                m_Panel.colorExtraction |= (int)KColorExtraction.KCE_OUT_DEFINED_AREAS_ONLY_BIT | (int)KColorExtraction.KCE_THIS_SCAN_BIT;

            if (Fullcard.IsChecked == true)
                m_Panel.colorExtraction |= (int)KColorExtraction.KCE_THIS_SCAN_BIT;

            // Only Rectangle children are taken, in canvas child order. The first rectangle goes
            // to Area0, the second to Area1 and so on up to Area5; rectangles after the sixth are
            // not stored.
            var collection = areaManager.cvDrawingArea.Children.OfType<System.Windows.Shapes.Rectangle>();
            int i = 0;
            // Canvas units are multiplied by 5 to get stored coordinates. For example, a rectangle
            // at Left 10, Top 4 with Width 20 and Height 8 is stored as left 50, top 20, right
            // 150, bottom 60.
            double zoomFactor = 5;

            foreach(System.Windows.Shapes.Rectangle s in collection)
            {
                 
                switch(i)
                {
                    case 0:
                        m_Panel.Area0.left = (float)(Canvas.GetLeft(s) * zoomFactor);
                        m_Panel.Area0.top = (float)(Canvas.GetTop(s) * zoomFactor);
                        m_Panel.Area0.right = (float)((Canvas.GetLeft(s) + s.Width) * zoomFactor);
                        m_Panel.Area0.bottom = (float)((Canvas.GetTop(s) + s.Height) * zoomFactor);
                        break;
                    case 1:
                        m_Panel.Area1.left = (float)(Canvas.GetLeft(s) * zoomFactor);
                        m_Panel.Area1.top = (float)(Canvas.GetTop(s) * zoomFactor);
                        m_Panel.Area1.right = (float)((Canvas.GetLeft(s) + s.Width) * zoomFactor);
                        m_Panel.Area1.bottom = (float)((Canvas.GetTop(s) + s.Height) * zoomFactor);
                        break;
                    case 2:
                        m_Panel.Area2.left = (float)(Canvas.GetLeft(s) * zoomFactor);
                        m_Panel.Area2.top = (float)(Canvas.GetTop(s) * zoomFactor);
                        m_Panel.Area2.right = (float)((Canvas.GetLeft(s)  + s.Width) * zoomFactor);
                        m_Panel.Area2.bottom = (float)((Canvas.GetTop(s)  + s.Height) * zoomFactor);
                        break;
                    case 3:
                        m_Panel.Area3.left = (float)(Canvas.GetLeft(s) * zoomFactor);
                        m_Panel.Area3.top = (float)(Canvas.GetTop(s) * zoomFactor);
                        m_Panel.Area3.right = (float)((Canvas.GetLeft(s) + s.Width) * zoomFactor);
                        m_Panel.Area3.bottom = (float)((Canvas.GetTop(s) + s.Height) * zoomFactor);
                        break;
                    case 4:
                        m_Panel.Area4.left = (float)(Canvas.GetLeft(s) * zoomFactor);
                        m_Panel.Area4.top = (float)(Canvas.GetTop(s) * zoomFactor);
                        m_Panel.Area4.right = (float)((Canvas.GetLeft(s) + s.Width) * zoomFactor);
                        m_Panel.Area4.bottom = (float)((Canvas.GetTop(s) + s.Height) * zoomFactor);
                        break;
                    case 5:
                        m_Panel.Area5.left = (float)(Canvas.GetLeft(s) * zoomFactor);
                        m_Panel.Area5.top = (float)(Canvas.GetTop(s) * zoomFactor);
                        m_Panel.Area5.right = (float)((Canvas.GetLeft(s) + s.Width) * zoomFactor);
                        m_Panel.Area5.bottom = (float)((Canvas.GetTop(s) + s.Height) * zoomFactor);
                        break;
                }
                i++;
            }
                             
            
            // Area count, orientation and units come straight from the editor; Window_Loaded reads
            // them back to rebuild the canvas.
            m_Panel.areaCnt = areaManager.cvDrawingArea.Children.Count;
            m_Panel.orientation = (byte)areaManager.Orientation;
            m_Panel.areasUnit = (byte)areaManager.Units;
            
            // On failure the method returns with the dialog still open, so the slider levels, mono
            // bits, near-black flag and DialogResult below are not set.
            if (!ValidateRGB())
                return;


            // The casts to byte truncate the slider doubles, so a red slider at 12.7 stores 12.
            m_Panel.nearBlackLevel.rgbRed = (byte)SliderRed.Value;
            m_Panel.nearBlackLevel.rgbGreen = (byte)SliderGreen.Value;
            m_Panel.nearBlackLevel.rgbBlue = (byte)SliderBlue.Value;
            
            //Print as regular black bit ?
            if (this.PrintAllBlackData.IsChecked == true)
            {
                // With PrintAllBlackData selected, the mono mode depends on the filters. If no
                // filter is checked, KME_ALVE_BLACKPLANE2 is used; if any filter is checked,
                // KME_DETECT_BLACKCOLOR_GRAY1 is used. Otherwise the YMC composite option selects
                // KME_DETECT_BLACKCOLOR_YMCK.
                if (BlackGraphics.IsChecked == false && BlackText.IsChecked == false && BlackMonoBitmap.IsChecked == false)
                {
                    m_Panel.monoExtraction |= (int)KMonoExtraction.KME_ALVE_BLACKPLANE2;
            }
            else
            {
                //Apply black extraction to all black marks & print color data.
                m_Panel.monoExtraction |= (int)KMonoExtraction.KME_DETECT_BLACKCOLOR_GRAY1;
                }

            }
            else
            {
                //Apply black extraction to all black-end-marks & print YMC composite black.
                if (this.PrintYMCComposite.IsChecked == true)
                    m_Panel.monoExtraction |= (int)KMonoExtraction.KME_DETECT_BLACKCOLOR_YMCK;
            }


            //Disable black extraction
            if (DisableBlackExtraction.IsChecked == true)
            {
                    // Disabling replaces colorExtraction with KCE_NONE, which discards the area
                    // and scan bits set earlier. The filter bits are added only in the enabled
                    // branch.
                    m_Panel.disableExtraction = 1;
                    m_Panel.colorExtraction = (int)KColorExtraction.KCE_NONE;
            }
            else
            {
                    m_Panel.disableExtraction = 0;

                    if (this.BlackGraphics.IsChecked == true)
                        m_Panel.monoExtraction |= (int)KMonoExtraction.KME_FILTER_BLACKGRAPHIC;
                    if (this.BlackText.IsChecked == true)
                        m_Panel.monoExtraction |= (int)KMonoExtraction.KME_FILTER_BLACKTEXT;
                    if (this.BlackMonoBitmap.IsChecked == true)
                        m_Panel.monoExtraction |= (int)KMonoExtraction.KME_FILTER_BLACKBGRAPH;
            }

        

            //print color data in black areas
            if (m_Panel.nearBlackLevel.rgbRed != 0
                        || m_Panel.nearBlackLevel.rgbGreen != 0
                        || m_Panel.nearBlackLevel.rgbBlue != 0)
                m_Panel.colorExtraction |= (int)KColorExtraction.KCE_PAINT_NEARBLACK_COLOR;
            

            // The near-black flag just above is set when any channel is above zero: a level of
            // (0,5,0) sets it, and (0,0,0) leaves it clear. Setting DialogResult to true makes
            // ShowDialog return true to the caller.
            MessageBox.Show("Black panel settings are saved successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Checks the three text boxes, not the sliders, in red, green, blue order and stops at the
        /// first failure. A value above 25 is replaced with 25, reported and rejected. Text that
        /// does not parse as an integer is let through, as is any parsed value up to 25.
        /// </summary>
        private bool ValidateRGB()
        {
            int i = 0;
            // The same i is reused for each channel; TryParse assigns it on every call, so one
            // channel's value cannot carry into the next check.
            if (Int32.TryParse((this.TextRed.Text), out i))
                if (i > 25)
                {
                    this.TextRed.Text = "25";
                    MessageBox.Show("Please enter a valid Red value", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }

            if (Int32.TryParse((this.TextGreen.Text), out i))
                if (i > 25)
                {
                    this.TextGreen.Text = "25";
                    MessageBox.Show("Please enter a valid Green value", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            
            if (Int32.TryParse((this.TextBlue.Text), out i))
                if (i > 25)
                {
                    this.TextBlue.Text = "25";
                    MessageBox.Show("Please enter a valid Blue value", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            return true;
        }

        /// <summary>
        /// Closes without writing to m_Panel. DialogResult is left unset, so ShowDialog returns
        /// false.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Decodes the stored panel into the controls in this order: mode radio, filter boxes, area
        /// scope, then the area rectangles and sliders.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Set black printing options
            if (m_Panel.disableExtraction == 1)
            {
                    this.DisableBlackExtraction.IsChecked = true;
            }
            else
            {
                // Both the black-plane bit and the gray-detection bit map back to
                // PrintAllBlackData, mirroring OK_Click, which picks one of them depending on
                // whether any filter is on. A mask with neither bit shows the YMC composite mode.
                if ((m_Panel.monoExtraction & (int)KMonoExtraction.KME_ALVE_BLACKPLANE2) != 0)
                {
                        this.PrintAllBlackData.IsChecked = true;
                }
                else if ((m_Panel.monoExtraction & (int)KMonoExtraction.KME_DETECT_BLACKCOLOR_GRAY1) != 0)
                {
                        this.PrintAllBlackData.IsChecked = true;
                }
                else
                {
                        this.PrintYMCComposite.IsChecked = true;
                }
            }

            //Set black print filters
            if ( (m_Panel.monoExtraction &   (int)KMonoExtraction.KME_FILTER_BLACKGRAPHIC) != 0)
                this.BlackGraphics.IsChecked = true;
            // Filter boxes are only switched on here. A box whose bit is clear keeps whatever
            // state the window already gave it.
            if ((m_Panel.monoExtraction & (int)KMonoExtraction.KME_FILTER_BLACKTEXT) != 0)
                this.BlackText.IsChecked = true;
            if ((m_Panel.monoExtraction & (int)KMonoExtraction.KME_FILTER_BLACKBGRAPH) != 0)
                this.BlackMonoBitmap.IsChecked = true;



            //Set printing areas options and areas selection
            if (m_Panel.disableExtraction == 1)
            {
                // A disabled panel shows the area editor locked and Fullcard selected. Otherwise
                // the editor is enabled before the scope radio is chosen below.
                this.areaManager.IsEnabled = false;
                this.Fullcard.IsChecked = true;
            }
            else
                this.areaManager.IsEnabled = true;


            // The inside-areas bit is tested first, so a mask holding both area bits shows Defined
            // areas. A mask with neither shows Fullcard.
            if ((m_Panel.colorExtraction & (int)KColorExtraction.KCE_IN_DEFINED_AREAS_ONLY_BIT) != 0)
            {
                this.DefinedAreas.IsChecked = true;
            }
            else
                if ((m_Panel.colorExtraction & (int)KColorExtraction.KCE_OUT_DEFINED_AREAS_ONLY_BIT) != 0)
                {
                    this.UndefinedAreas.IsChecked = true;
                }
                else
                {
                    this.Fullcard.IsChecked = true;
                }

            //Adjust areas to be as set in printer and may be was changed by panel application
            areaManager.Units = m_Panel.areasUnit;
            // Units and orientation are assigned before Init, and the stored rectangles are added
            // to the canvas only after Init has run.
            areaManager.Orientation = m_Panel.orientation;
            areaManager.Init();
            // This reverses OK_Click's scaling by dividing by 5. Stored left 50, top 20, right
            // 150, bottom 60 becomes Left 10, Top 4, Width 20, Height 8 on the canvas.
            double zoomFactor = 5;
            // Runs areaCnt times. Indexes 0 to 5 read Area0 to Area5; no other index sets a size
            // or position on the rectangle.
            for (int i = 0; i < m_Panel.areaCnt; i++)
            {
                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();

                
                switch (i)
                {
                    case 0:
                        rect.Height = (m_Panel.Area0.bottom - m_Panel.Area0.top) / zoomFactor;
                        rect.Width = (m_Panel.Area0.right - m_Panel.Area0.left) / zoomFactor; 

                        Canvas.SetLeft(rect, m_Panel.Area0.left / zoomFactor); 
                        Canvas.SetTop(rect, m_Panel.Area0.top / zoomFactor); 
                        break;
                    case 1:
                        rect.Height = (m_Panel.Area1.bottom - m_Panel.Area1.top) / zoomFactor;
                        rect.Width = (m_Panel.Area1.right - m_Panel.Area1.left) / zoomFactor;

                        Canvas.SetLeft(rect, m_Panel.Area1.left / zoomFactor);
                        Canvas.SetTop(rect, m_Panel.Area1.top / zoomFactor); 
                        break;
                    case 2:
                        rect.Height = (m_Panel.Area2.bottom - m_Panel.Area2.top) / zoomFactor;
                        rect.Width = (m_Panel.Area2.right - m_Panel.Area2.left) / zoomFactor;

                        Canvas.SetLeft(rect, m_Panel.Area2.left / zoomFactor); 
                        Canvas.SetTop(rect, m_Panel.Area2.top / zoomFactor);
                        break;
                    case 3:
                        rect.Height = (m_Panel.Area3.bottom - m_Panel.Area3.top) / zoomFactor;
                        rect.Width = (m_Panel.Area3.right - m_Panel.Area3.left) / zoomFactor;

                        Canvas.SetLeft(rect, m_Panel.Area3.left / zoomFactor); 
                        Canvas.SetTop(rect, m_Panel.Area3.top / zoomFactor);
                        break;
                    case 4:
                        rect.Height = (m_Panel.Area4.bottom - m_Panel.Area4.top) / zoomFactor;
                        rect.Width = (m_Panel.Area4.right - m_Panel.Area4.left) / zoomFactor;

                        Canvas.SetLeft(rect, m_Panel.Area4.left / zoomFactor); 
                        Canvas.SetTop(rect, m_Panel.Area4.top / zoomFactor);
                        break;
                    case 5:
                        rect.Height = (m_Panel.Area5.bottom - m_Panel.Area5.top) / zoomFactor;
                        rect.Width = (m_Panel.Area5.right - m_Panel.Area5.left) / zoomFactor;

                        Canvas.SetLeft(rect, m_Panel.Area5.left / zoomFactor); 
                        Canvas.SetTop(rect, m_Panel.Area5.top / zoomFactor);  
                        break;
                }

                // Colours follow the same scheme as DefinedAreas_Checked: white on black for
                // undefined areas, black on white otherwise. The canvas background is reassigned
                // with the same value on every pass.
                if (this.UndefinedAreas.IsChecked == true)
                {
                    this.areaManager.cvDrawingArea.Background = System.Windows.Media.Brushes.Black;
                    rect.Stroke = System.Windows.Media.Brushes.White;
                    rect.Fill = System.Windows.Media.Brushes.White;
                }
                else
                {
                    this.areaManager.cvDrawingArea.Background = System.Windows.Media.Brushes.White;
                    rect.Stroke = System.Windows.Media.Brushes.Black;
                    rect.Fill = System.Windows.Media.Brushes.Black;
                }

                this.areaManager.cvDrawingArea.Children.Add(rect);

            }

            //Set color level slider
            this.SliderRed.Value = m_Panel.nearBlackLevel.rgbRed;
            // The sliders receive the stored near-black level as the last step, one channel each.
            // A stored red of 12 puts SliderRed at 12.
            this.SliderGreen.Value = m_Panel.nearBlackLevel.rgbGreen;
            this.SliderBlue.Value = m_Panel.nearBlackLevel.rgbBlue;
           
           
        

        }


    }
}
