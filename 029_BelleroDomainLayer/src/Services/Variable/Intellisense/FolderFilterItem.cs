/*
 * Resolves folder path segments for intellisense. GetItem reads the first folder cached by a
 * preceding folder filter. A token is looked up under that folder or at the top level. An empty
 * token lists the folder's valid subfolders or, without one, all valid top-level folders.
 * NextItems then points to another folder filter when any cached folder has subfolders, and to a
 * folder-variable filter after it either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Variable;

namespace Bellero.DomainLayer.Services.Variable.Intellisense
{
  public class FolderFilterItem : IFilterItem
  {
    private readonly IVariableService _service;
    private IEnumerable<IVariableFolder> cache;
    public FolderFilterItem( IVariableService service )
    {
      _service = service;
    }

    public IEnumerable<string> GetFilterItem( string searchTerm )
    {
      // Needs a prior GetItem call, which sets cache, and matches name prefixes
      // case-insensitively.
      return cache.Where( x => x.Name.StartsWith( searchTerm, StringComparison.CurrentCultureIgnoreCase ) )
        .Select( x => x.Name );
    }

    public IEnumerable<object> GetItem( string token, IFilterItem filter )
    {
      cache = new List<IVariableFolder>();
      VariablePropertyFilterHelper helper = new VariablePropertyFilterHelper();
      if ( !string.IsNullOrEmpty( token ) )
      {
        // Zero stands for the top level. It is used when the previous filter is not a folder
        // filter or has no folder cached.
        int parentID = 0;
        IVariableFolder prvFolder = GetPrvFolder( filter );
        if ( prvFolder != null )
        {
          parentID = prvFolder.ID;
        }

        IVariableFolder currentFolder = _service.QueryProvider.GetFolderByName(token, parentID);
        // An unknown or invalid folder name leaves the cache empty.
        if ( currentFolder != null && currentFolder.IsValidName )
        {
          cache = new List<IVariableFolder> { currentFolder };
        }
      }
      else
      {
        IVariableFolder prvFolder = GetPrvFolder(filter);
        if ( prvFolder != null && prvFolder.IsValidName )
        {
          cache = GetChildFolder( prvFolder );
        }
        else
        {
          setTopLevelFolders();
        }
      }


      // Variable can be showned by child as well .VariableName
      bool shouldIncludeChild = cache.Any( x => GetChildFolder( x ).Any() );
      if ( shouldIncludeChild )
      {
        // The nested folder filter still ends in a folder-variable filter, so the chain can run
        // folder, subfolder, then variable.
        NextItems = new List<IFilterItem>()
        {
          new FolderFilterItem( _service )
          {
            NextItems = new List<IFilterItem>() { new FolderVariableFilterItem( _service ) }
          }

        };
      }
      else
      {
        NextItems = new List<IFilterItem>() { new FolderVariableFilterItem( _service ) };
      }

      return cache;
    }

    public bool HasItem( string token, IFilterItem filter )
    {
      // Runs the full GetItem, so it also replaces cache and NextItems.
      return GetItem( token, filter ).Any();
    }

    public IEnumerable<IFilterItem> NextItems { get; set; }

    private IEnumerable<IVariableFolder> GetChildFolder( IVariableFolder folder )
    {
      return _service.Folders.Where( x => x.ParentId == folder.ID && x.IsValidName );
    }

    private IVariableFolder GetPrvFolder( IFilterItem filter )
    {
      FolderFilterItem folderFilter = filter as FolderFilterItem;
      return ( folderFilter?.GetCache() as IEnumerable<object> )?.FirstOrDefault() as IVariableFolder;
    }

    public object GetCache()
    {
      return cache;
    }

    private void setTopLevelFolders()
    {
      cache = _service.Folders.Where( x => x.ParentId == 0 && x.IsValidName );
    }
  }
}
