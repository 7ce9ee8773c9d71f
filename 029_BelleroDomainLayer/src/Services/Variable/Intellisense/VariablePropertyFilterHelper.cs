/*
 * Decides which properties intellisense offers for a variable. Containers get none, and BOOL,
 * ANALOG and STRING variables get no Min or Max. Other variables get whatever the base
 * FilterHelper allows, and objects that are not variables show everything.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Variable.Intellisense
{
  public class VariablePropertyFilterHelper : FilterHelper
  {
    /// <summary>
    /// The set's default comparer matches property names case-sensitively.
    /// </summary>
    private readonly HashSet<string> wordExcludeCollection = new HashSet<string> { "Min", "Max" };

    public override bool CanShowProperty( IPropertyObject obj, IProperty property )
    {
      IVariable currentVariable = obj as IVariable;

      // not a variable then say yes
      if ( currentVariable == null )
      {
        return true;
      }

      if ( IsParent( currentVariable ) )
      {
        return false;
      }

      if ( wordExcludeCollection.Contains( property.Name ) )
      {
        if ( currentVariable.DataType == VariableTypes.BOOL.ToString() ||
             currentVariable.DataType == VariableTypes.ANALOG.ToString() ||
             currentVariable.DataType == VariableTypes.STRING.ToString() )
        {
          return false;
        }

        return base.CanShowProperty( obj, property );
      }

      return base.CanShowProperty( obj, property );
    }

    private bool IsParent( IVariable variable )
    {
      // A variable counts as a container when flagged as parent or array, or when it has any
      // children.
      return variable.IsParent || ( variable.Children != null && variable.Children.Any() ) || variable.IsArray;
    }
  }
}
