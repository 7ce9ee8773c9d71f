/*
 * Converts a model connection point collection into a new, writable AttachablePointCollection. It
 * copies Inward and Margin and maps each side to an alignment. A value of any other type converts
 * to null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Shared.Extensions;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.Converters
{
    public class ConnectionPointConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ConnectionPointCollection collection)
            {
                var visualPoints = new AttachablePointCollection();
                visualPoints.AddRange(collection.Select(p => new AttachablePoint
                {
                    Inward = p.Inward,
                    Margin = p.Margin,
                    Alignment = SideToAlignment(p.Position)
                }));
                return visualPoints;
            }
            return null;
        }

        private static AttachPointAlignment SideToAlignment(ConnectionPointPosition position)
        {
            // Left and Right use their AlignTop variants and Top uses TopAlignLeft; Bottom, like
            // any value other than those three, falls through to BottomAlignLeft.
            return position switch
            {
                ConnectionPointPosition.Left => AttachPointAlignment.LeftAlignTop,
                ConnectionPointPosition.Top => AttachPointAlignment.TopAlignLeft,
                ConnectionPointPosition.Right => AttachPointAlignment.RightAlignTop,
                _ => AttachPointAlignment.BottomAlignLeft,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
