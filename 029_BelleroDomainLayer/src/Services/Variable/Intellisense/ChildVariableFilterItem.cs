/*
 * Drills from a variable into its members for intellisense, working from the cache of the previous
 * filter in the chain. A non-empty token is resolved as a member of the nearest showable ancestor
 * of the previous result. An empty token expands the previous variable or reuses a previous child
 * filter's list. UpdateCache fills the cache and, through SetNextFilter, decides whether another
 * child filter or a property filter follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Variable;

namespace Bellero.DomainLayer.Services.Variable.Intellisense
{
  public class ChildVariableFilterItem : VariableFilterItem
  {
    private readonly IVariableService _service;
    public ChildVariableFilterItem( IVariableService service )
      : base( service )
    {
      _service = service;
    }

    public override IEnumerable<string> GetFilterItem( string searchTerm )
    {
      // Suggests the last dot-separated segment of each cached name, matched anywhere in it
      // case-insensitively, unlike the base class's prefix match.
      return cache.Select( x => x.Name.Split( '.' ).LastOrDefault() ).Where( x => x.IndexOf( searchTerm, StringComparison.CurrentCultureIgnoreCase ) != -1 );
    }

    public override IEnumerable<object> GetItem(
      string token,
      IFilterItem filter )
    {
      var previousCache = filter.GetCache() as IEnumerable<IVariable>;
      var isChildFilter = filter is ChildVariableFilterItem;
      if ( previousCache != null )
      {
        if ( !string.IsNullOrEmpty( token ) )
        {
          token = VariableService.GetDefaultArrayPath( token, 0 );
          IVariable previousParent = previousCache.FirstOrDefault()?.Parent as IVariable;
          // After a child filter the cached items are members, so their parent is walked up to the
          // first showable ancestor. Otherwise the previous item itself is the parent.
          IVariable parentVariable = previousParent != null && isChildFilter ? GetParent( previousParent ) : previousCache.FirstOrDefault();
          if ( parentVariable != null && parentVariable.IsParent )
          {
            string name = parentVariable.FullName + "." + token;
            IVariable currentVariable = _service.FindByName( name );
            UpdateCache(currentVariable);
          }
          else
          {
            UpdateCache( parentVariable );
          }
        }
        else if ( isChildFilter )
        {
          cache = previousCache;
          NextItems = filter.NextItems;
        }
        else
        {
          var currentVariable = previousCache.FirstOrDefault();
          UpdateCache( currentVariable );
        }
      }

      // Applies the visibility rules to whichever branch ran, so hidden intermediate members are
      // dropped here.
      cache = cache?.Where( CanShowVariable );
      return cache ?? Enumerable.Empty<object>();
    }

    /// <summary>
    /// True for direct children, and for deeper descendants whose own parent cannot be shown, so
    /// members behind a hidden level surface as if direct.
    /// </summary>
    private bool CanShowChildVariable( IVariable variable, IVariable parent )
    {
      // can always show variable's direct children
      return Equals( variable.Parent, parent ) || !CanShowVariable( (IVariable)variable.Parent );
    }

    /// <summary>
    /// Yields the variable, then descends through members, stopping below any non-root node that
    /// CanShowVariable accepts. Example: parent P with a hidden member A whose child is C gives P,
    /// A, C. GetAllChild drops P, and the visibility filter then drops A and keeps C if it is
    /// showable.
    /// </summary>
    private IEnumerable<IVariable> FlattenChild( IVariable variable, bool skipCheck = true )
    {
      yield return variable;
      if ( variable.Children == null )
      {
        yield break;
      }

      if ( !skipCheck && CanShowVariable( variable ) )
      {
        yield break;
      }

      foreach ( var child in variable.Children.SelectMany( x => FlattenChild( x, false ) ) )
      {
        yield return child;
      }
    }

    private IEnumerable<IVariable> GetAllChild( IVariable parent )
    {
      return FlattenChild( parent ).Skip( 1 ) ??
             new List<IVariable>().AsReadOnly();
    }

    /// <summary>
    /// Returns the variable itself or its nearest showable ancestor, or the topmost ancestor when
    /// none is showable.
    /// </summary>
    private IVariable GetParent( IVariable parentVariable )
    {
      // base case show the variable
      if ( CanShowVariable( parentVariable ) )
      {
        return parentVariable;
      }

      var parentOfParent = parentVariable.Parent as IVariable;

      // no parent dont show
      if ( parentOfParent == null )
      {
        return parentVariable;
      }

      // go up one level;
      return GetParent( parentOfParent );
    }

    private void UpdateCache( IVariable variable )
    {
      // A null variable or a root array clears the cache and leaves NextItems unchanged.
      if ( variable == null || IsRootArray( variable ) )
      {
        cache = new List<IVariable>();
        return;
      }

      if ( variable.IsParent )
      {
        // can always show variable's direct children
        cache = GetAllChild( variable ).Where( x => CanShowChildVariable( x, variable ) );
        SetNextFilter(true);
      }
      else
      {
        cache = new List<IVariable> { variable };
        SetNextFilter(false);
      }
    }
  }
}
