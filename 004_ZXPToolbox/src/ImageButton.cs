/*
 * A Button subclass that carries three bitmap images, named for the normal, hover and pressed
 * looks. They are registered as dependency properties so that XAML can set, style and bind them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ZXPToolbox
{
    public class ImageButton : Button
    {
        public static readonly DependencyProperty ImageNormalProperty;
        public static readonly DependencyProperty ImageOverProperty;
        public static readonly DependencyProperty ImageDownProperty;

        static ImageButton()
        {
            // None of these registrations gives a default value, so an image that was never set
            // reads back as null.
            ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(BitmapImage), typeof(ImageButton));
            ImageOverProperty = DependencyProperty.Register("ImageOver", typeof(BitmapImage), typeof(ImageButton));
            ImageDownProperty = DependencyProperty.Register("ImageDown", typeof(BitmapImage), typeof(ImageButton));
            // Points the default style key at ImageButton, so WPF looks for a theme style keyed to
            // this type instead of using the plain Button style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public BitmapImage ImageOver
        {
            get { return (BitmapImage)GetValue(ImageOverProperty); }
            set { SetValue(ImageOverProperty, value); }
        }

        public BitmapImage ImageNormal
        { 
            get { return (BitmapImage)GetValue(ImageNormalProperty); } 
            // XAML and bindings call SetValue directly and skip this wrapper, so any logic added
            // here would not run for them.
            set 
            { 
                SetValue(ImageNormalProperty, value); 
            } 
        }

        public BitmapImage ImageDown
        { 
            get { return (BitmapImage)GetValue(ImageDownProperty); } 
            set 
            { 
                SetValue(ImageDownProperty, value); 
            } 
        }
    }
}
