/*
 * Maps a ping to a brush: gray for 0, otherwise a colour blended from green through yellow to red
 * as the ping rises to 300, with higher pings drawn pure red.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Converter {
    public class PingColourConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if(value == null)
                return null;
            // Unboxing needs a boxed long; any other numeric type throws InvalidCastException.
            var ping = (long) value;
            if(ping == 0)
                return new SolidColorBrush(Colors.Gray);
            var colourRange = new[] {
                Colors.Green,
                Colors.Yellow,
                Colors.Red,
            };
            // Gives a position from 0 to 1; pings above 300 clamp to 1.
            var colourRelative = (Math.Min(ping, 300)) / 300f;
            // Floor and ceiling pick the two neighbouring stops: ping 75 gives 0.25, times 2 is
            // 0.5, so stop 0 (green) and stop 1 (yellow).
            var colourMinIndex = (int)Math.Floor((decimal) (colourRelative * (colourRange.Length - 1))); 
            var colourMaxIndex = (int)Math.Ceiling((decimal) (colourRelative * (colourRange.Length - 1))); 
            var colourMin = colourRange[colourMinIndex];
            var colourMax = colourRange[colourMaxIndex];
            var colourRatio = 1d / (colourRange.Length - 1);
            // Position between those stops: (0.25 - 0) / 0.5 = 0.5, an even mix of green and
            // yellow. On an exact stop both indices match and that colour comes out unchanged.
            var colourRemainder = (colourRelative - colourMinIndex * colourRatio) / colourRatio;
            var colourRemainderInverse = 1 - colourRemainder;
            return new SolidColorBrush(Color.FromArgb(
                (byte) (colourMin.A * colourRemainderInverse + colourMax.A * colourRemainder),
                (byte) (colourMin.R * colourRemainderInverse + colourMax.R * colourRemainder),
                (byte) (colourMin.G * colourRemainderInverse + colourMax.G * colourRemainder),
                (byte) (colourMin.B * colourRemainderInverse + colourMax.B * colourRemainder)
            ));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }
    }
}
