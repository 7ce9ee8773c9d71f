/*
 * Base intellisense filter for variables outside folders, and the source of the visibility rules
 * its subclasses share. The constructor caches every showable variable. GetItem narrows the cache
 * to a token's variable and picks the next filters. CanShowVariable decides which variables, array
 * elements and struct members may appear, and SetNextFilter chains a child filter for parents or a
 * property filter otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Variable.Intellisense
{
  public class VariableFilterItem : IFilterItem
  {
    protected IEnumerable<IVariable> cache;
    private readonly IVariableService _service;
    public VariableFilterItem( IVariableService service )
    {
      _service = service;
      // The query is deferred, so visibility is evaluated each time the cache is enumerated.
      cache = _service.Variables.Where( CanShowVariable );
    }

    public virtual IEnumerable<string> GetFilterItem( string searchTerm )
    {
      // Only top-level names, those without a dot, are suggested, matched by case-insensitive
      // prefix.
      return
        cache.Where( x => x.Name.StartsWith( searchTerm, StringComparison.CurrentCultureIgnoreCase ) && x.Name.IndexOf( ".", StringComparison.CurrentCulture ) == -1 )
          .Select( x => x.Name );
    }

    public IEnumerable<IFilterItem> NextItems { get; set; }

    public virtual IEnumerable<object> GetItem( string token, IFilterItem filter )
    {
      VariablePropertyFilterHelper helper = new VariablePropertyFilterHelper();
      if ( !string.IsNullOrEmpty( token ) )
      {
        token = VariableService.GetDefaultArrayPath( token, 0 );
        IVariable currentVariable = _service.GetVariableByName( token );
        if ( currentVariable != null )
        {
          cache = new List<IVariable> { currentVariable };
          // Arrays are treated as leaves here, so a parent array leads to the property filter.
          SetNextFilter( currentVariable.IsParent && !currentVariable.IsArray );
        }
        else
        {
          // An unknown token keeps only cached variables with exactly that name and offers both
          // child and property filters next.
          cache = cache.Where( x => x.Name.Equals( token, StringComparison.CurrentCulture ) );
          NextItems = new List<IFilterItem>()
          {
            new ChildVariableFilterItem(_service),
            new PropertyFilterItem(helper)
          };
        }
      }
      // Each call chains onto the previous cache, so the folder condition and any name filters
      // accumulate over calls.
      return cache = cache.Where( x => x.FolderId == 0 );

    }

    public bool HasItem( string token, IFilterItem filter )
    {
      return GetItem( token, filter ).Any();
    }

    public object GetCache()
    {
      return cache;
    }

    /// <summary>
    /// Example: a valid, non-struct variable with no parent is shown, while a member whose parent
    /// is neither an array nor a struct is hidden.
    /// </summary>
    protected bool CanShowVariable( IVariable variable )
    {
      // always filter invalid names
      if ( !variable.IsValidName )
      {
        return false;
      }

      // don't allow arrays but can show the root array
      if ( IsArray( variable ) && !variable.IsArray && !IsRootArray( variable ) )
      {
        return false;
      }

      // don't allow structs without children
      if ( IsStruct( variable ) )
      {
        if ( variable.Children == null || !variable.Children.Any() )
        {
          return false;
        }
      }

      // can show any child that is in an array or struct and can show a variable with no parent
      return variable.Parent != null && ( IsArray( (IVariable)variable.Parent ) || IsStruct( (IVariable)variable.Parent ) ) ||
             variable.Parent == null;
    }

    protected bool IsRootArray( IVariable variable )
    {
      return IsArrayInternal( variable ) && variable.Parent == null;
    }

    private bool IsArray( IVariable variable )
    {
      return IsArrayInternal( variable ) || variable.IsArray;
    }

    private bool IsArrayInternal( IVariable variable )
    {
      return variable != null && variable.UdtType != null && variable.UdtType.VarTypeName == UdtTypes.Array;
    }

    private bool IsStruct( IVariable variable )
    {
      return variable != null && variable.UdtType != null && variable.UdtType.VarTypeName == UdtTypes.Structure;
    }

    /// <summary>
    /// Each call replaces NextItems with a single new filter.
    /// </summary>
    protected void SetNextFilter( bool isParent )
    {
      VariablePropertyFilterHelper helper = new VariablePropertyFilterHelper();
      if (isParent)
      {
        NextItems = new List<IFilterItem>()
        {
          new ChildVariableFilterItem( _service )
        };
      }
      else
      {
        NextItems = new List<IFilterItem>()
        {
          new PropertyFilterItem(helper)
        };
      }
    }
  }
}
