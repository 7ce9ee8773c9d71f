/*
 * Compares binding source key pairs by Id and by Name parsed as ScreenDesignItemType, for use as a
 * dictionary or set comparer.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.Binding;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.Binding.GraphicObject
{
  public class GraphicPairCollectionComparer : IEqualityComparer<BindingSourceKeyValuePair>
  {
    public bool Equals(BindingSourceKeyValuePair x, BindingSourceKeyValuePair y)
    {
      // A null on either side, including both, is unequal. Pairs with equal Id match only when
      // both names parse to the same type other than Invalid.
      if (x != null && y != null && x.Id == y.Id)
      {
        ScreenDesignItemType enumX;
        ScreenDesignItemType enumY;
        // A name that fails to parse leaves the enum's default value.
        System.Enum.TryParse(x.Name, out enumX);
        System.Enum.TryParse(y.Name, out enumY);
        if (enumX == enumY && enumX != ScreenDesignItemType.Invalid && enumY != ScreenDesignItemType.Invalid)
        {
          return true;
        }
      }
      return false;
    }

    public int GetHashCode(BindingSourceKeyValuePair obj)
    {
      // The hash uses the parsed type, as Equals does, so names that parse alike hash alike.
      System.Enum.TryParse(obj.Name, out ScreenDesignItemType type);
      return obj.Id ^ type.GetHashCode();
    }

  }
}
