/*
 * Holds a set of non-negative indices as a list of Range values. Each added span is merged with
 * any stored span it overlaps or touches, so stored spans never overlap or adjoin; the list keeps
 * insertion order, not sorted order. Add, AddRange, CopyFrom, Clear and Remove each raise
 * RangeChanged once after their work, even when nothing changed. While handlers run, a
 * counter-based monitor marks the collection busy, and the reentrancy check at the start of each
 * mutation throws only when the collection is busy and more than one handler is subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.ThemesShared.Controls
{
  public class RangeCollection
      : ICollection<Range>
  {
    /// <summary>
    /// Counts nested BlockReentrancy scopes: Enter increments, Dispose decrements, and Busy holds
    /// while the count is above zero.
    /// </summary>
    private sealed class SimpleMonitor
        : IDisposable
    {
      public bool Busy
      {
        get
        {
          return _busyCount > 0;
        }
      }

      public void Dispose()
      {
        _busyCount--;
      }

      public void Enter()
      {
        ++_busyCount;
      }

      private int _busyCount;
    }

    public RangeCollection()
    {
      _items = new();
    }

    public RangeCollection(IEnumerable<Range> ranges)
        : this()
    {
      if (ranges == null)
        throw new ArgumentNullException(nameof(ranges));

      AddRange(ranges);
    }

    public event EventHandler RangeChanged;

    public void AddRange(IEnumerable<Range> ranges)
    {
      if (ranges == null)
        throw new ArgumentNullException(nameof(ranges));

      CheckReentrancy();

      // Every range is merged in before a single RangeChanged is raised, rather than one per
      // range.
      foreach (var index in ranges)
      {
        AddCore(index);
      }

      OnRangeChanged();
    }

    public void Add(Range newIndex)
    {
      CheckReentrancy();

      AddCore(newIndex);

      OnRangeChanged();
    }

    public void CopyFrom(RangeCollection ranges)
    {
      if (ranges == null)
        throw new ArgumentNullException(nameof(ranges));

      CheckReentrancy();

      // The finally still raises RangeChanged if adding fails partway, since the old contents were
      // already cleared.
      try
      {
        _items.Clear();

        foreach (var range in ranges)
        {
          AddCore(range);
        }
      }
      finally
      {
        OnRangeChanged();
      }
    }

    /// <summary>
    /// Scans the list once, absorbing every stored span the new one covers or can merge with, then
    /// appends the result. For example, with [1, 3] and [8, 9] stored, adding [4, 8] merges into
    /// [1, 8], then into [1, 9], leaving only [1, 9]. If a stored span already covers the new one,
    /// nothing changes.
    /// </summary>
    private void AddCore(Range newIndex)
    {
      var i = 0;

      while (i < _items.Count)
      {
        var range = _items[i];

        if (range.Contains(newIndex))
        {
          return;
        }

        if (newIndex.Contains(range))
        {
          // i is not advanced after a removal, because the next span has shifted into slot i.
          _items.RemoveAt(i);
        }
        else
        {
          var sumRange = range.TryMerge(newIndex);

          if (sumRange.HasValue)
          {
            _items.RemoveAt(i);
            newIndex = sumRange.Value;
          }
          else
          {
            ++i;
          }
        }
      }

      _items.Add(newIndex);
    }

    public void Add(int index)
    {
      Add(new Range(index, index));
    }

    public void Add(int startIndex, int endIndex)
    {
      Add(new Range(startIndex, endIndex));
    }

    public void Clear()
    {
      CheckReentrancy();

      while (_items.Count > 0)
        _items.RemoveAt(0);

      OnRangeChanged();
    }

    public bool Contains(Range item)
    {
      // True only when a single stored span covers the whole item; because stored spans never
      // adjoin, a query crossing a gap gives false.
      return _items.Any(c => c.Contains(item));
    }

    public bool Contains(int startIndex, int endIndex)
    {
      var range = new Range(startIndex, endIndex);
      return _items.Any(c => c.Contains(range));
    }

    public bool Contains(int index)
    {
      return Contains(index, index);
    }

    public void CopyTo(Range[] array, int arrayIndex)
    {
      _items.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Trims, deletes or splits each stored span that meets the removed one. For example, with [2,
    /// 9] stored, removing [4, 5] shrinks it to [2, 3] and appends [6, 9], which the loop later
    /// visits and leaves as is. RangeChanged fires even when nothing was removed, and the return
    /// value reports whether anything was.
    /// </summary>
    public bool Remove(Range indexToRemove)
    {
      CheckReentrancy();

      var count = 0;
      var removed = false;

      while (count < _items.Count)
      {
        var range = _items[count];

        // A span lying wholly inside the removed one is deleted, and count stays put because the
        // next span moves into its slot.
        if (indexToRemove.Contains(range))
        {
          removed = true;
          _items.RemoveAt(count);
        }
        else
        {
          // The removed span covers the start of this one; for example, removing [0, 3] from [2,
          // 8] leaves [4, 8].
          if (indexToRemove.StartIndex <= range.StartIndex && indexToRemove.EndIndex >= range.StartIndex)
          {
            removed = true;
            var newStartIndex = indexToRemove.EndIndex + 1;
            _items[count] = new(newStartIndex, range.EndIndex);
          }
          else if (indexToRemove.StartIndex <= range.EndIndex && indexToRemove.EndIndex >= range.EndIndex)
          {
            // The removed span covers the end; for example, removing [6, 9] from [2, 8] leaves [2,
            // 5].
            removed = true;
            var newEndIndex = indexToRemove.StartIndex - 1;
            _items[count] = new(range.StartIndex, newEndIndex);
          }
          else if (indexToRemove.StartIndex > range.StartIndex && indexToRemove.EndIndex < range.EndIndex)
          {
            // The removed span lies strictly inside this one: the left part stays in place and the
            // right part is appended.
            removed = true;
            _items[count] = new(range.StartIndex, indexToRemove.StartIndex - 1);
            _items.Add(new(indexToRemove.EndIndex + 1, range.EndIndex));
          }

          ++count;
        }
      }

      OnRangeChanged();

      return removed;
    }

    public bool Remove(int index)
    {
      return Remove(new Range(index, index));
    }

    public bool Remove(int startIndex, int endIndex)
    {
      return Remove(new Range(startIndex, endIndex));
    }

    /// <summary>
    /// Yields every index of every span in storage order, not sorted; stored [5, 6] then [1, 2]
    /// yields 5, 6, 1, 2.
    /// </summary>
    public IEnumerable<int> Enumerate()
    {
      using var enumerator = GetEnumerator();

      while (enumerator.MoveNext())
      {
        var range = enumerator.Current;

        for (int idx = range.StartIndex; idx <= range.EndIndex; ++idx)
        {
          yield return idx;
        }
      }
    }

    public IEnumerator<Range> GetEnumerator() => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    protected virtual void OnRangeChanged() => OnRangeChanged(e: EventArgs.Empty);

    protected virtual void OnRangeChanged(EventArgs e)
    {
      // With no handlers the monitor is never entered, so no busy state is set.
      if (RangeChanged == null)
        return;

      // The monitor stays busy until every handler returns; it is released by Dispose even if a
      // handler throws.
      using (BlockReentrancy())
      {
        var ev = RangeChanged;
        if (ev == null)
          return;

        ev(sender: this, e: e);
      }
    }

    protected IDisposable BlockReentrancy()
    {
      _monitor.Enter();
      return _monitor;
    }

    protected void CheckReentrancy()
    {
      // Throws only during a RangeChanged notification and only with more than one handler. A lone
      // handler may modify the collection, which raises a nested RangeChanged.
      if (_monitor.Busy)
      {
        if ((RangeChanged != null) && (RangeChanged.GetInvocationList().Length > 1))
          throw new InvalidOperationException("Reentrancy not allowed.");
      }
    }

    /// <summary>
    /// Joins each Range's text, giving for example "[1, 3], [5, 5]".
    /// </summary>
    public override string ToString() => string.Join(", ", this);

    private readonly List<Range> _items;
    private readonly SimpleMonitor _monitor = new();

    public int Count => _items.Count;

    public bool IsReadOnly => false;
  }
}
