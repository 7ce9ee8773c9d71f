/*
 * Binds a graphic-object property to a source read from a data dictionary, and checks on each
 * synchronization that the source and target property types fit. The constructor builds the
 * GraphicObjectBindingSource and reads the mode and fallback value. Synchronize then resolves the
 * source, subscribes to its updates and validates the pair, falling back to a converter-aware type
 * comparison. Data exposes the fallback value's content; on integer writes it replaces the
 * fallback and raises a "Value" change.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Services;
using Bellero.SharedInterfaces.Events;
using System.ComponentModel;

namespace Bellero.DomainLayer.Models.Binding.GraphicObject
{
  internal sealed class GraphicObjectBinding : Binding, IBinding, INotifyPropertyChanged
  {
    /// <summary>
    /// Returns the static children list, so every instance shares one list.
    /// </summary>
    public IEnumerable<IProperty> Children { get; }  = children;

    public override string Type { get; } = "GraphicObject";
    
    public GraphicObjectBinding(IDictionary<string, object> data)
    {
      DataSource = data;
      IDictionary<string, object> source = null;
      data.TryGetValue("Source", out source);
      Source = new GraphicObjectBindingSource(source);

      string mode = "";
      data.TryGetValue("Mode", out mode);
      // Only the exact string "OneWay" selects OneWay; a missing mode or any other string, such as
      // "TwoWay", gives OneTime.
      Mode = BindingMode.OneWay.ToString() == mode ? BindingMode.OneWay : BindingMode.OneTime;
      IPropertyValue fallback = null;
      data.TryGetValue("FallbackValue", out fallback);
      FallbackValue = fallback;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    
    public string ElementName 
    {
      get
      {
        return Source.ElementName;
      }
    }

    public object Data
    {
      get
      {
        return FallbackData;
      }
      set
      {
        // Non-integer values are ignored. An int such as 5 becomes an IntValue, and the event
        // fires only when there was no fallback or the old one differs.
        if (value is int)
        {
          var v = new IntValue((int)value);
          IPropertyValue old = FallbackValue;
          if (old == null || old.Equals(v) == false)
          {
            FallbackValue = v;
            OnPropertyChanged("Value", old, v);
          }
        }
      }
    }

    private void OnPropertyChanged(string name, object oldValue = null, object newValue = null)
    {
      if (PropertyChanged != null)
      {
        // Value-carrying args are used only when an old value exists, so the first assignment
        // raises plain PropertyChangedEventArgs.
        if (oldValue != null)
        {
          PropertyChanged(this, new PropertyChangedWithValueEventArgs(name, oldValue, newValue, false));
        }
        else
        {
          PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
      }
    }

    private object FallbackData => (FallbackValue as IValueContainer)?.Data ?? null;

    public IPropertyValue Clone()
    {
      // The clone is rebuilt from the same DataSource dictionary. It then gets the base properties
      // copied and is synchronized, so its source resolves on its own.
      IBinding bindingClone = new GraphicObjectBinding(DataSource);
      CloneProperties(ref bindingClone);
      bindingClone.Synchronize();

      return bindingClone;
    }

    private static readonly IList<IProperty> children = new List<IProperty>();

    public override void Synchronize()
    {
      // Without a target property or a source there is nothing to validate, so no update handler
      // is attached.
      if (TargetProperty == null || Source == null)
      { 
        return;
      }

      Source.SourceUpdated += this.OnSourceUpdated;

      var source = Source as IGraphicObjectBindingSource;
      Source.Synchronize();

      if (source != null && source.SourceObject != null && source.SourceProperty != null)
      {
        var result = ValidatePropertyBindableProperty(TargetProperty, source.SourceProperty, Mode, string.Empty);

        if (result == false)
        {
          // A true result from the text-box check ends validation without reporting a type
          // mismatch.
          if (OnValidateTextBoxTextProperty())
          {
            return; 
          }

          var sourcePType = BindingMapper.GetPropertyType(source.SourceProperty, TargetService);
          var targetPType = BindingMapper.GetPropertyType(TargetProperty, TargetService);
          bool isSame;
          // When the converter check yields a replacement source type, that type is the one
          // compared with the target type below.
          var newSourcePType = CheckConverterMismatch(sourcePType, targetPType, out isSame);
          
          if (isSame == false)
          {
            string propertyType = BindingMapper.GetPropertyType(source.SourceProperty, TargetService);
            
            if (newSourcePType != null)
            {
              propertyType = newSourcePType;
            }

            ValidatePropertyMismatch(propertyType, targetPType);
          }
        }
      }
    }
  }
}
