/*
 * Carries the dragged object and a start point for the tool chest's bubbling drag-drop-begin
 * routed event.
 */
using System;
using Bellero.Modules.ScreenDesign.ViewModels;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Views
{
    public class DragDropBeginEventArgs : RoutedEventArgs
    {
        public DragDropBeginEventArgs(object data, Point position)
        {
            // Null data is rejected with ArgumentNullException.
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Position = position;
        }

        public object Data { get; }

        public Point Position { get; }
    }
}
