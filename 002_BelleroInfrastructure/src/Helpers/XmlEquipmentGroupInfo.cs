/*
 * Static state for child items and a group-added flag, shared by every caller.
 */
using System.Collections.ObjectModel;
using Bellero.Utilities;

namespace Bellero.Infrastructure.Helpers
{
  [CoverageExclude]
  public static class XmlEquipmentGroupInfo
  {
    public static ObservableCollection<object> ChildItems { get; set; }

    public static bool IsGroupAdded { get; set; }
  }
}
