/*
 * Converts between an integer and a member of the enum type passed as the converter parameter.
 * Both directions go through Enum.Parse on value.ToString(). For example, 2 becomes the member
 * whose underlying value is 2, and that member becomes 2 again. Without a Type parameter, Convert
 * returns null and ConvertBack returns 0.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GaldaLix.View.Control.Converter
{
    public class EnumIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Enum retEnum = null;
            if (parameter is Type)
            {
                retEnum = (Enum)Enum.Parse((Type)parameter, value.ToString());
            }
            return retEnum;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int retInt = 0;
            if (parameter is Type)
            {
                // The unboxing cast needs the enum's underlying type to be int. Any other
                // underlying type throws InvalidCastException here.
                retInt = (int)Enum.Parse((Type)parameter, value.ToString());
            }
            return retInt;
        }
    }
}
