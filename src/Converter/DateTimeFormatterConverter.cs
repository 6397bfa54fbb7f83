/*
 * Turns a DateTime into a rough English phrase for its distance from now, such as "5 mins ago";
 * null or DateTime.MinValue give null. Only the forward conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Converter {
    public class DateTimeFormatterConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var dt = (DateTime?) value;
            if(dt == null || dt == DateTime.MinValue)
                return null;
            // Duration makes the span positive, so future times also read as "ago".
            var span = (DateTime.Now - dt.Value).Duration();
            var seconds = span.TotalSeconds;

            if(seconds < 1)
                return "just now";
            if(seconds < 60)
                return (span.Seconds != 1) ? span.Seconds + " secs ago" : "one sec ago";
            if(seconds < 120)
                return "a min ago";
            // 2700 seconds is 45 minutes, so 44m59s reads "44 mins ago" and 46 minutes (2760 s)
            // falls through to "an hour ago".
            if(seconds < 2700)
                return span.Minutes + " mins ago";
            if(seconds < 5400)
                return "an hour ago";
            if(seconds < 86400)
                return span.Hours + " hours ago";
            if(seconds < 172800)
                return "yesterday";
            if(seconds < 2592000)
                return span.Days + " days ago";
            // 31104000 seconds is 360 days; months are whole days over 30, so 45 days gives "one
            // month ago" and 200 days gives "6 months ago".
            if(seconds < 31104000) {
                var months = (int) Math.Floor((double) span.Days / 30);
                return months > 1 ? months + " months ago" : "one month ago";
            }

            // Spans of 360 to 729 days floor to 0 or 1 year and both read "one year ago".
            var years = (int) Math.Floor((double) span.Days / 365);
            return years > 1 ? years + " years ago" : "one year ago";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
