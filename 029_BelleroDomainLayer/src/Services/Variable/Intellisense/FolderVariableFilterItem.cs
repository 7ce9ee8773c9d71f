/*
 * Resolves a variable inside the folder chosen by the previous filter. A token is looked up by
 * name in that folder, and an empty token lists the folder's showable variables.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Variable;

namespace Bellero.DomainLayer.Services.Variable.Intellisense
{
  public class FolderVariableFilterItem : VariableFilterItem
  {
    private readonly IVariableService _service;

    public FolderVariableFilterItem( IVariableService service )
      : base(service)
    {
      _service = service;
    }

    public override IEnumerable<object> GetItem( string token, IFilterItem filter )
    {
      if ( !string.IsNullOrEmpty( token ) )
      {
        token = VariableService.GetDefaultArrayPath( token, 0 );
        var parentFolder = ( filter.GetCache() as IEnumerable<IVariableFolder> )?.FirstOrDefault();
        // When the previous step yields no folder, the cache is emptied.
        if ( parentFolder != null )
        {
          // A found parent variable, arrays included, leads to a child filter; any other leads to
          // a property filter.
          IVariable variable = _service.FindByName( token, parentFolder.ID );
          if ( variable != null )
          {
            cache = new List<IVariable>() { variable };
            SetNextFilter( variable.IsParent );
          }
          else
          {
            cache = new List<IVariable>();
          }
        }
        else
        {
          cache = new List<IVariable>();
        }
      }
      else
      {
        var parentFolder = ( filter.GetCache() as IEnumerable<IVariableFolder> )?.FirstOrDefault();
        // Without a previous folder the cache keeps its earlier content, which at first is every
        // showable variable from the base constructor.
        if ( parentFolder != null )
        {
          cache = _service.GetVariablesFromFolder( parentFolder.ID ).Where( CanShowVariable );
        }
      }
      return cache ?? Enumerable.Empty<object>();
    }
  }
}
