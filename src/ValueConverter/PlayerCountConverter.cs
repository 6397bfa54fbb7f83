/*
 * Formats the player count, the maximum and the queue from a multi-binding as text, adding the
 * queue in parentheses only when it is above zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.ValueConverter
{
    public class PlayerCountConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 3)
            {
                // For example, 12, 60 and 3 give "12/60 (3)", while 12, 60 and 0 give "12/60". Any
                // number of values other than three, or any value that is not an int, gives an
                // empty string.
                if (values[0] is int players && values[1] is int max && values[2] is int queue)
                {
                    if (queue > 0)
                    {
                        return $"{players}/{max} ({queue})";
                    }

                    return $"{players}/{max}";
                }
            }
            
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
