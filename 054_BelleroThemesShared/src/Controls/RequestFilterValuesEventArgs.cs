/*
 * Event data naming a field; a handler may set FilterValues to a task that produces that field's
 * values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Bellero.ThemesShared.Controls
{
  public class RequestFilterValuesEventArgs : EventArgs
  {
    public string FieldName { get; }

    public Task<ICollection<object>> FilterValues { get; set; }

    public RequestFilterValuesEventArgs(string fieldName)
    {
      FieldName = fieldName ?? throw new ArgumentNullException(nameof(fieldName));
    }
  }
}
