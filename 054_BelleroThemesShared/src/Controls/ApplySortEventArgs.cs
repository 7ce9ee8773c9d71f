/*
 * Event data for a sort request: a required field name, an optional direction, and the Handled
 * flag inherited from HandledEventArgs.
 */
using System;
using System.ComponentModel;

namespace Bellero.ThemesShared.Controls
{
  public class ApplySortEventArgs : HandledEventArgs
  {
    public string FieldName { get; }

    public ListSortDirection? SortDirection { get; }

    public ApplySortEventArgs(string fieldName, ListSortDirection? direction)
    {
      FieldName = fieldName ?? throw new ArgumentNullException(nameof(fieldName));

      SortDirection = direction;
    }
  }
}
