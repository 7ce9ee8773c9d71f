/*
 * Draws a preview of a line-end cap for an enum item: a 25 by 15 border open on its left side,
 * which may hold a small black square marking the line end. SelectStrokeCap chooses the shape from
 * the item's display text. Each call builds new elements, because a WPF element can have only one
 * parent and so cannot be shared between items. ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class StrokeCapConverter : IValueConverter
    {
        /// <summary>
        ///     Gets called when the view is created. This is usually when the ViewModel property value is set.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as IEnumValueItem;
            if (item != null)
            {
                return SelectStrokeCap(item.DisplayText);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        ///     Select a stroke cap based on the string value.
        /// </summary>
        private object SelectStrokeCap(string stroke)
        {
            var border = CreateBorder();
            var rect = CreateRectangle();

            // Unrecognized text returns the bare border with no child.
            switch (stroke)
            {
                case "Square":
                    border.Child = rect;
                    break;

                case "Round":
                    // Only the right-hand corners are rounded, with radius 5, so the open left
                    // side stays square.
                    border.CornerRadius = new CornerRadius(0, 5, 5, 0);
                    border.Child = rect;
                    break;

                case "Flat":
                    // The negative right margin pushes the square 2 units past the border's right
                    // edge, and the top margin nudges it down.
                    rect.Margin = new Thickness(0, 2, -2, 0);
                    rect.HorizontalAlignment = HorizontalAlignment.Right;
                    border.Child = rect;
                    break;
            }
            return border;
        }

        /// <summary>
        ///     Create new Stroke cap border.
        /// </summary>
        private static Border CreateBorder()
        {
            // Thickness (0,1,1,1) draws only the top, right and bottom edges.
            var border = new Border
            {
                Width = 25,
                Height = 15,
                BorderBrush = new SolidColorBrush(Colors.Black),
                BorderThickness = new Thickness(0, 1, 1, 1)
            };

            return border;
        }

        /// <summary>
        ///     Create line end.
        /// </summary>
        private static Rectangle CreateRectangle()
        {
            var rect = new Rectangle
            {
                Height = 4,
                Width = 4,
                Fill = new SolidColorBrush(Colors.Black),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(1, 1, 1, 1),
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            return rect;
        }
    }
}
