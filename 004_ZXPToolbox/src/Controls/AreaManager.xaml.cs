using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZXPToolbox.Controls
{
    /// <summary>
    /// Interaction logic for AreaManager.xaml
    /// </summary>
    public partial class AreaManager : UserControl
    {
        /// <summary>
        /// Which part of the selected rectangle the pointer is over: an edge, a corner, the body or
        /// nothing.
        /// </summary>
        enum HitType
        {
            None,
            L,
            T,
            R,
            B,
            Body,
            UL,
            UR,
            LR,
            LL
        };

        /// <summary>
        /// Anchor point of the rectangle being drawn; the opposite corner follows the mouse.
        /// </summary>
        private Point startPoint;
        private Rectangle rectSelectArea;
        private double fXDim, fYDim, fXOffset, fYOffset;
        public int Orientation, Units;
        public Brush RectFill;

        private HitType MouseHitType = HitType.None;
        private bool DragInProgress = false;
        /// <summary>
        /// Pointer position after the last applied drag step; each move applies only the change
        /// since then.
        /// </summary>
        private Point LastPoint;
        private Rectangle ClickedRectangle;

        //Initialize the control
        public AreaManager()
        {
            InitializeComponent();
            cvDrawingArea.MouseDown += cvDrawingArea_MouseDown;
            cvDrawingArea.MouseMove += cvDrawingArea_MouseMove;
            cvDrawingArea.MouseUp += cvDrawingArea_MouseUp;
        }

        //Restore control's default values
        public void RestoreDefaults()
        {
            cvDrawingArea.Children.Clear();
            ComboOrientation.SelectedIndex = 0;
            cmbUnits.SelectedIndex = 0;
            lblDimensionX.Content = "0.00";
            lblDimensionY.Content = "0.00";
            lblOffsetX.Content = "0.00";
            lblOffsetY.Content = "0.00";
        }

        #region event handles
        //Mouse up over drawing canvas
        private void cvDrawingArea_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //Stop dragging
            DragInProgress = false;
        }

        //Mouse move over drawing canvas
        private void cvDrawingArea_MouseMove(object sender, MouseEventArgs e)
        {
            #region draw new rectangle
            //If drawing new rectangle then get new width and height
            if (rdDrawRect.IsChecked == true)
            {
                //Only update new rectangle if left mousebutton is pressed
                //and the new rectangle exists
                if (e.LeftButton == MouseButtonState.Released || rectSelectArea == null)
                    return;

                //Get new width and height
                var pos = e.GetPosition(cvDrawingArea);

                // Taking the min and max of both corners lets the user drag in any direction
                // without a negative width or height.
                var x = Math.Min(pos.X, startPoint.X);
                var y = Math.Min(pos.Y, startPoint.Y);

                var w = Math.Max(pos.X, startPoint.X) - x;
                var h = Math.Max(pos.Y, startPoint.Y) - y;

                rectSelectArea.Width = w;
                rectSelectArea.Height = h;

                //Set new position for rectangle
                Canvas.SetLeft(rectSelectArea, x);
                Canvas.SetTop(rectSelectArea, y);
            }
            #endregion

            #region move/resize rectangle
            //If  modifide or move rectangle is checked
            if ((rdSelectRect.IsChecked == true) && (ClickedRectangle != null))
            {
                if (DragInProgress)
                {
                    //Get the position of selected rectangle
                    Point pos = Mouse.GetPosition(cvDrawingArea);
                    // Incremental drag since the last applied step, used by every hit type.
                    double dragX = pos.X - LastPoint.X;
                    double dragY = pos.Y - LastPoint.Y;

                    //Get current position and dimensions
                    double currLeft = Canvas.GetLeft(ClickedRectangle);
                    double currTop = Canvas.GetTop(ClickedRectangle);
                    double currWidth = ClickedRectangle.Width;
                    double currHeight = ClickedRectangle.Height;

                    //Set new postiion if it fits in the confines of the canvas
                    switch (MouseHitType)
                    {
                        case HitType.Body:
                            currLeft += dragX;
                            currTop += dragY;
                            break;
                        case HitType.UL:
                            // Dragging the upper-left corner moves the origin and shrinks the size
                            // by the same amount, so the lower-right corner stays fixed.
                            currLeft += dragX;
                            currTop += dragY;
                            currWidth -= dragX;
                            currHeight -= dragY;
                            break;
                        case HitType.UR:
                            currTop += dragY;
                            currWidth += dragX;
                            currHeight -= dragY;
                            break;
                        case HitType.LR:
                            currWidth += dragX;
                            currHeight += dragY;
                            break;
                        case HitType.LL:
                            currLeft += dragX;
                            currWidth -= dragX;
                            currHeight += dragY;
                            break;
                        case HitType.L:
                            currLeft += dragX;
                            currWidth -= dragX;
                            break;
                        case HitType.R:
                            currWidth += dragX;
                            break;
                        case HitType.B:
                            currHeight += dragY;
                            break;
                        case HitType.T:
                            currTop += dragY;
                            currHeight -= dragY;
                            break;
                    }

                    //Stop moving rectanlge if it goes off the canvas
                    if ((currTop + currHeight) > cvDrawingArea.Height ||
                        (currLeft + currWidth) > cvDrawingArea.Width ||
                        currTop < 0 ||
                        currLeft < 0)
                        return;

                    //Set new postion, dimensions, and position for next move
                    if (currWidth >= 0 && currHeight >= 0)
                    {
                        Canvas.SetLeft(ClickedRectangle, currLeft);
                        Canvas.SetTop(ClickedRectangle, currTop);
                        ClickedRectangle.Width = currWidth;
                        ClickedRectangle.Height = currHeight;
                        LastPoint = pos;
                    }
                }
                else            //Default cursor postion
                {
                    // Without a drag, only refresh the hover cursor for the selected rectangle.
                    MouseHitType = SetHitType(ClickedRectangle, Mouse.GetPosition(cvDrawingArea));
                    SetMouseCursor();
                }
            }
            #endregion

            // Runs on every move so the labels track drawing and resizing live.
            UpdateUnitValues();
        }

        //Click event: Orientation combobox
        private void ComboOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Break out, must check to ensure canvas and border are not null
            if (cvDrawingArea == null || brDrawingArea == null)
                return;

            //Get width and height
            double origWidth = cvDrawingArea.Width;
            double origHeight = cvDrawingArea.Height;

            //Set var for landscape or portrait setting
            Orientation = (sender as ComboBox).SelectedIndex;

            //Swap height and wdith appropriately
            if (((sender as ComboBox).SelectedIndex == 0))
            {
                //Set Canvas width and height
                cvDrawingArea.Width = ((origWidth > origHeight) ? origWidth : origHeight);
                cvDrawingArea.Height = ((origWidth < origHeight) ? origWidth : origHeight);

                //Set border width and height
                brDrawingArea.Width = cvDrawingArea.Width;
                brDrawingArea.Height = cvDrawingArea.Height;

                //Update rectangle width, height and X,Y position
                var squaresToChange = cvDrawingArea.Children.OfType<Rectangle>();

                foreach (var rect in squaresToChange)
                {
                    double width, height, left, top;
                    width = rect.Width;
                    height = rect.Height;
                    left = Canvas.GetLeft(rect);
                    top = Canvas.GetTop(rect);

                    // Rotates each rectangle 90 degrees into the landscape frame. The old left
                    // becomes the new top, measured from the 128-unit short side, e.g. left 20 and
                    // width 30 give top 78.
                    Canvas.SetLeft(rect, top);
                    Canvas.SetTop(rect, 128 - (left + width));
                    rect.Width = height;
                    rect.Height = width;
                }
            }
            else
            {
                //Set Canvas width and height
                cvDrawingArea.Width = ((origWidth < origHeight) ? origWidth : origHeight);
                cvDrawingArea.Height = ((origWidth > origHeight) ? origWidth : origHeight);

                //Set border width and height
                brDrawingArea.Width = cvDrawingArea.Width;
                brDrawingArea.Height = cvDrawingArea.Height;

                //Update rectangle width, height and X,Y position
                var squaresToChange = cvDrawingArea.Children.OfType<Rectangle>();

                foreach (var rect in squaresToChange)
                {
                    double width, height, left, top;
                    width = rect.Width;
                    height = rect.Height;
                    left = Canvas.GetLeft(rect);
                    top = Canvas.GetTop(rect);

                    // Inverse of the landscape rotation: the new left is measured back from the
                    // 128-unit short side and the old left becomes the top.
                    Canvas.SetLeft(rect, 128 - (top + height));
                    Canvas.SetTop(rect, left);
                    rect.Width = height;
                    rect.Height = width;
                }
            }
        }

        //Click event: Units combobox
        private void cmbUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Units = cmbUnits.SelectedIndex;
            UpdateUnitValues();
        }

        //Click event: Rectangle clicked on drawing canvas
        private void cvDrawingArea_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //Reset all rectangle border to be hidden
            IEnumerable<Rectangle> squaresToChange = cvDrawingArea.Children.OfType<Rectangle>();
            // Clears any previous selection highlight by giving every rectangle its fill colour as
            // stroke.
            foreach (var rect in squaresToChange)
                rect.Stroke = RectFill;

            #region Click rectangle and drawing is enabled
            //If modify position or move checked and a child of main canvas object was clicked
            if ((rdSelectRect.IsChecked == true) && ((e.OriginalSource as Rectangle) != null))
            {
                // OriginalSource is the Rectangle itself because the canvas children are plain
                // shapes.
                ClickedRectangle = (Rectangle)e.OriginalSource;
                ClickedRectangle.Stroke = Brushes.Tomato;

                //Set event args for image move over canvas object
                if (ClickedRectangle != null)
                {
                    MouseHitType = SetHitType(ClickedRectangle, Mouse.GetPosition(cvDrawingArea));
                    SetMouseCursor();

                    // A click outside the selected rectangle still leaves it selected, but no drag
                    // starts.
                    if (MouseHitType == HitType.None)
                        return;

                    LastPoint = Mouse.GetPosition(cvDrawingArea);
                    DragInProgress = true;
                }
            }
            #endregion

            #region Create new rectangle
            //If drawing new rectangle
            if (rdDrawRect.IsChecked == true)
            {
                startPoint = e.GetPosition(cvDrawingArea);

                // Drawing begins at zero size at the click point; MouseMove grows it while the
                // left button is held.
                rectSelectArea = new Rectangle
                {
                    Stroke = RectFill,
                    StrokeThickness = 2,
                    Fill = RectFill
                };

                Canvas.SetLeft(rectSelectArea, startPoint.X);
                Canvas.SetTop(rectSelectArea, startPoint.Y);
                cvDrawingArea.Children.Add(rectSelectArea);
            }
            #endregion

            #region Click rectangle and delete mode is enabled
            //Delete mode enabled and clicked child object in canvas of type rectangle
            if ((rdDeleteRect.IsChecked == true) && ((e.OriginalSource as Rectangle) != null))
            {
                // Removal is immediate; other references to this rectangle are not cleared here.
                Rectangle tmpRect = (Rectangle)e.OriginalSource;
                cvDrawingArea.Children.Remove(tmpRect);
            }
            #endregion

            UpdateUnitValues();
        }
        #endregion

        //Refresh rectangle colors
        public void RefreshDrawingArea()
        {
            //Set border color of each rule to new color
            IEnumerable<Rectangle> squaresToChange = cvDrawingArea.Children.OfType<Rectangle>();

            foreach (var rect in squaresToChange)
            {
                rect.Stroke = RectFill;
                rect.Fill = RectFill;
            }
        }

        //Initialize drawing area
        public void Init()
        {
            // Units is applied before Orientation. Setting the orientation combo re-runs the swap,
            // which relies on the canvas's current size.
            cmbUnits.SelectedIndex = Units;
            ComboOrientation.SelectedIndex = Orientation;
        }

        #region Rectange helpers
        /// <summary>
        /// Get hit type relative to where rectangle is clicked
        /// </summary>
        /// <param name="rect">Rectangle to get hit type from</param>
        /// <param name="point">Mouse position to base value from</param>
        private HitType SetHitType(Rectangle rect, Point point)
        {
            // The rect parameter is unused; bounds always come from ClickedRectangle, so that must
            // be set before calling.
            double left = Canvas.GetLeft(ClickedRectangle);
            double top = Canvas.GetTop(ClickedRectangle);
            double right = left + ClickedRectangle.Width;
            double bottom = top + ClickedRectangle.Height;

            if (point.X < left)
                return HitType.None;
            if (point.X > right)
                return HitType.None;
            if (point.Y < top)
                return HitType.None;
            if (point.Y > bottom)
                return HitType.None;

            // A 10-unit band inside each side counts as an edge; where two bands overlap it is a
            // corner. Rectangles narrower than 20 have no Body area.
            if (point.X - left < 10)
            {
                // Left edge.
                if (point.Y - top < 10) return HitType.UL;
                if (bottom - point.Y < 10) return HitType.LL;
                return HitType.L;
            }
            if (right - point.X < 10)
            {
                // Right edge.
                if (point.Y - top < 10) return HitType.UR;
                if (bottom - point.Y < 10) return HitType.LR;
                return HitType.R;
            }
            if (point.Y - top < 10) return HitType.T;
            if (bottom - point.Y < 10) return HitType.B;
            return HitType.Body;
        }

        /// <summary>
        /// Update value for each unit displayed for selected rectangle
        /// </summary>
        private void UpdateUnitValues()
        {
            Rectangle sRect = null;
            // Converts canvas units to inches as value*5/300, i.e. one unit is 1/60 inch. For
            // example, a width of 203 gives about 3.38 in.
            double Multiplier = 5;

            //Display position and dimension for selcted rectangle
            if (rectSelectArea != null && (rdSelectRect.IsChecked != true || ClickedRectangle == null))
                sRect = rectSelectArea;
            else if (ClickedRectangle != null)
                sRect = ClickedRectangle;

            if (sRect != null)
            {
                if (cmbUnits.SelectedIndex == 0)            //Get point in inches
                {
                    //Update dimension values for each unit
                    fXDim = (sRect.Width * Multiplier) / 300;
                    fYDim = (sRect.Height * Multiplier) / 300;

                    //Update offset for each unit
                    fXOffset = (Canvas.GetLeft(sRect) * Multiplier) / 300;
                    fYOffset = (Canvas.GetTop(sRect) * Multiplier) / 300;
                }
                else
                {                                           //Get point in Milimetars
                    //Update dimension values for each unit
                    fXDim = ((sRect.Width * Multiplier) / 300) * 25.4;
                    fYDim = ((sRect.Height * Multiplier) / 300) * 25.4;

                    //Update offset for each unit
                    fXOffset = ((Canvas.GetLeft(sRect) * Multiplier) / 300) * 25.4;
                    fYOffset = ((Canvas.GetTop(sRect) * Multiplier) / 300) * 25.4;
                }

                // The "0.##" format drops trailing zeros, so whole values show as e.g. "1" rather
                // than "1.00".
                lblDimensionX.Content = fXDim.ToString("0.##");
                lblDimensionY.Content = fYDim.ToString("0.##");
                lblOffsetX.Content = fXOffset.ToString("0.##");
                lblOffsetY.Content = fYOffset.ToString("0.##");
            }
        }

        /// <summary>
        /// Set the cursor beased on mouse hit type
        /// </summary>
        private void SetMouseCursor()
        {
            Cursor desired_cursor = Cursors.Arrow;
            switch (MouseHitType)
            {
                case HitType.None:
                    desired_cursor = Cursors.Arrow;
                    break;
                case HitType.Body:
                    desired_cursor = Cursors.ScrollAll;
                    break;
                case HitType.UL:
                case HitType.LR:
                    desired_cursor = Cursors.SizeNWSE;
                    break;
                case HitType.UR:
                case HitType.LL:
                    desired_cursor = Cursors.SizeNESW;
                    break;
                case HitType.T:
                case HitType.B:
                    desired_cursor = Cursors.SizeNS;
                    break;
                case HitType.L:
                case HitType.R:
                    desired_cursor = Cursors.SizeWE;
                    break;
            }

            //Set cursor
            if (this.Cursor != desired_cursor)
                this.Cursor = desired_cursor;
        }
        #endregion
    }
}
