/*
 * Resolves a target binding's source object and property from its value dictionary against the
 * target held by TargetService, and forwards change notifications from the resolved property.
 * Synchronize first picks the object from Expression and Name, then finds the property within it,
 * then runs undefined-source validation. Saving rewrites a numeric reference into the name form,
 * so clones and reloaded sources resolve by target name. Update forwarding is suppressed when the
 * chain of bound properties leads back to a source with the same element name.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Target
{
  [Serializable]
  internal sealed class TargetBindingSource : BindingSource, ITargetBindingSource
  {
    private IPropertyObject sourceObject;
    private IProperty sourceProperty;

    public TargetBindingSource(IDictionary<string, object> data)
    {
      SetSourceValue(data ?? new Dictionary<string, object>(), false);
    }

    public object Data
    {
      get { return ElementName; }
    }

    /// <summary>
    /// Gives "Object.Property" once both are resolved, and "[undefined]" followed by the stored
    /// property's name when only the value dictionary exists. It gives an empty string otherwise.
    /// </summary>
    public string ElementName
    {
      get
      {
        if (sourceObject != null && sourceProperty != null)
        {
          return FormattableString.Invariant($"{sourceObject.Name}.{GraphicObjectBindingHelper.FullNameOf(sourceProperty)}");
        }
        else if (SourceValue != null && SourceValue.Count > 0)
        {
          string prop = string.Empty;
          if (SourceValue.ContainsKey("Property"))
          {
            prop = GraphicObjectBindingHelper.GetSourceElementName(SourceValue);
          }
          return "[undefined]" + prop;
        }

        return string.Empty;
      }
    }

    public IPropertyObject SourceObject
    {
      get { return sourceObject; }
      set { sourceObject = value; }
    }

    public IProperty SourceProperty
    {
      get { return sourceProperty; }
      set { sourceProperty = value; }
    }

    public string SourcePropertyType
    {
      get
      {
        string type = string.Empty;
        if (SourceProperty != null)
        {
          type = BindingMapper.GetPropertyType(SourceProperty, TargetService);
        }
        return type;
      }
    }

    public IBindingSource Clone()
    {
      return new TargetBindingSource(this.GetSaveDictionary());
    }

    public override IDictionary<string, object> GetSaveDictionary()
    {
      // Example: Expression 1 with a target named "Tank" saves as Name "Tank" and Expression -1. A
      // missing or non-numeric Expression leaves the copy unchanged.
      var dict = SourceValue.ToDictionary();
      int result = 0;
      if (dict.ContainsKey("Expression") && int.TryParse(dict["Expression"].ToString(), out result))
      {
        if (result != -1)
        {
          if (TargetService.Target != null)
          {
            dict["Name"] = TargetService.Target.Name;
          }
          dict["Expression"] = -1;
        }
      }
      return dict;
    }

    public override TSource GetSourceClass<TSource>()
    {
      // The resolved property wins when it is a TSource; otherwise the value dictionary is tried.
      var s = sourceProperty as TSource;
      return s ?? SourceValue as TSource;
    }

    public void Synchronize()
    {
      // The object comes first, since the property lookup searches SourceObject's properties.
      SynchronizeSourceObject();
      SynchronizeSourceProperty();
      UndefinedValidation(SourceObject, SourceProperty);
    }

    public void SynchronizeSourceProperty()
    {
      if (SourceValue == null)
      {
        return;
      }

      var propertyData = BindingHelper.PropertyDataFrom(SourceValue.ToDictionary()) as IDictionary<string, object>;
      // With no source object, the previous SourceProperty and its subscription are left as they
      // are.
      if (SourceObject != null)
      {
        if (SourceProperty != null)
        {
          SourceProperty.PropertyChanged -= OnSourceUpdated;
        }
        SourceProperty = propertyData != null
          ? BindingHelper.Find(SourceObject.Properties, propertyData)
          : null;
        if (SourceProperty != null)
        {
          // The handler is removed from the previous property first, so OnSourceUpdated is
          // subscribed once per resolved property.
          SourceProperty.PropertyChanged += OnSourceUpdated;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Only managed cleanup unhooks the handler from the resolved property.
      if (disposing && sourceProperty != null)
      {
        sourceProperty.PropertyChanged -= OnSourceUpdated;
        sourceProperty = null;
      }
      base.Dispose(disposing);
    }

    private static TargetBindingSource Source(IProperty property)
    {
      var binding = property.Value as IBinding;
      var source = binding?.Source as TargetBindingSource;
      return source;
    }

    /// <summary>
    /// Follows properties whose values are bindings with a TargetBindingSource, and reports true
    /// when one of them has this source's element name. The visited set ends the walk on a cycle
    /// that never reaches that name.
    /// </summary>
    private bool IsRecursive()
    {
      IProperty property = sourceProperty;
      var visited = new HashSet<IProperty>();
      while (property != null && visited.Add(property))
      {
        var source = Source(property);
        if (source == null)
        {
          return false;
        }
        if (ElementName == source.ElementName)
        {
          return true;
        }
        property = source.sourceProperty;
      }
      return false;
    }

    private void OnSourceUpdated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Skipping recursive chains keeps an update from being forwarded around a loop of bindings.
      if (IsRecursive() == false)
      {
        OnBaseSourceUpdated(sender, e);
      }
    }
    private void SynchronizeSourceObject()
    {
      if (SourceValue == null)
      {
        return;
      }
      int targetId = 0;

      // An Expression that doesn't parse leaves targetId at 0, so it takes the branch that uses
      // the target.
      var result = int.TryParse(SourceValue["Expression"].ToString(), out targetId);
      string name = SourceValue["Name"].ToString();

      // -1 means the source names its target. It resolves only when that name matches the current
      // target's name, ignoring case.
      if (targetId == -1)
      {
        if (TargetService.Target.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
        {
          sourceObject = TargetService.Target;
        }
        else
        {
          sourceObject = null;
        }
      }
      else
      {
        sourceObject = TargetService.Target;
      }
    }
  }
}
