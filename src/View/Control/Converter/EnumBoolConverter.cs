/*
 * Binds an enum property to a boolean, such as a radio button's IsChecked. The converter parameter
 * names the enum member that the control stands for. Convert yields true only when the bound value
 * equals that member. ConvertBack writes the member back only when the control becomes true.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GaldaLix.View.Control.Converter
{
    public class EnumBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String parameterString = parameter as String;
            if (parameterString == null || value == null)
                return DependencyProperty.UnsetValue;

            // A parameter that names no member of the value's enum type yields UnsetValue instead
            // of letting Enum.Parse throw.
            if (Enum.IsDefined(value.GetType(), parameterString) == false)
                return DependencyProperty.UnsetValue;

            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String parameterString = parameter as String;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // A false value leaves the source untouched, so unchecking one control does not
            // overwrite the value that another control set.
            if ((bool)value == false)
                return DependencyProperty.UnsetValue;

            // Parses against targetType, which is the bound property's enum type, instead of the
            // parameter's.
            return Enum.Parse(targetType, parameterString);
        }
    }
}
