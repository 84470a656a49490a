// Stand-in for the Extended WPF Toolkit's IntegerUpDown: a text box holding a whole number kept within Minimum..Maximum.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        /// <summary>
        /// Plain properties in this stub, so changing them neither re-coerces Value nor can be
        /// bound; in the toolkit they are dependency properties.
        /// </summary>
        public int Minimum { get; set; } = int.MinValue;
        public int Maximum { get; set; } = int.MaxValue;

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        static object CoerceValue(DependencyObject d, object value)
        {
            IntegerUpDown box = (IntegerUpDown)d;
            int? v = (int?)value;
            return v == null ? v : Math.Max(box.Minimum, Math.Min(box.Maximum, v.Value));
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IntegerUpDown box = (IntegerUpDown)d;
            string text = e.NewValue == null ? "" : e.NewValue.ToString();
            if (box.Text != text)
                box.Text = text;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int v;
            if (int.TryParse(Text, out v))
                Value = v;
        }
    }
}
