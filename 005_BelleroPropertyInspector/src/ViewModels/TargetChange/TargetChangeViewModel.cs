/*
 * Edits a target property whose value is a property collection indexed by the string keys in
 * TargetChangeDefaults. On construction, and again whenever the UI language changes, InitValues
 * reads the stored series, model, resolution and orientation back into the view model and rebuilds
 * the Notified command that opens the selection popup. When the popup comes back confirmed,
 * UpdateValues writes the choices through the property setters, which store them in TargetValue
 * and raise OnPropertyModified with the edited property's name. It then looks up device info on a
 * worker thread, applies it to the current target and publishes TargetDeviceChangedEvent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.Device;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.PropertyInspector.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Engine;
using IDisplayInfo = Bellero.DomainLayer.Interface.Models.Device.IDisplayInfo;

namespace Bellero.PropertyInspector.ViewModels.TargetChange
{
  using System.Threading.Tasks;
  using System.Windows.Input;
  using Microsoft.Practices.Unity;

  public sealed class TargetChangeViewModel : AbstractPropertyViewModel
  {
    #region fields

    private readonly IEventAggregator _aggregator;
    private readonly IDeviceInfo _deviceInfo;
    private readonly ILocalizationFactory _localizationFactory;
    private readonly ITargetService _targetService;
    private bool _isModelVisible;

    private IDisplayInfo _model;

    private ITargetResolution _resolution;

    private string _selectedOrientation;

    private IDisplayInfo _series;

    #endregion

    #region constructors

    public TargetChangeViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
      IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
      : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
    {
      // The fields must be assigned before InitValues runs, because InitValues uses _deviceInfo
      // and _localizationFactory.
      _targetService = targetService;
      PopupRequest = new InteractionRequest<TargetChangeSelectionNotification>();
      _aggregator = unityContainer.Resolve<IEventAggregator>();
      _localizationFactory = unityContainer.Resolve<ILocalizationFactory>();
      _deviceInfo = UnityContainer.Resolve<IDeviceInfo>();
      InitValues();
      // The handler re-runs InitValues so the localized orientation text follows a language
      // switch; Dispose removes this subscription.
      LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
    }

    #endregion

    #region properties

    public bool IsModelVisible
    {
      get { return _isModelVisible; }
      set
      {
        // Raises both the normal change notification and OnPropertyModified, even when the value
        // is unchanged.
        SetProperty(ref _isModelVisible, value);
        OnPropertyModified(new PropertyChangedEventArgs(nameof(IsModelVisible)));
      }
    }

    public IDisplayInfo Model
    {
      get { return _model; }
      set
      {
        // Writes only when the value actually changes and is non-null, so assigning null keeps the
        // previous RuntimeModel entry in TargetValue.
        if (SetProperty(ref _model, value))
        {
          if (_model != null)
          {
            TargetValue[TargetChangeDefaults.RuntimeModel] = value.Name;
            OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
          }
        }
      }
    }

    public ICommand Notified { get; private set; }
    public InteractionRequest<TargetChangeSelectionNotification> PopupRequest { get; }

    public ITargetResolution Resolution
    {
      get { return _resolution; }
      set
      {
        // Unlike the other setters this skips SetProperty, so an equal value still rewrites
        // TargetValue and raises both notifications; a null value is stored but writes nothing and
        // notifies no one.
        _resolution = value;

        if (_resolution != null)
        {
          TargetValue[TargetChangeDefaults.Resolution] = _resolution.DisplayValue;

          // The orientation is derived from the resolution: a portrait resolution stores the
          // Portrait enum value as an int plus localized "portrait" text, and any other resolution
          // stores Landscape.
          if (value.IsPortrait)
          {
            // Set portrait if the target is portrait..
            SelectedOrientation =
              _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly +
                                                             Constants.Localization.PI_Portrait);
            TargetValue[TargetChangeDefaults.Orientation] = (int)TargetOrientation.Portrait;
          }
          else
          {
            // Set landscape by default..
            SelectedOrientation =
              _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly +
                                                             Constants.Localization.PI_Landscape);
            TargetValue[TargetChangeDefaults.Orientation] = (int)TargetOrientation.Landscape;
          }

          OnPropertyChanged(nameof(Resolution));
          OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
        }
      }
    }

    public string SelectedOrientation
    {
      get { return _selectedOrientation; }
      set { SetProperty(ref _selectedOrientation, value); }
    }

    public IDisplayInfo Series
    {
      get { return _series; }
      set
      {
        // Same rule as Model: only a changed, non-null series is written to RuntimeSeries.
        if (SetProperty(ref _series, value))
        {
          if (_series != null)
          {
            TargetValue[TargetChangeDefaults.RuntimeSeries] = value.Name;
            OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
          }
        }
      }
    }

    public IPropertyCollectionCore TargetValue
    {
      get { return Property.Value as IPropertyCollectionCore; }
    }

    #endregion

    #region methods

    public override IEnumerable GetErrors(string propertyName)
    {
      if (propertyName == nameof(Series))
      {
        // Only Series reports validation errors, forwarded from the target object's errors for
        // "TargetInfo.RuntimeSeries"; every other name yields null.
        return (TargetObject as INotifyDataErrorInfo)?.GetErrors("TargetInfo.RuntimeSeries");
      }
      else
      {
        return null;
      }
    }

    public Task<ITargetDeviceInfo> GetTargetDeviceInfoAsync(string seriesName, string modelName)
    {
      // The device lookup runs on the thread pool so the caller's thread is not blocked.
      return Task.Run(() => _deviceInfo.GetTargetDeviceInfo(seriesName, modelName));
    }

    public async Task UpdateValues(TargetChangeSelectionNotification returned)
    {
      // A cancelled popup leaves every value and the target untouched.
      if (!returned.Confirmed)
      {
        return;
      }

      Series = returned.Series;
      Model = returned.Model;
      // The model selector is hidden only for the series named "IPC/PC/AT".
      IsModelVisible = !Series.Name.Equals("IPC/PC/AT");

      // Example: if the popup returns SelectedOrientationIndex equal to
      // (int)TargetOrientation.Portrait, a new TargetResolution is built with isPortrait true, and
      // the Resolution setter then stores Portrait.
      var isPortrait = (int)TargetOrientation.Portrait == returned.SelectedOrientationIndex;
      Resolution = new TargetResolution(returned.Resolution.ResolutionX, returned.Resolution.ResolutionY,
        returned.Resolution.ResolutionName, isPortrait);

      var result = await UpdateTargetDevice();
      // The result is published as returned, which is null when no device info was found for the
      // chosen series and model.
      _aggregator.GetEvent<TargetDeviceChangedEvent>().Publish(result);
    }

    protected override void Dispose(bool disposing)
    {
      LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
    }

    private void InitValues()
    {
      if (_deviceInfo == null)
      {
        return;
      }

      // The stored entries are objects, so the static Equals compares them with the catalog names
      // without a cast; no match leaves Series null.
      Series = _deviceInfo.GetTargetSeries().FirstOrDefault(x => Equals(x.Name, TargetValue[TargetChangeDefaults.RuntimeSeries]));
      // Models are listed for the stored series name, and the model is then matched by the stored
      // RuntimeModel name.
      Model = _deviceInfo.GetTargetModels(TargetValue[TargetChangeDefaults.RuntimeSeries] as string)
        .FirstOrDefault(x => Equals(x.Name, TargetValue[TargetChangeDefaults.RuntimeModel]));

      // Visibility and resolution are restored only when both the series and the model were found
      // in the device catalog.
      if (Series != null && Model != null)
      {
        IsModelVisible = !Series.Name.Equals("IPC/PC/AT");
        // A missing or non-int orientation entry falls back to 0 before being cast to
        // TargetOrientation.
        var orientation = TargetValue[TargetChangeDefaults.Orientation] is int ? (int)TargetValue[TargetChangeDefaults.Orientation] : 0;
        var portrait = (TargetOrientation)orientation;
        var targetResolutions = _deviceInfo.GetTargetDeviceInfo(Series.Name, Model?.Name).Resolutions;
        var resolutionName = TargetValue[TargetChangeDefaults.Resolution]?.ToString();
        // A stored resolution name matching no DisplayValue falls back to the first listed
        // resolution; First throws if the list is empty.
        var resolution =
          targetResolutions.FirstOrDefault(r => r.DisplayValue == resolutionName) ?? targetResolutions.First();
        Resolution = new TargetResolution(
          resolution.ResolutionX,
          resolution.ResolutionY,
          resolution.ResolutionName,
          portrait == TargetOrientation.Portrait);
      }

      // The command is recreated on each InitValues call; the popup is seeded with the current
      // Series, Model and Resolution and a localized title.
      Notified =
        new DelegateCommand(
          () =>
          {
            var model = new TargetChangeSelectionNotification
                        {
                          Series = Series,
                          Model = Model,
                          Title =
                            _localizationFactory.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly +
                                                                           Constants.Localization.TargetChangeDisplayValue),
                          Resolution = Resolution
                        };
            PopupRequest.Raise(model, async returned => { await UpdateValues(returned).ConfigureAwait(false); });
          });
    }

    private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
    {
      InitValues();
    }

    private async Task<ITargetDeviceInfo> UpdateTargetDevice()
    {
      // Series and Model must both be set, since their names are read here.
      var result = await GetTargetDeviceInfoAsync(Series.Name, Model.Name);
      if (result == null)
      {
        return null;
      }

      // The chosen resolution replaces whatever the lookup returned before the result reaches the
      // target.
      result.Resolution = Resolution;
      // Without a current target the result is still returned, so the caller publishes it anyway.
      if (_targetService?.Target == null)
      {
        return result;
      }

      _targetService.Target.TargetDeviceInfo = result;
      if (result.Resolution == null)
      {
        return result;
      }

      // The window size in the target's properties is set from the resolution's X and Y values.
      _targetService.Target.Properties["WindowSettings;WindowWidth"] = result.Resolution.ResolutionX;
      _targetService.Target.Properties["WindowSettings;WindowHeight"] = result.Resolution.ResolutionY;
      return result;
    }

    #endregion
  }

  #region classes

  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  internal class TargetChangeDefaults
  {
    #region fields

    public static readonly string IPC = "IPC";

    public static readonly string Kanpai = "Kanpai";
    public static readonly string Orientation = "Orientation";
    public static readonly string Resolution = "Resolution";
    public static readonly string RuntimeModel = "RuntimeModel";
    public static readonly string RuntimeSeries = "RuntimeSeries";

    public static readonly string Zenzai = "Zenzai";
    #endregion
  }

  #endregion
}
