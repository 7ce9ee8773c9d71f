/*
 * Tracks each binding source created for the current target under a key of Id and Name, and moves
 * sources between keys when target events arrive. Create files a new TargetBinding's source under
 * Id 1 for the target itself, under Id -1 plus a name for an unresolved target, or under the Id
 * the helper supplies. A removed target's sources are parked under -1 and its name, and a rename
 * moves sources parked under the new name to the given Id. Each move rewrites the sources'
 * Expression and Name values and ends with a ScreenGeneratorHelper update. A target change
 * resynchronizes every source.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding.Target
{
  internal sealed class TargetBindingImp : IBindingImp
  {
    public ITargetService targetService;

    public Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> TargetSourceCollection;

    public TargetBindingImp(IServiceEventHandler eventHandler)
    {
      targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
      // The null-conditional calls leave the instance working without event subscriptions when no
      // handler is given.
      eventHandler?.Subscribe<TargetRenamedEvent>(x =>
      {
        UpdateSourceOnRename(x.NewName,x.OldName, x.Id);
      });
      eventHandler?.Subscribe<TargetRemoveBindingEvent>( x =>
      {
        DeleteSource(x.EventArgs);
      });
      eventHandler?.Subscribe<TargetChangedEvent>( x =>
      {
        SynchronizeAll();
      });
      // Keys are compared with VariablePairCollectionComparer rather than the pairs' own equality.
      TargetSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new Models.Binding.Variable.VariablePairCollectionComparer());
    }

    /// <summary>
    /// Runs on every TargetChangedEvent and calls Synchronize on each source, so it re-resolves
    /// against the current target.
    /// </summary>
    public void SynchronizeAll()
    {
      if (TargetSourceCollection != null  && TargetSourceCollection.Count > 0)
      {
        foreach (var entry in TargetSourceCollection)
        {
          foreach (var source in entry.Value)
          {
            source.Synchronize();
          }
        }
      }
    }

    public void Clear()
    {
      TargetSourceCollection.Clear();
    }

    /// <summary>
    /// Each entry maps a removed target's Id to its name; an Id with no registered sources is
    /// skipped.
    /// </summary>
    private void DeleteSource(Dictionary<int, string> targets)
    {
      foreach (var target in targets)
      {
        var key = new BindingSourceKeyValuePair() {Id = target.Key};

        if (TargetSourceCollection != null && TargetSourceCollection.ContainsKey(key) &&
            TargetSourceCollection[key] != null)
        {
          var wc = TargetSourceCollection[key];
          TargetSourceCollection.Remove(key);
          // The key is changed only after Remove, because altering a key still stored in the
          // dictionary would break its lookup. It is then reused as the parking key of -1 and the
          // name.
          key.Name = target.Value;
          key.Id = -1;
          foreach (var source in wc)
          {
            if (source.SourceValue != null)
            {
              // Expression -1 with the target's name lets a later rename find and rebind these
              // sources.
              var dict = source.SourceValue.ToDictionary();
              dict["Name"] = target.Value;
              dict["Expression"] = -1;
              source.SetSourceValue(dict);
            }
          }
          // With nothing parked under the name key the same weak collection is stored there, so nothing
          // is copied; otherwise its sources join the parked collection.
          if (TargetSourceCollection.ContainsKey(key) && TargetSourceCollection[key] != null)
          {
            foreach (var source in wc)
            {
              TargetSourceCollection[key].Add(source);
            }
          }
          else
          {
            TargetSourceCollection[key] = wc;
          }
          // Called once for each removed target that had sources, with -1 and the target name.
          ScreenGeneratorHelper.Instance.UpdateScreenIdFromTarget(-1, target.Value, targetService.BindingService, TargetSourceCollection);
        }
      }
    }

    /// <summary>
    /// The binding is always returned, but its source is registered only when its value holds
    /// non-null Expression and Name entries.
    /// </summary>
    public IBinding Create(IDictionary<string, object> data)
    {
      if (TargetSourceCollection == null)
      {
        TargetSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>();
      }
      var b = new TargetBinding(data);
      var source = b.Source;
      var dict = source.SourceValue.ToDictionary();
      
      if (dict.ContainsKey("Expression") && dict["Expression"] != null && dict.ContainsKey("Name") && dict["Name"] != null)
      {
        BindingSourceKeyValuePair key = new BindingSourceKeyValuePair();
        string name;
        var result = BindingHelper.GetSourceValueIdAndName(dict, out name);
        // Example: if the helper returns -1 with name "pump" while the target is named "Pump", the
        // key gets Id 1 and Expression is rewritten to 1. Any other name keeps Id -1 together with
        // the name.
        if (result == -1)
        {
          if (targetService.Target.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
          {
            key.Id = 1; // Self
            dict["Expression"] = key.Id;
          }
          else
          {
            key.Id = -1; // Undefined
            key.Name = name;
            dict["Expression"] = key.Id;
            dict["Name"] = key.Name;
          }
          // The rewritten dictionary is stored back, so the source's value agrees with the key it
          // is filed under.
          source.SetSourceValue(dict);
        }
        else
        {
          key.Id = result;
        }

        if (TargetSourceCollection.ContainsKey(key) && TargetSourceCollection[key] != null)
        {
          TargetSourceCollection[key].Add(b?.Source);
        }
        else
        {
          TargetSourceCollection.Add(key, new WeakCollection<IBindingSource>() { b?.Source });
        }
      }

      return b;
    }

    public IBindingSource CreateBindingSource(IDictionary<string, object> data)
    {
      return new TargetBindingSource(data);
    }

    /// <summary>
    /// Sources parked under -1 and newName, as DeleteSource leaves them, get Expression set to id
    /// and are moved under the Id key, merging with any sources already there.
    /// </summary>
    private void UpdateSourceOnRename(string newName, string oldName, int id)
    { 
      if (TargetSourceCollection != null)
      {
        BindingSourceKeyValuePair key = new BindingSourceKeyValuePair() {Id = -1, Name = newName};

        if (TargetSourceCollection.ContainsKey(key) && TargetSourceCollection[key] != null)
        {
          var wc = TargetSourceCollection[key];
          foreach (var source in wc)
          {
            if (source.SourceValue != null)
            {
              var dict = source.SourceValue.ToDictionary();
              dict["Name"] = newName;
              dict["Expression"] = id;
              source.SetSourceValue(dict);
            }
          }
          TargetSourceCollection.Remove(key);
          BindingSourceKeyValuePair key2 = new BindingSourceKeyValuePair() {Id = id};
          if (TargetSourceCollection.ContainsKey(key2) && TargetSourceCollection[key2] != null)
          {
            foreach (var source in wc)
            {
              TargetSourceCollection[key2].Add(source);
            }
          }
          else
          {
            TargetSourceCollection[key2] = wc;
          }
        }

        // Runs even when nothing was parked under the new name.
        ScreenGeneratorHelper.Instance.UpdateScreenIdFromTarget(id, null, targetService.BindingService, TargetSourceCollection);
      }
    }
  }
}
