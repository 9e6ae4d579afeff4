/*
 * Makes a calendar day's text extra heavy when that day appears in a shared list of date strings,
 * for use in a data binding. The list lives in a static field, so SetDateList must run before the
 * calendar binds, and every instance of the converter reads that same list. Days are matched by
 * their ToShortDateString text, so list entries must use the current culture's short date format.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Collections.ObjectModel;
using System.Globalization;

namespace GaldaLix.View.Control.Converter
{
    [ValueConversion(typeof(DateTime), typeof(System.Windows.Media.SolidColorBrush))]
    public class CalenderFontConverter : IValueConverter
    {
        #region ** Member **
        /// <summary>
        /// Holds the collection reference passed to SetDateList, not a copy. Later additions to
        /// that collection are seen by the next conversion.
        /// </summary>
        static ObservableCollection<string> dateList;
        #endregion

        #region ** constructor **
        /// <summary>
        /// Constructor
        /// </summary>
        public CalenderFontConverter()
        {
        }
        #endregion

        #region ** Public Member **
        public static void SetDateList(ObservableCollection<string> list)
        {
            dateList = list;
        }

        public static ObservableCollection<string> GetDateList()
        {
            return dateList;
        }
        #endregion


        #region ** IValueConverter interface **
        /// <summary>
        /// Convert
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a DateTime, including null, leaves the target property at its
            // default.
            if (!(value is DateTime))
            {
                return DependencyProperty.UnsetValue;
            }
            try
            {
                if (CalenderFontConverter.dateList != null)
                {
                    // Only an exact string match counts. An entry written in a different date
                    // format never matches.
                    if (CalenderFontConverter.dateList.IndexOf(((DateTime)value).ToShortDateString()) >= 0)
                    {
                        return FontWeights.UltraBlack;
                    }
                }
            }
            catch
            {
            }
            // Reached when the day is unlisted, when no list was set, or when the lookup threw.
            // The target then keeps its default weight.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only, so a binding that writes back throws.
            throw new NotSupportedException();
        }
        #endregion
    }
}
