/*
 * Lists bindable properties of the target service's single Target object. Initialization puts that
 * object in TargetObjects. Selecting it fills TargetProperties with leaf properties that pass
 * CanShowProperty. Selecting a property raises SelectorPropertyChanged with the object and the
 * property, which the hosting dialog turns into dotted display text. Filter narrows the list by
 * name prefix. CreateBindingSource turns the confirmed dotted text into the nested dictionary for
 * a Target binding.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Target;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Infrastructure.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Helpers.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static Bellero.Infrastructure.Constants.Localization;
using Bellero.SharedInterfaces.Resources;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
  public class TargetBindingSelectorViewModel : BaseBindingSelectorViewModel
  {
    #region Fields

    private readonly ILocalizationFactory _localizationFactory;
    /// <summary>
    /// Changed only through Filter, whose setter rebuilds TargetProperties.
    /// </summary>
    private string filter;
    private IPropertyObject selectedTargetObject;
    private TargetPropertyViewModel selectedTargetProperty;
    /// <summary>
    /// Captured in InitializeTargetObjects; its existing binding's ElementName seeds the default
    /// selection.
    /// </summary>
    private IBindablePropertyObject bindingTarget;

    #endregion

    #region Constructors

    public TargetBindingSelectorViewModel(
      ITargetService service,
      IFactoryAggregator factories,
      IPropertyMarkerContainer propertyMarkerContainer,
      IUnityContainer unityContainer,
      ILocalizationFactory localizationFactory)
      : base(service, factories, propertyMarkerContainer, unityContainer)
    {
      _localizationFactory = localizationFactory;
      DialogTitle = _localizationFactory.GetLocalizedValue<string>(PropertyInspectorLocalizationAssembly + TargetSelectorTitle);
      SelectedBindType = "Target";
      
    }

    #endregion

    #region Properties
    public override string Filter
    {
      get
      {
        return filter;
      }
      set
      {
        // Skipping equal values avoids rebuilding the list when the same filter is assigned again.
        if (filter != value)
        {
          filter = value;
          FilterProperties();
        }
      }
    }
    protected override IntellisenseFilterType IntellisenseType => IntellisenseFilterType.TargetControl;

    public ObservableCollection<IPropertyObject> TargetObjects { get; } = new ObservableCollection<IPropertyObject>();

    public ObservableCollection<TargetPropertyViewModel> TargetProperties { get; } = new ObservableCollection<TargetPropertyViewModel>();

    public IPropertyObject SelectedTargetObject
    {
      get
      {
        return selectedTargetObject;
      }
      set
      {
        // The list is rebuilt only on a real change, and always from TargetService.Target rather
        // than from the assigned value.
        var hasPropertyChanged = SetProperty(ref selectedTargetObject, value, nameof(SelectedTargetObject));
        if (hasPropertyChanged)
        {
          InitializeTargetProperties();
        }
      }
    }

    public TargetPropertyViewModel SelectedTargetProperty
    {
      get
      {
        return selectedTargetProperty;
      }
      set
      {

        // The event carries the selected object and the chosen IProperty, or null when the
        // selection is cleared, with no display text. The hosting dialog builds the text from
        // that.
        bool hasPropertyChanged = SetProperty(ref selectedTargetProperty, value, nameof(SelectedTargetProperty));

        if (hasPropertyChanged)
        {
          OnPropertyChanged(() => SelectedTargetProperty);
          OnSelectorPropertyChanged(new SelectorPropertyChangedEventArgs(
              SelectedTargetObject,
              SelectedTargetProperty?.Property,
               null));
        }
      }
    }
    #endregion

    #region Methods
    protected override void InitializeInternal()
    {
      DialogTitle = _localizationFactory.GetLocalizedValue<string>(PropertyInspectorLocalizationAssembly + TargetSelectorTitle);
      InitializeTargetObjects();
    }

    protected override void OnSelectorPropertyChanged(SelectorPropertyChangedEventArgs e)
    {
      base.OnSelectorPropertyChanged(e);
    }

    /// <summary>
    /// After the default selection, change notifications are raised for every list and selection,
    /// so bound views refresh.
    /// </summary>
    protected override void SelectRespectiveProperty()
    {
      InitializeDefaultSelection();
      OnPropertiesChanged();
    }

    /// <summary>
    /// Returns the text after the first dot, or the whole text when there is none, since IndexOf
    /// gives -1. For example, "Target.Width" gives "Width", "Width" stays "Width", and "a.b.c"
    /// gives "b.c".
    /// </summary>
    private string GetPropertyName(string elementName)
    {
      if (string.IsNullOrEmpty(elementName))
      {
        return string.Empty;
      }

      int index = elementName.IndexOf(".", StringComparison.OrdinalIgnoreCase);
      return elementName.Substring(index + 1);
    }

    private void InitializeDefaultSelection()
    {
      // If the object is already selected, SetProperty reports no change and the list is not
      // rebuilt, so a filtered list stays as it is.
      SelectedTargetObject = TargetService.Target;
      var currentPropertyName = string.Empty;
      if (IsDefaultSelectionEnabled)
      {
        var elementName = bindingTarget?.Binding?.ElementName;
        if (elementName != null)
        {
          currentPropertyName = GetPropertyName(elementName);
        }
        // A cross-reference search text overrides the name taken from the existing binding.
        if (!string.IsNullOrEmpty(CrossReferenceSearchText))
        {
          currentPropertyName = GetPropertyName(CrossReferenceSearchText);
        }
        // Matches the full property name, ignoring case, and falls back to the first property. An
        // empty list leaves the selection null.
        SelectedTargetProperty = TargetProperties.FirstOrDefault(p => p.Name.Equals(currentPropertyName, StringComparison.OrdinalIgnoreCase));
        if (SelectedTargetProperty == null)
        {
          SelectedTargetProperty = TargetProperties.FirstOrDefault();
        }
      }
    }

    /// <summary>
    /// Always holds exactly one entry, the service's current Target.
    /// </summary>
    private void InitializeTargetObjects()
    {
      TargetObjects.Clear();
      bindingTarget = BindablePropertyObject;
      TargetObjects.Add(TargetService.Target);
    }

    private void InitializeTargetProperties()
    {
      TargetProperties.Clear();
      PropertiesOf(TargetService.Target)
        .Where(CanShowProperty)
        .ForEach(p => TargetProperties.Add(new TargetPropertyViewModel(p)));
    }

    private void OnPropertiesChanged()
    {
      OnPropertyChanged(() => Filter);
      OnPropertyChanged(() => TargetObjects);
      OnPropertyChanged(() => SelectedTargetObject);
      OnPropertyChanged(() => TargetProperties);
      OnPropertyChanged(() => SelectedTargetProperty);
    }

    /// <summary>
    /// Only leaf properties are offered, those with no children. A null object gives an empty list.
    /// </summary>
    private IEnumerable<IProperty> PropertiesOf(IPropertyObject propObj)
    {
      if (propObj == null)
      {
        return new List<IProperty>();
      }

      return propObj
        .EnumerateProperties()
        .Where(p => !p.Children.Any());
    }

    /// <summary>
    /// For example, "Size.Width" becomes the list ["Size","Width"], from which the helper builds
    /// the inner "Source" dictionary. An "Expression" entry naming the target-property-path element
    /// is then added to that dictionary. Mode and fallback sit beside it, and the whole is wrapped
    /// under an outer "Source" key where the dialog may add "Converter". A null propertyString
    /// throws.
    /// </summary>
    public override IDictionary<string, object> CreateBindingSource(string propertyString, string mode, IPropertyValue fallbackValue)
    {
      List<string> splittedProperty = propertyString.Split('.').ToList();
      var bindingSource = new Dictionary<string, object>();
      var source = new Dictionary<string, object>
      {
        {"Type", BindingMarkerType.Binding},
        {"BindingType", BindingType.Target},
        {"Source", (Dictionary<string,object>)GraphicObjectBindingHelper.DictionaryFromStringList(splittedProperty)},
        {"Mode", mode},
        {"FallbackValue", fallbackValue}
    };

      (source["Source"] as Dictionary<string, object>)?.Add("Expression", BorderElementType.TargetPropertyPath.Id);
      bindingSource.Add("Source", source);
      return bindingSource;
    }

    /// <summary>
    /// As in InitializeTargetProperties, only properties passing CanShowProperty are listed.
    /// A null Filter makes StartsWith throw.
    /// </summary>
    private void FilterProperties()
    {
      TargetProperties?.Clear();
      PropertiesOf(TargetService.Target).Where(CanShowProperty).ForEach(p =>
      {
        // Compares the property's own Name, not the full name used for default selection. An empty
        // filter keeps every property, because StartsWith("") is true.
        if (p.Name.StartsWith(Filter, StringComparison.OrdinalIgnoreCase))
        {
          TargetProperties.Add(new TargetPropertyViewModel(p));
        }
      });
    }
    #endregion

    /// <summary>
    /// Wraps an IProperty for the list. Name is its full name, which the default selection matches
    /// against.
    /// </summary>
    public class TargetPropertyViewModel
    {
      public TargetPropertyViewModel(IProperty prop)
      {
        Property = prop;
      }

      public string Name
      {
        get
        {
          return GraphicObjectBindingHelper.FullNameOf(Property);
        }
      }

      public IProperty Property { get; private set; }
    }
  }
}
