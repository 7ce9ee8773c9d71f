/*
 * Holds the columns of a TreeGridView and accepts only TreeGridViewColumn instances, keeping each
 * column's owner link and index fields in step with inserts, removals, replacements and moves.
 * Beside the visible order it keeps a list in insertion order and a cache of the user's chosen
 * order. Moves triggered by visibility change only the visible order, so UpdateVisibilityIndex can
 * send a hidden column to the end and return it to its cached slot when shown. Also defines the
 * TreeGridView routed commands, two of which carry a key gesture.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Bellero.Shared;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// The typed indexer and enumerator cast each item to TreeGridViewColumn; the casts hold
    /// because insert and replace reject other types.
    /// </summary>
    public class TreeGridViewColumnCollection : GridViewColumnCollection
    {
        public TreeGridView Owner { get; }

        public new TreeGridViewColumn this[int index] => (TreeGridViewColumn) base[index];
        /// <summary>
        /// Columns in insertion order; moves leave it untouched, so GetColumnByActualIndex answers
        /// by insertion position.
        /// </summary>
        private readonly List<TreeGridViewColumn> _columnsByActualIndex = new List<TreeGridViewColumn>();
        /// <summary>
        /// Order chosen by the user: manual moves update it and visibility moves do not, so a
        /// column shown again knows where to return.
        /// </summary>
        private readonly ObservableCollection<TreeGridViewColumn> _columnVisibilityCache = new ObservableCollection<TreeGridViewColumn>();
        /// <summary>
        /// True only while UpdateVisibilityIndex is moving a column; it lets MoveItem bypass the
        /// fixed-column guard and leave the cache alone.
        /// </summary>
        private bool _rearrangeByVisibility;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeGridViewColumnCollection" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <exception cref="ArgumentNullException">owner</exception>
        public TreeGridViewColumnCollection(TreeGridView owner)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        internal TreeGridViewColumn GetColumnByActualIndex(int index) => _columnsByActualIndex[index];

        /// <summary>
        /// Inserts the specified <see cref="T:System.Windows.Controls.GridViewColumn" /> item at the specified index.
        /// </summary>
        protected override void InsertItem(int index, GridViewColumn column)
        {
            // Any other column type throws NotSupportedException, so nothing is added.
            var treeGridViewColumn = CheckColumnType(column);
            if (treeGridViewColumn == null)
            {
                return;
            }

            base.InsertItem(index, column);

            treeGridViewColumn.OwnerCollection = this;
            // Both lists take the column at the same position as the visible list, then Index and
            // ActualIndex are renumbered from the insertion point onward.
            _columnsByActualIndex.Insert(index, treeGridViewColumn);
            _columnVisibilityCache.Insert(index, treeGridViewColumn);
            UpdateIndices(index);
        }

        /// <summary>
        /// Removes the <see cref="T:System.Windows.Controls.GridViewColumn" /> item at the specified index.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // The lists are updated by reference before the base removal shifts later columns;
            // renumbering then starts at the vacated index.
            var removedColumn = this[index];
            removedColumn.OwnerCollection = null;
            _columnsByActualIndex.Remove(removedColumn);
            _columnVisibilityCache.Remove(removedColumn);

            base.RemoveItem(index);

            UpdateIndices(index);
        }

        private void UpdateIndices(int start)
        {
            for (var i = start; i < Count; i++)
            {
                this[i].Index = i;
                this[i].ActualIndex = i;
            }
        }

        /// <summary>
        /// Moves the <see cref="T:System.Windows.Controls.GridViewColumn" /> item at the specified old index to the specified new index.
        /// </summary>
        protected override void MoveItem(int oldIndex, int newIndex)
        {
            // Columns before AllowReorderFromIndex are fixed. Only a move caused by visibility may
            // take such a column out of that range, and bring it back to its slot when shown.
            var firstCanMove = Owner.AllowReorderFromIndex;

            // just in case
            if ((newIndex < firstCanMove || oldIndex < firstCanMove) && !_rearrangeByVisibility)
            {
                // A blocked move is dropped silently: with AllowReorderFromIndex 1, a manual move
                // from 2 to 0 does nothing, but hiding column 0 still moves it to the end.
                return;
            }

            base.MoveItem(oldIndex, newIndex);

            if (_rearrangeByVisibility == false) // change order only for manual move
            {
                _columnVisibilityCache.Move(oldIndex, newIndex);
            }

            // Only Index follows the move; ActualIndex keeps the value from the last insert or
            // removal.
            for (var i = Math.Min(oldIndex, newIndex); i < Count; i++)
            {
                this[i].Index = i;
            }
        }

        /// <inheritdoc />
        public new IEnumerator<TreeGridViewColumn> GetEnumerator()
        {
            foreach (GridViewColumn item in Items)
            {
                yield return (TreeGridViewColumn) item;
            }
        }

        /// <summary>
        /// Sets the item at the specified index.
        /// </summary>
        protected override void SetItem(int index, GridViewColumn column)
        {
            // The replaced column is detached first; the new one takes over its index and its slot
            // in the visibility cache.
            this[index].OwnerCollection = null;
            var treeGridViewColumn = CheckColumnType(column);
            if (treeGridViewColumn == null)
            {
                return;
            }

            treeGridViewColumn.OwnerCollection = this;
            treeGridViewColumn.Index = index;
            treeGridViewColumn.ActualIndex = index;
            _columnVisibilityCache.RemoveAt(index);
            _columnVisibilityCache.Insert(index, treeGridViewColumn);

            base.SetItem(index, column);
        }

        /// <summary>
        /// Clears the items.
        /// </summary>
        protected override void ClearItems()
        {
            // Every column is detached through the typed enumerator before the lists and base
            // items are cleared.
            foreach (var item in this)
            {
                item.OwnerCollection = null;
            }

            _columnVisibilityCache.Clear();
            _columnsByActualIndex.Clear();

            base.ClearItems();
        }

        private static TreeGridViewColumn CheckColumnType(GridViewColumn column)
        {
            if (column is TreeGridViewColumn treeColumn)
            {
                return treeColumn;
            }

            throw new NotSupportedException("Column must be of type TreeGridViewColumn.");
        }

        internal void UpdateVisibilityIndex(TreeGridViewColumn treeGridViewColumn)
        {
            try
            {
                _rearrangeByVisibility = true;

                // Example: with columns A, B, C, hiding A moves it to index 2, giving B, C, A,
                // while the cache stays A, B, C; showing A again finds index 0 there and moves it
                // back.
                var desiredIndex = treeGridViewColumn.IsVisible
                    ? _columnVisibilityCache.IndexOf(treeGridViewColumn)
                    : Count - 1;
                var currentIndex = IndexOf(treeGridViewColumn);
                Move(currentIndex, desiredIndex);
            }
            finally
            {
                // Reset in finally so that a failing move does not leave later manual moves
                // treated as visibility moves.
                _rearrangeByVisibility = false;
            }
        }
    }

    // Summary:
    //     Defines commands that are raised by TreeGridView when the user interacts with
    //     the control.
    public static class TreeGridViewCommands
    {
        #region Commands

        /// <summary>
        /// Builds a key gesture, adding modifiers only when some are given, and wraps it in a
        /// routed command.
        /// </summary>
        private static ICommand CreateCommand(Key key, ModifierKeys modifierKeys = ModifierKeys.None)
        {
            return CreateCommand((modifierKeys == ModifierKeys.None)
                ? new KeyGesture(key)
                : new KeyGesture(key, modifierKeys));
        }
        /// <summary>
        /// Called with no gestures, it returns a command without any key gesture.
        /// </summary>
        private static ICommand CreateCommand(params InputGesture[] inputGestures)
        {
            var command = new RoutedCommand();
            if (inputGestures != null && inputGestures.Length > 0)
            {
                command.InputGestures.AddRange(inputGestures);
            }

            return command;
        }

        /// <summary>
        /// Return applies the filter and Escape closes it; the other commands carry no gesture.
        /// </summary>
        public static readonly ICommand ApplyFilter = CreateCommand(Key.Return);

        public static readonly ICommand ClearFilterSearchText = CreateCommand();

        public static readonly ICommand CloseFilter = CreateCommand(Key.Escape);

        public static readonly ICommand FilterSelection = CreateCommand();

        public static readonly ICommand ClearFilters = CreateCommand();

        public static readonly ICommand SortColumn = CreateCommand();

        #endregion
    }
}
