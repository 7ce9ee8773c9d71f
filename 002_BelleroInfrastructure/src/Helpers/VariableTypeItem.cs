/*
 * Pairs a VariableTypes value with a display name and an optional type name, and defines equality,
 * hashing and text so items can be matched in lists and bindings.
 */
using System;
using Bellero.DomainLayer.Interface;
using Bellero.Infrastructure.Interfaces.Variables;

namespace Bellero.Infrastructure.Helpers
{
  [Serializable]
  public class VariableTypeItem : IVariableTypeItem
  {
    public VariableTypeItem(VariableTypes variableType, string name, string variableTypeName = null)
    {
      VariableType = variableType;
      Name = name;
      VariableTypeName = variableTypeName;
    }

    public string Name { get; private set; }

    public VariableTypes VariableType { get; private set; }

    public string VariableTypeName { get; private set; }

    /// <summary>
    /// Static factory method.
    /// </summary>
    public static IVariableTypeItem Factory(VariableTypes variableType, string name, string variableTypeName = null)
    {
      return new  VariableTypeItem(variableType, name, variableTypeName);
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      var rhs = obj as VariableTypeItem;
      if (rhs == null)
      {
        return false;
      }

      // The right-hand item's type decides the rule: Undeclared items match by name, others by
      // type alone, so (Int, "a") equals (Int, "b"); VariableTypeName is never compared.
      if (rhs.VariableType == VariableTypes.Undeclared)
      {
        return Name == rhs.Name;
      }
      else
      {
        return VariableType == rhs.VariableType;
      }
    }

    public override int GetHashCode()
    {
      return (int) VariableType;
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
