/*
 * Holds the data items selected in a TreeGridView and mirrors every insert, remove, replace and
 * clear into the item's IsSelected flag, when it implements ISelectable, and into the view's
 * SelectedRanges of indices into its Items. Select is the path for selecting by item container: it
 * raises SelectionByUser for the duration, records the container's index for top-level rows and
 * marks the container itself when the data item has no IsSelected to set.
 */
namespace Bellero.ThemesShared.Controls;

using System;
using System.Collections.ObjectModel;
using Shared.Extensions;

public class SelectedItemsCollection : ObservableCollection<object>
{
    private readonly TreeGridView _treeGridView;

    public SelectedItemsCollection(TreeGridView treeGridView)
    {
        _treeGridView = treeGridView;
    }

    public RangeCollection SelectedRanges => _treeGridView.SelectedRanges;

    private bool UpdateIsSelected(object item, bool selected)
    {
        if (item is ISelectable selectableObject)
        {
            selectableObject.IsSelected = selected;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Items not found in the view's Items change no range, so selections in child rows leave
    /// SelectedRanges untouched on this path.
    /// </summary>
    private void UpdateSelectedIndices(object item, bool add)
    {
        int i = _treeGridView.Items.IndexOf(item);

        if (i < 0)
        {
            return;
        }

        if (add)
        {
            SelectedRanges.Add(i);
            return;
        }

        SelectedRanges.Remove(i);
    }

    internal void Select(TreeGridViewItem treeGridViewItem)
    {
        if (treeGridViewItem == null)
        {
            throw new ArgumentNullException(nameof(treeGridViewItem));
        }

        var item = treeGridViewItem.DataContext;
        if (item == null)
        {
            return;
        }

        try
        {
            _treeGridView.SelectionByUser = true;

            // Only top-level containers have their index recorded; deeper rows are added without a
            // range entry.
            if (treeGridViewItem.Level == 0)
            {
                var index = treeGridViewItem.Index;

                if (index >= 0)
                {
                    SelectedRanges.Add(index);
                }
            }

            if (!UpdateIsSelected(item, true))
            {
                treeGridViewItem.IsSelected = true;
            }

            // Calls the base insert directly so the override does not set IsSelected or look up
            // the index a second time.
            base.InsertItem(Count, item);
        }
        finally
        {
            _treeGridView.SelectionByUser = false;
        }
    }

    protected override void InsertItem(int index, object item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        UpdateIsSelected(item, true);
        UpdateSelectedIndices(item, true);
        base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        UpdateIsSelected(item, false);
        UpdateSelectedIndices(item, false);
        base.RemoveItem(index);
    }

    protected override void SetItem(int index, object item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        UpdateIsSelected(this[index], false);
        UpdateSelectedIndices(this[index], false);
        UpdateIsSelected(item, true);
        UpdateSelectedIndices(item, true);
        base.SetItem(index, item);
    }

    protected override void ClearItems()
    {
        // Ranges are cleared wholesale rather than item by item, which also drops indices recorded
        // for items not in this collection.
        Items.ForEach(i => UpdateIsSelected(i, false));
        SelectedRanges.Clear();
        base.ClearItems();
    }
}
