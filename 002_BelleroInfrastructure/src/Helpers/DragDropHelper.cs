/*
 * Starts a WPF drag-and-drop operation and swallows a COMException only when it carries the single
 * error code compared below. Any other COM error is rethrown.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace Bellero.Infrastructure.Helpers
{
    public static class DragDropHelper
    {
        public static void DoDragDrop(DependencyObject dragSource, object data, DragDropEffects allowedEffects)
        {
            try
            {
                DragDrop.DoDragDrop(dragSource, data, allowedEffects);
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode != -2147467259)
                {
                    throw;
                }
            }
        }
    }
}
