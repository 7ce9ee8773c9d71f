/*
 * Holds one shared list of type items, one per VariableTypes value other than Undeclared.
 */
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Bellero.Infrastructure.Helpers
{
  public static class VariableTypeItemList
  {
    /// <summary>
    /// Built once at type initialization, with each item named by its enum name.
    /// </summary>
    public static ObservableCollection<IVariableTypeItem> Types = 
      new ObservableCollection<IVariableTypeItem>(Enum.GetValues(typeof(VariableTypes))
        .OfType<VariableTypes>().Where(x => x != VariableTypes.Undeclared)
        .Select(x => VariableTypeItem.Factory(x, x.ToString())).ToObservableCollection());
  }
}
