using System.Windows;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Routed event data for reordering a list item; all values are fixed at construction.
    /// </summary>
    public class ItemMovingEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// List index of the source item
        /// </summary>
        public int SourceIndex { get; }

        /// <summary>
        /// List index of the target item
        /// </summary>
        public int TargetIndex { get; }

        /// <summary>
        /// True if re-ordering has been canceled
        /// by another event handler
        /// </summary>
        public bool Canceled { get; }

        public ItemMovingEventArgs(int sourceIndex, int targetIndex, bool canceled)
        {
            SourceIndex = sourceIndex;
            TargetIndex = targetIndex;
            Canceled = canceled;
        }
    }
}
