/*
 * Supplies WPF binding converters. One maps a boolean to Visible or Hidden, and three identical
 * ones map a bound value to a radio button's checked state and back by comparing it with the
 * converter parameter.
 */
using System;
using System.Windows.Data;

namespace ZXPToolbox.Views
{
    /// <summary>
    /// False maps to Hidden rather than Collapsed, so the element keeps its layout space. Null and
    /// non-boolean values fall back to Visible.
    /// </summary>
    public class BoolVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return System.Windows.Visibility.Visible;
            }

            if (value is Boolean)
            {
                return (Boolean)value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }

            return System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// This converter works one way only; a binding that writes back through it throws
        /// NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A radio button is checked when the bound value equals its ConverterParameter. For example,
    /// value A with parameter A gives true, while value A with parameter B gives false.
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a button becoming checked writes its parameter back to the source. Returning
            // Binding.DoNothing on uncheck stops the deselected button from overwriting the value
            // just set by the newly selected one.
            if (!value.Equals(true))
                return Binding.DoNothing;
            return parameter;
        }
    }

    /// <summary>
    /// Uses the same equality mapping as EnumToBoolConverter.
    /// </summary>
    public class SideToBoolConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!value.Equals(true))
                return Binding.DoNothing;
            return parameter;
        }
    }

    /// <summary>
    /// Uses the same equality mapping as EnumToBoolConverter.
    /// </summary>
    public class MagEncodingToBoolConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!value.Equals(true))
                return Binding.DoNothing;
            return parameter;
        }
    }
}
