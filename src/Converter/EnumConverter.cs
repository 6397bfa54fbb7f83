/*
 * Turns an enum value into display text for WPF bindings. Convert passes the value to
 * GetDescription, which reads the DescriptionAttribute on the matching enum member and falls back
 * to the member name. ConvertBack rebuilds an enum of the target type from the bound value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Client.Converter
{
    public class EnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source gives DependencyProperty.UnsetValue, so the binding uses its fallback
            // or default value; a value that is not an enum fails the cast.
            if (value != null)
            {
                return GetDescription((Enum) value);
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.ToObject(targetType, value ?? throw new ArgumentNullException(nameof(value)));
        }

        public static string GetDescription(Enum en)
        {
            // A combined flags value such as "A, B", or an undefined number such as 5, has no
            // member of that name, so the array is empty and the plain ToString text is returned.
            var memberInfo = en.GetType().GetMember(en.ToString());

            if (memberInfo.Length == 0)
            {
                return en.ToString();
            }
            
            var attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
            {
                return en.ToString();
            }

            return ((DescriptionAttribute)attributes[0]).Description;
        }
    }
}
