/*
 * Formats long, ulong or int byte counts as strings with binary-unit suffixes, rounded to two
 * decimals; any other value type gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Converter {
    [ValueConversion(typeof(long), typeof(string))]
    public class NumberToBytesConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            switch(value) {
                case long l:
                    return ToBytes(l, 2);
                case ulong ul:
                    return ToBytes((long) ul, 2);
                case int i:
                    return ToBytes(i, 2);
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { return null; }

        public static string ToBytes(long byteCount, int dp) {
            var suffix = new[] { "B", "KB", "MB", "GB", "TB", "PB", "EB" };
            // Zero is handled first because Log(0) is negative infinity.
            if(byteCount == 0)
                return "0" + suffix[0];
            var magnitude = Math.Abs(byteCount);
            // Place is the whole power of 1024 below the magnitude: 1,572,864 gives a log of about
            // 2.06, so place 2, scaled value 1.5, and the result "1.5MB".
            var place = System.Convert.ToInt32(Math.Floor(Math.Log(magnitude, 1024)));
            var scaled = Math.Round(magnitude / Math.Pow(1024, place), dp);
            // The sign is applied again after scaling the absolute value, so a negative count
            // prints as "-1.5MB"; the invariant culture keeps a dot as the decimal separator.
            return (Math.Sign(byteCount) * scaled).ToString(CultureInfo.InvariantCulture) + suffix[place];
        }
    }
}
