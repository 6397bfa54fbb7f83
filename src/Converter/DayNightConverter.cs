/*
 * Returns a bool telling whether a DateTime's hour falls in the band named by the converter
 * parameter, "Day" or "Night"; a null time gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Converter {
    public class DayNightConverter : IValueConverter {
        public enum Parameters {
            Day,
            Night,
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var time = (DateTime?)value;
            if(time == null)
                return null;
            // The parameter must be the string "Day" or "Night": null throws
            // InvalidOperationException and any other name makes Enum.Parse throw.
            var parameters = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter ?? throw new InvalidOperationException());
            // broadly assume day is 7AM-7PM
            if(time.Value.Hour is < 7 or >= 19)
                return parameters == Parameters.Night;
            return parameters == Parameters.Day;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
