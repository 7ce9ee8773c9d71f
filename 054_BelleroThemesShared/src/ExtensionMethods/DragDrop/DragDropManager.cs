using System;
using System.Windows;

namespace Bellero.ThemesShared.ExtensionMethods.DragDrop
{
    /// <summary>
    /// Starts the drag-and-drop operations of the editors and tells listeners when one has ended (dropped or cancelled).
    /// </summary>
    public static class DragDropManager
    {
        /// <summary>Raised after a drag started by <see cref="DoDragDrop"/> has ended.</summary>
        public static event EventHandler DragDropCompleted;

        /// <summary>Runs the drag of <paramref name="data"/> from <paramref name="source"/>; returns when it ends.</summary>
        public static DragDropEffects DoDragDrop(object source, object data, DragDropEffects allowedEffects)
        {
            try
            {
                return System.Windows.DragDrop.DoDragDrop((DependencyObject)source, data, allowedEffects);
            }
            finally
            {
                DragDropCompleted?.Invoke(source, EventArgs.Empty);
            }
        }
    }
}
