/*
 * Drives a dialog that builds a data binding for one property. SetParameters stores a
 * configuration dictionary and then sets SelectedMarkerType. That setter resolves an ISelectorView
 * registered under the marker type's name and attaches this dialog to the view's
 * IBindingSelectorViewModel. The child reports each pick through SelectorPropertyChanged, and
 * HandleSelectorPropertyChanged turns it into SelectedDisplayText, which CanEnableOkay checks. On
 * OK, the child turns that text into a source dictionary. The binding service turns the dictionary
 * into an IBinding, or on the cross-reference path the dictionary is kept as BindingSource.
 * Members that read the configuration need SetParameters to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
// using Bellero.DomainLayer.Interface.Models.Target;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.PropertyInspector.Controls;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Dialogs;
using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
  public sealed class PropertySelectorViewModel : BindableBase, IResizableDialogViewModel, IPropertySelectorViewModel
  {
    #region Fields

    private readonly ILocalizationFactory _localizationFactory;

    private readonly IUnityContainer _unityContainer;

    /// <summary>
    /// Assigned only by the non-cross-reference OK path, from the binding service's result.
    /// </summary>
    private IBinding _bindingResult;

    /// <summary>
    /// Assigned only on the cross-reference OK path; the raw dictionary from the child, without a
    /// converter entry.
    /// </summary>
    private IDictionary<string, object> _bindingSource;

    private bool? _dialogResult;

    private string _selectedDisplayText;

    private BindingMarkerType _selectedMarkerType;

    private IPropertyObject _selectedPropertyObject;

    private IBindingSelectorViewModel _selectedPropertySelectorViewModel;

    private ISelectorView _selectedSelector;

    private IProperty _selectedTargetProperty;

    private string _title;

    private bool _canSelectUserDataType;

    /// <summary>
    /// Keys read here are "DisplayConverter", which must be present, plus "CanSelectUserDataType",
    /// "AddButton", "IsCrossReferenceSelected" and "CrossReferenceSearchText". The whole dictionary
    /// is also handed to the child's Initialize.
    /// </summary>
    private Dictionary<string, object> _selectorConfigurations;

    private ConverterSelectorControlViewModel _converterViewModel;

    private bool _isConverterVisible;
    private string _crossReferenceDisplayText;
    #endregion Fields

    #region Constructors

    public PropertySelectorViewModel(
         IUnityContainer unityContainer,
         ILocalizationFactory localizationFactory,
         IBindingService bindingService)
    {
      _unityContainer = unityContainer;
      _localizationFactory = localizationFactory;
      // CanEnableOkay is re-evaluated only when RaiseCanExecuteChanged is called, which the
      // SelectedDisplayText setter and HandleSelectorPropertyChanged do.
      OkCommand = new DelegateCommand(OnOkayClick, CanEnableOkay);
      CancelCommand = new DelegateCommand(OnCancelClick);
      CloseCommand = new DelegateCommand(OnDialogClosed);
      ContentWidthHeight = Infrastructure.Defines.SizeToContent.WidthAndHeight.ToString();
      ResizeMode = Infrastructure.Defines.ResizeMode.CanResize.ToString();
      _bindingService = bindingService;
    }

    #endregion Constructors

    #region Properties

    public IBindablePropertyObject BindablePropertyObject { get; set; }

    public IBinding BindingResult
    {
      get { return _bindingResult; }
      set
      {
        _bindingResult = value;
      }
    }

    public IDictionary<string, object> BindingSource
    {
      get { return _bindingSource; }
    }

    public DelegateCommand CancelCommand { get; set; }

    public bool CanSelectUserDataType
    {
      get
      {
        return _canSelectUserDataType;
      }
      set
      {
        _canSelectUserDataType = value;
        OnPropertyChanged(() => CanSelectUserDataType);
      }
    }

    public DelegateCommand CloseCommand { get; set; }

    public string ContentWidthHeight { get; set; }

    public ConverterSelectorControlViewModel ConverterViewModel
    {
      get { return _converterViewModel; }
      set
      {
        _converterViewModel = value;
      }
    }

    /// <summary>
    /// A missing key gives an empty string, while a key stored with null gives null.
    /// </summary>
    public string CrossReferenceSearchText
    {
      get
      {
        if (_selectorConfigurations.ContainsKey("CrossReferenceSearchText"))
        {
          return _selectorConfigurations["CrossReferenceSearchText"]?.ToString();
        }
        return string.Empty;
      }
    }
    
    public bool? DialogResult
    {
      get
      {
        return _dialogResult;
      }
      set
      {
        SetProperty(ref _dialogResult, value, nameof(DialogResult));
      }
    }

    public string DialogTitle
    {
      get
      {
        return _title;
      }
      set
      {
        SetProperty(ref _title, value, nameof(DialogTitle));
      }
    }

    /// <summary>
    /// bool.Parse accepts only "True" or "False", ignoring case. Any other stored text throws
    /// FormatException.
    /// </summary>
    public bool IsAddButtonRequired
    {
      get
      {
        return _selectorConfigurations.ContainsKey("AddButton") && bool.Parse(_selectorConfigurations["AddButton"].ToString());
      }
    }

    public bool IsConverterVisible
    {
      get { return _isConverterVisible; }
      set
      {
        _isConverterVisible = value;
        OnPropertyChanged(() => IsConverterVisible);
      }
    }
    public bool IsCrossReferenceSelected
    {
      get
      {
        return _selectorConfigurations.ContainsKey("IsCrossReferenceSelected") && bool.Parse(_selectorConfigurations["IsCrossReferenceSelected"].ToString());
      }
    } 

    public DelegateCommand LoadCommand { get; set; }

    public DelegateCommand OkCommand { get; set; }

    public string ResizeMode { get; set; }

    /// <summary>
    /// Trimming means validation and CreateBindingSource ignore surrounding whitespace. The setter
    /// also re-evaluates whether OK is enabled.
    /// </summary>
    public string SelectedDisplayText
    {
      get
      {
        return _selectedDisplayText.Trim();
      }
      set
      {
        SetProperty(ref _selectedDisplayText, value, nameof(SelectedDisplayText));
        OkCommand.RaiseCanExecuteChanged();
      }
    }
    public string CrossReferenceDisplayText
    {
      get
      {
        return _crossReferenceDisplayText;
      }
      set
      {
        SetProperty(ref _crossReferenceDisplayText, value, nameof(CrossReferenceDisplayText));

      }
    }

    

    /// <summary>
    /// The setter reloads the child selector even when the value is unchanged, because the
    /// SetProperty result is ignored. This is how SetParameters triggers the first load.
    /// </summary>
    public BindingMarkerType SelectedMarkerType
    {
      get
      {
        return _selectedMarkerType;
      }
      set
      {
        SetProperty(ref _selectedMarkerType, value, nameof(SelectedMarkerType));
        LoadRespectivePropertySelector();
      }
    }

    public IPropertyObject SelectedPropertyObject
    {
      get { return _selectedPropertyObject; }
      set
      {
        SetProperty(ref _selectedPropertyObject, value, nameof(SelectedPropertyObject));
      }
    }

    public IBindingSelectorViewModel SelectedPropertySelectorViewModel
    {
      get { return _selectedPropertySelectorViewModel; }
      set
      {
        SetProperty(ref _selectedPropertySelectorViewModel, value, nameof(SelectedPropertySelectorViewModel));
      }
    }

    public ISelectorView SelectedSelector
    {
      get { return _selectedSelector; }
      set
      {
        _selectedSelector = value;
        OnPropertyChanged(() => SelectedSelector);
      }
    }

    public IProperty SelectedTargetProperty
    {
      get { return _selectedTargetProperty; }
      set
      {
        SetProperty(ref _selectedTargetProperty, value, nameof(SelectedTargetProperty));
      }
    }

    private IBindingService _bindingService { get; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// The converter view model is created before SelectedMarkerType is set, because loading the
    /// selector calls ConverterViewModel.Initialize. The configurations are stored before that
    /// assignment for the same reason. CanSelectUserDataType defaults to true unless the dictionary
    /// overrides it. A missing "DisplayConverter" key throws KeyNotFoundException.
    /// </summary>
    public void SetParameters(BindingMarkerType selectedMarkerType, IBindablePropertyObject targetProperty, Dictionary<string, object> selectorConfigurations)
    {
      ConverterViewModel = new ConverterSelectorControlViewModel(
        _unityContainer.Resolve<ITargetService>(),
        _localizationFactory);

      _selectorConfigurations = selectorConfigurations;
      BindablePropertyObject = targetProperty;
      CanSelectUserDataType = true;
      IsConverterVisible = bool.Parse(_selectorConfigurations["DisplayConverter"].ToString());


      if (_selectorConfigurations.ContainsKey("CanSelectUserDataType"))
      {
        CanSelectUserDataType = bool.Parse(_selectorConfigurations["CanSelectUserDataType"].ToString());
      }
      SelectedMarkerType = selectedMarkerType;
    }

    /// <summary>
    /// For language tables the text must be "id:..." with a positive integer before the first
    /// colon. That id must equal the child's SelectedText.TextId. For example, "12:Start" passes
    /// only if TextId is 12, while "0:Start" and "Start" fail. For every other marker the text must
    /// be a dotted path with at least two non-blank segments: "Pump.Speed" passes, and "Pump",
    /// "Pump." or ".Speed" fail.
    /// </summary>
    private bool CanEnableOkay()
    {
      if (SelectedMarkerType == BindingMarkerType.LanguageTable)
      {
        var isInValidTextId = 0;
        bool ok =
          !string.IsNullOrWhiteSpace(SelectedDisplayText) &&
          SelectedDisplayText.Split(':').Count() > 1 &&
          int.TryParse(SelectedDisplayText.Split(':').First(), out isInValidTextId) &&
          isInValidTextId > 0;

        var languageSelectorViewModel = SelectedPropertySelectorViewModel as LanguageBindingSelectorViewModel;
        if (ok && languageSelectorViewModel != null && languageSelectorViewModel.SelectedText != null && languageSelectorViewModel.SelectedText.TextId == isInValidTextId)
        {
          return true;
        }
        return false;
      }
      else
      {
        var splittedValues = SelectedDisplayText.Split('.');
        var isInValidProperty = splittedValues.Count() <= 1 || splittedValues.Any(t => string.IsNullOrWhiteSpace(t));
        return (!string.IsNullOrWhiteSpace(SelectedDisplayText) && !isInValidProperty);
      }
    }

    /// <summary>
    /// Handles the child's ExecuteOkCommand event. OK runs only if validation currently passes.
    /// </summary>
    private void ExecuteOkCommand(object sender, EventArgs e)
    {
      if (OkCommand.CanExecute())
      {
        OkCommand.Execute();
      }
    }

    /// <summary>
    /// When the event carries an object or a selector property, the text is rebuilt. It starts from
    /// the object's display string or name, and then ".&lt;full property name&gt;" is appended.
    /// Otherwise the event's own DisplayText is used unchanged. For example, an object named "Pump"
    /// with a property whose full name is "Speed" gives "Pump.Speed".
    /// </summary>
    private void HandleSelectorPropertyChanged(object sender, SelectorPropertyChangedEventArgs e)
    {
      // True when at least one of the two is non-null; the cast only lets the two types share the
      // ?? operator.
      bool isPropertyChanged = ((e.SelectorProperty ?? (object)e.SelectedPropertyObject) != null);
      if (isPropertyChanged)
      {
        SelectedDisplayText = string.Empty;

        if (e.SelectedPropertyObject != null)
        {
          // Writes the backing field, so no PropertyChanged is raised for SelectedPropertyObject
          // here.
          _selectedPropertyObject = e.SelectedPropertyObject;
          var target = SelectedPropertyObject as TargetObjectModel;
          if (target != null)
          {
            SelectedDisplayText = target.DisplayString ?? SelectedPropertyObject?.Name;
          }
          else
          {
            SelectedDisplayText = SelectedPropertyObject?.Name;
          }

          if (SelectedMarkerType == BindingMarkerType.Variable)
          {
            // Clearing the text leaves a single empty segment, which CanEnableOkay rejects, so a
            // user-data-type variable cannot be confirmed when UDTs are disallowed.
            if (!CanSelectUserDataType && (e.SelectedPropertyObject as IVariable)?.UdtType != null)
            {
              SelectedDisplayText = string.Empty;
            }
            else
            {
              var variable = SelectedPropertyObject as IVariable;
              // With no suffix from the child, ".Value" is appended. For example, a variable with
              // FullName "Motor1" gives "Motor1.Value", and a suffix ".Raw" would give
              // "Motor1.Raw".
              if (string.IsNullOrEmpty(e.DisplayText))
              { SelectedDisplayText = variable != null ? variable.FullName + ".Value" : string.Empty; }
              else
              {
                SelectedDisplayText = variable != null ? variable.FullName + e.DisplayText : string.Empty;
              }
            }
          }
        }

        if (e.SelectorProperty != null)
        {
          SelectedTargetProperty = e.SelectorProperty;
          // If no object text was set, this produces a leading dot, and that blank first segment
          // fails validation.
          SelectedDisplayText = SelectedDisplayText + "." + GraphicObjectBindingHelper.FullNameOf(SelectedTargetProperty);
        }
      }
      else if (e.DisplayText != null)
      {
        SelectedDisplayText = e.DisplayText;
      }

      // EMPTY STATE
      if (e.SelectedPropertyObject == null && e.SelectorProperty == null && e.DisplayText == null)
      {
        // The setter also refreshes OK; an empty text always fails validation.
        SelectedDisplayText = string.Empty;
      }

      // Raised again in case no branch above assigned the text, such as when DisplayText alone is
      // null but other fields are set.
      OkCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Clears the previous selection and detaches the old child before resolving the new view by
    /// marker name. The new child's data context must implement IBindingSelectorViewModel, or it
    /// stays unattached.
    /// </summary>
    private void LoadRespectivePropertySelector()
    {
      RemoveAssignedValues();
      SelectedSelector = _unityContainer.Resolve<ISelectorView>(_selectedMarkerType.ToString());
      if (SelectedSelector != null)
      {
        if (SelectedPropertySelectorViewModel != null)
        {
          SelectedPropertySelectorViewModel.SelectorPropertyChanged -= HandleSelectorPropertyChanged;
          SelectedPropertySelectorViewModel.ExecuteOkCommand -= ExecuteOkCommand;
        }
        SelectedPropertySelectorViewModel = SelectedSelector.DataContext as IBindingSelectorViewModel;
        if (SelectedPropertySelectorViewModel != null)
        {
          // The cross-reference view is shown unless cross-reference is selected and no add button
          // is required.
          SelectedPropertySelectorViewModel.IsCrossReferenceViewSelected = true;
          if (IsCrossReferenceSelected && !IsAddButtonRequired)
          {
            SelectedPropertySelectorViewModel.IsCrossReferenceViewSelected = false;
          }
          SelectedPropertySelectorViewModel.CrossReferenceSearchText = CrossReferenceSearchText;
          // Handlers are attached before Initialize, so any selection event the child raises while
          // initializing is handled here.
          SelectedPropertySelectorViewModel.SelectorPropertyChanged += HandleSelectorPropertyChanged;
          SelectedPropertySelectorViewModel.ExecuteOkCommand += ExecuteOkCommand;
          SelectedPropertySelectorViewModel.Initialize(BindablePropertyObject, _selectorConfigurations);
          // Read after Initialize, because the child may set its title there.
          DialogTitle = SelectedPropertySelectorViewModel.DialogTitle;
          ConverterViewModel.Initialize(BindablePropertyObject);
        }
      }
    }

    private void OnCancelClick()
    {
      DialogResult = false;
    }

    /// <summary>
    /// Lets the child commit added items and release resources. The null-conditionals cover closing
    /// before any selector was loaded.
    /// </summary>
    private void OnDialogClosed()
    {
      SelectedPropertySelectorViewModel?.AddNewlyAddedItemsInEditor();
      SelectedPropertySelectorViewModel?.CleanUp();

      SelectedPropertyObject = null;
    }

    /// <summary>
    /// The cross-reference path passes no fallback and sets DialogResult true even when the child
    /// returns null. The normal path derives a fallback from the target's current value, adds a
    /// converter if one is chosen, and creates the binding. If the child returns no source,
    /// DialogResult is false.
    /// </summary>
    private void OnOkayClick()
    {
      if (SelectedSelector != null)
      {
        if (IsCrossReferenceSelected)
        {
          var source = SelectedPropertySelectorViewModel?.CreateBindingSource(SelectedDisplayText, ConverterViewModel.SelectedMode.ToString(), null);
          _bindingSource = source;
          CrossReferenceDisplayText = SelectedDisplayText;
          DialogResult = true;
          return;
        }
        else
        {
        var value = (BindablePropertyObject.Value as IValueContainer)?.Data;
        // The type is passed only when there is a value, so an empty target gives a fallback built
        // from (null, null).
        var type = value == null ? null : BindablePropertyObject.Type;
        var fallback = PropertyHelper.GetPropertyValue(value, type, null);
        var source = SelectedPropertySelectorViewModel?.CreateBindingSource(SelectedDisplayText, ConverterViewModel.SelectedMode.ToString(), fallback);
        if (source != null)
        {
          // The result is set before the converter is added and the binding is created.
          DialogResult = true;
          if (ConverterViewModel.SelectedConverter != null)
          {
            var converter = new Dictionary<string, object>();
            // For converter id -1, any literal "[undefined]" marker is removed from the name
            // before the converter dictionary is built.
            if (ConverterViewModel.SelectedConverterId == -1)
            {
              if (Regex.IsMatch(ConverterViewModel.SelectedConverter, "[undefined]", RegexOptions.IgnoreCase))
              {
                ConverterViewModel.SelectedConverter = ConverterViewModel.SelectedConverter.Replace("[undefined]", string.Empty);
              }
              converter.Add("Source", BindingHelper.ConverterDictionaryFrom(ConverterViewModel.SelectedConverter, ConverterViewModel.SelectedConverterId));
            }
            else
            {
              converter.Add("Source", BindingHelper.ConverterDictionaryFrom(ConverterViewModel.SelectedConverter, ConverterViewModel.SelectedConverterId));
            }
            // Stored beside the child's "Source" key in the outer dictionary.
            source?.Add("Converter", converter);
          }
          // The service is told which binding to build by the marker type's name.
          BindingResult = _bindingService.Create(SelectedMarkerType.ToString(), source);
        }
        else
        {
          DialogResult = false;
          }
        }
      }
    }

    /// <summary>
    /// Resetting SelectedDisplayText also refreshes OK. Detaching the handlers stops the old child
    /// from changing this dialog after it is replaced.
    /// </summary>
    private void RemoveAssignedValues()
    {
      // Clean Up previous data
      DialogTitle = string.Empty;
      SelectedDisplayText = string.Empty;
      SelectedPropertyObject = null;
      SelectedTargetProperty = null;
      ConverterViewModel?.CleanUpSelectedConverter();
      if (SelectedPropertySelectorViewModel != null)
      {
        SelectedPropertySelectorViewModel.SelectorPropertyChanged -= HandleSelectorPropertyChanged;
        SelectedPropertySelectorViewModel.ExecuteOkCommand -= ExecuteOkCommand;
      }
      SelectedPropertySelectorViewModel = null;
    }

    #endregion Methods
  }
}
