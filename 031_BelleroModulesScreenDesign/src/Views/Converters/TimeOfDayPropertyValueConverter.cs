/*
 * Maps a TimeOfDayValue to a DateTime through UnixTime for display, and folds an edited DateTime
 * back into the time-of-day range.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.Modules.ScreenDesign.Views.Converters
{
    public class TimeOfDayPropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Any non-null input other than a TimeOfDayValue gives null.
            return !(value is TimeOfDayValue valueTimeOfDay) ? null : UnixTime.FromUnixTime((uint)valueTimeOfDay);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // A cleared control yields a time of zero, not null.
                return new TimeOfDayValue(0);
            }

            var time = UnixTime.ToUnixTime((DateTime)value);
            // Times of twice TimeOfDayMax or more clamp to TimeOfDayMax - 1. Times from
            // TimeOfDayMax up to just under twice it wrap to 0. With a maximum M, 2M+5 becomes M-1
            // and M+5 becomes 0.
            if (time >= UnixTime.TimeOfDayMax * 2)
            {
                time = UnixTime.TimeOfDayMax - 1;
            }
            else
            {
                if (time >= UnixTime.TimeOfDayMax)
                {
                    time = 0;
                }
            }

            return new TimeOfDayValue(time);
        }
    }
}
