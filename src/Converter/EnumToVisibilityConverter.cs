/*
 * Shows or hides an element by comparing the bound value's text with the converter parameter,
 * where a leading "!" inverts the result; a null value or a missing parameter leaves the element
 * visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Converter
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Visible; 
            }

            var strParam = (string) parameter;

            if (strParam == null)
            {
                return Visibility.Visible;
            }

            // With parameter "!Offline", a value of Offline gives Collapsed and any other value
            // gives Visible; the comparison is exact and case-sensitive on the ToString text.
            var isNegative = strParam.StartsWith("!");
            
            if (isNegative)
            {
                strParam = strParam.Substring(1);
            }

            var strVal = value.ToString();
            
            if (strParam == strVal)
            {
                return isNegative ? Visibility.Collapsed : Visibility.Visible;
            }

            return isNegative ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
