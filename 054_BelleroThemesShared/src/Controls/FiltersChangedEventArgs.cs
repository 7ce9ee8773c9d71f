/*
 * Event data with no fields of its own; handlers use only the inherited Handled flag.
 */
using System.ComponentModel;

namespace Bellero.ThemesShared.Controls
{
  public class FiltersChangedEventArgs : HandledEventArgs
  {
    public FiltersChangedEventArgs()
    {
    }
  }
}
