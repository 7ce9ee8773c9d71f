/*
 * Drives a dialog that picks a new target series, model, resolution and orientation. Assigning
 * Notification must come first: it loads the series list, turns a portrait resolution into
 * landscape form and stores a clone of the starting selection in CurrentTarget. After that,
 * choosing a series filters Models, which selects the first model, which loads DeviceInfo and a
 * default resolution, which in turn decides portrait support. The series and model setters also
 * set WarningMessage by comparing the old model's target type against the fixed name lists. OK is
 * enabled only when the selection differs from CurrentTarget. OK and Cancel write Confirmed on the
 * notification and set DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Models.Device;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.ViewModels.TargetChange
{
    public class TargetChangePopupContentViewModel : BindableBase, IInteractionRequestAware, IDialogViewModel, IDefaultWindow
    {
        #region Private Fields

        /// <summary>
        /// Supplies the localized warning texts and the portrait/landscape labels.
        /// </summary>
        private readonly ILocalizationFactory _locationFactory;
        /// <summary>
        /// Source for the series, models, device info and model target types.
        /// </summary>
        private readonly IDeviceInfo _source;
        /// <summary>
        /// Both name lists are filled on first use through AllowedPuppyTargetSeries and
        /// AllowedZensaitargets.
        /// </summary>
        private IEnumerable<string> _allowedPuppyTargetSeries;
        private IEnumerable<string> _allowedZensaitargets;

        private ITargetDeviceInfo _deviceInfo;

        private bool? _dialogResult;

        private IEnumerable<IDisplayInfo> _models;

        private TargetChangeSelectionNotification _notification;

        private IDisplayInfo _selectedModel;

        private ITargetResolution _selectedResolution;

        private IDisplayInfo _selectedTargetSeries;

        private string _warningMessage;

        /// <summary>
        /// Orientation label of the starting target; it is only set when the series is "IPC/PC/AT".
        /// </summary>
        private string _beforeModelOrientation;

        private bool _isBeforeModelOrientation;

        private bool _isDisplayOrientation;
        private bool _isPortraitModeSupported;

        private IEnumerable<IDisplayInfo> _targetSeries;

        #endregion

        #region Constructors
        public TargetChangePopupContentViewModel(IDeviceInfo source, ILocalizationFactory locationFactory)
        {
            _source = source;
            _locationFactory = locationFactory;
            // Because every property change raises CanExecuteChanged, the OK button's enabled
            // state follows each selection step.
            OkCommand = new DelegateCommand(OkInteraction, CanExecuteOkCommand);
            CancelCommand = new DelegateCommand(CancelInteraction);
            PropertyChanged += (s, r) =>
            {
                OkCommand?.RaiseCanExecuteChanged();
            };

            // The string form of SizeToContent.WidthAndHeight.
            ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();
        }

        /// <summary>
        /// Returns false until the series, model, resolution and CurrentTarget are all set. If any
        /// of the three differs from the snapshot it returns true. If all match, only a changed
        /// orientation enables OK; for example, snapshot 0 with current 1 gives true.
        /// </summary>
        private bool CanExecuteOkCommand()
        {
            if (CurrentTarget != null && SelectedTargetSeries != null && SelectedModel != null && SelectedResolution != null)
            {
                if (CurrentTarget.Series.Equals(SelectedTargetSeries) && CurrentTarget.Model.Equals(SelectedModel) &&
                    CurrentTarget.Resolution.Equals(SelectedResolution))
                {
                    return !CurrentTarget.SelectedOrientationIndex.Equals(_notification.SelectedOrientationIndex);
                }

                return true;
            }

            return false;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Raised by name, so the view refreshes even when the same text is assigned again.
        /// </summary>
        public string BeforeModelOrientation
        {
            get { return _beforeModelOrientation; }
            set
            {
                _beforeModelOrientation = value;
                OnPropertyChanged("BeforeModelOrientation");
            }
        }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }


        public string ContentWidthHeight { get; set; }

        public TargetChangeSelectionNotification CurrentTarget { get; set; }

        public ITargetDeviceInfo DeviceInfo
        {
            get => _deviceInfo;
            set => SetProperty(ref _deviceInfo, value);
        }


        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                _dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        public string DialogTitle { get; set; }

        public Action FinishInteraction { get; set; }

        /// <summary>
        /// The Notification setter writes the backing field directly and raises this property
        /// itself.
        /// </summary>
        public bool IsBeforeModelOrientation
        {
            get => _isBeforeModelOrientation;
            set
            {
                SetProperty(ref _isBeforeModelOrientation, value);
                OnPropertyChanged("IsBeforeModelOrientation");
            }
        }
        public bool IsDisplayOrientation
        {
            get => _isDisplayOrientation;
            set => SetProperty(ref _isDisplayOrientation, value);
        }

        /// <summary>
        /// Becoming false forces SelectedOrientationIndex to 0, so an unsupported resolution cannot
        /// stay in portrait.
        /// </summary>
        public bool IsPortraitModeSupported
        {
            get => _isPortraitModeSupported;
            private set
            {
                SetProperty(ref _isPortraitModeSupported, value);
                if (!value)
                {
                    SelectedOrientationIndex = 0;
                }
            }
        }

        public DelegateCommand LoadCommand { get; set; }

        public IEnumerable<IDisplayInfo> Models
        {
            get => _models;
            set
            {
                // Only a real change of the list picks its first model, or null when the list is
                // empty, and so starts the model cascade.
                if (SetProperty(ref _models, value))
                {
                    SelectedModel = _models.FirstOrDefault();
                }
            }
        }

        public INotification Notification
        {
            get => _notification;
            set
            {
                // Each assignment reloads the series list without "HMIGTO-Series" and clears any
                // earlier warning.
                var targetList = _source.GetTargetSeries();
                TargetSeries = targetList.Where(x => x.Name != "HMIGTO-Series");
                WarningMessage = string.Empty;
                _notification = value as TargetChangeSelectionNotification;
                // A portrait resolution is rebuilt with X and Y passed in swapped order, and its
                // IsPortraitSupported is kept. For example, X 800 and Y 1280 go in as (1280, 800);
                // orientation index 1 then carries the portrait state.
                var isPortrait = _notification.Resolution != null && _notification.Resolution.IsPortrait;
                if (isPortrait)
                {
                    _notification.SelectedOrientationIndex = 1;
                    _notification.Resolution = new TargetResolution(_notification.Resolution.ResolutionY, _notification.Resolution.ResolutionX, _notification.Resolution.ResolutionName) { IsPortraitSupported = _notification.Resolution.IsPortraitSupported };
                    OnPropertyChanged("SelectedOrientationIndex");
                }
                // The clone is taken after that adjustment, so CanExecuteOkCommand compares
                // against the adjusted resolution and orientation 1.
                CurrentTarget = _notification?.Clone();
                _isBeforeModelOrientation = CurrentTarget.Series.Name.Equals("IPC/PC/AT");
                if (_isBeforeModelOrientation)
                {
                    if (CurrentTarget.SelectedOrientationIndex == 1)
                    {
                        BeforeModelOrientation = _locationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.PI_Portrait);
                    }
                    else
                    {
                        BeforeModelOrientation = _locationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.PI_Landscape);
                    }
                }

                OnPropertyChanged(() => Notification);
                OnPropertyChanged(() => CurrentTarget);
                OnPropertyChanged(() => IsBeforeModelOrientation);
                // The index is assigned again after the other notifications, so bound controls see
                // 1 once the new notification has been raised.
                if (isPortrait)
                {
                    SelectedOrientationIndex = 1;
                }
            }
        }

        public DelegateCommand OkCommand { get; set; }

        public IDisplayInfo SelectedModel
        {
            get => _selectedModel;
            set
            {
                // The warning is only recomputed when an existing model is replaced; the first
                // model chosen after a series change skips it, and this path needs CurrentTarget
                // to be set.
                if (value != null && SelectedTargetSeries != null && SelectedModel != null)
                {
                    var oldModelTargetType = _source.GetModelTargetType(CurrentTarget.Series.Name, CurrentTarget.Model.Name);
                    UpdateModelWarningMessage(value.DisplayName, oldModelTargetType);
                }

                // The return of SetProperty is ignored, so device info and orientation are
                // reloaded on every non-null assignment, even the same value.
                SetProperty(ref _selectedModel, value);
                if (_selectedModel != null)
                {
                    DeviceInfo = _source.GetTargetDeviceInfo(SelectedTargetSeries?.Name, SelectedModel?.Name);
                    if (SelectedTargetSeries != null && SelectedTargetSeries.Name.Equals("IPC/PC/AT"))
                    {
                        IsDisplayOrientation = true;
                    }
                    else
                    {
                        IsDisplayOrientation = false;
                    }

                    // An already chosen resolution is kept; only a null one falls back to the
                    // device's first resolution.
                    SelectedResolution = SelectedResolution ?? DeviceInfo.Resolutions.FirstOrDefault();
                }
            }
        }

        public int SelectedOrientationIndex
        {
            // The index lives on the notification itself, so OK and Cancel hand it back; without a
            // notification the getter gives 0 and the setter does nothing.
            get => _notification?.SelectedOrientationIndex ?? 0;
            set
            {
                if (_notification != null)
                {
                    _notification.SelectedOrientationIndex = value;
                    OnPropertyChanged("SelectedOrientationIndex");
                }
            }
        }
        public ITargetResolution SelectedResolution
        {
            get => _selectedResolution;
            set
            {
                SetProperty(ref _selectedResolution, value);
                // Portrait support comes from the device-info resolution with the same
                // DisplayValue, falling back to the value's own flag; a null resolution counts as
                // unsupported.
                IsPortraitModeSupported = value != null
                    ? DeviceInfo?.Resolutions.FirstOrDefault(r => r.DisplayValue == value.DisplayValue)?.IsPortraitSupported
                                    ?? _selectedResolution.IsPortraitSupported
                    : false;
            }
        }

        public IDisplayInfo SelectedTargetSeries
        {
            get => _selectedTargetSeries;
            set
            {
                // The warning is worked out before the new series is stored, using the starting
                // target's model type.
                if (value != null && CurrentTarget != null)
                {
                    var oldModelTargetType = _source.GetModelTargetType(CurrentTarget.Series?.Name, CurrentTarget.Model?.Name);
                    UpdateSeriesWarningMessage(value.DisplayName, oldModelTargetType);
                }

                // Only an actual change reloads models; for a named series they are filtered by
                // TargetHelper.CanSupportModel, and assigning Models then selects the first one.
                if (SetProperty(ref _selectedTargetSeries, value))
                {
                    var models = _source.GetTargetModels(_selectedTargetSeries?.Name);
                    if (_selectedTargetSeries != null && !string.IsNullOrEmpty(_selectedTargetSeries.Name))
                    {
                        Models = models.Where(x => TargetHelper.CanSupportModel(_selectedTargetSeries.Name, x.Name)).ToList();
                    }
                    else
                    {
                        Models = models;
                    }
                }
            }
        }

        public IEnumerable<IDisplayInfo> TargetSeries
        {
            get => _targetSeries;
            set => SetProperty(ref _targetSeries, value);
        }

        public string WarningMessage
        {
            get => _warningMessage;
            set => SetProperty(ref _warningMessage, value);
        }

        #endregion

        #region Properties

        private IEnumerable<string> AllowedPuppyTargetSeries => _allowedPuppyTargetSeries ?? (_allowedPuppyTargetSeries = GetAllowedPuppyTargetSeries());

        private IEnumerable<string> AllowedZensaitargets => _allowedZensaitargets ?? (_allowedZensaitargets = GetAllowedZensaiTargetSeries());

        #endregion


        private IEnumerable<string> GetAllowedPuppyTargetSeries()
        {
            var types = new List<string>()
            {
                "GP4100",
                "GP-4115T",
                "GP-4116T",
                "GP-4114T",
                "HMISTO"
            };
            return types;
        }

        private IEnumerable<string> GetAllowedZensaiTargetSeries()
        {
            var types = new List<string>()
            {
                "SP5000",
                "SP5500TPD+SP5B10",
                "SP5600TPD+SP5B10",
                "SP5660TPD+SP5B10",
                "SP5700TPD+SP5B10",
                "SP5600WAD+SP5B10",
                "SP5500WAD+SP5B10",
                "SP5400WAD+SP5B10",
                "ZGPADEXP1+SP5B10",
                "HMIDT542+HMIG3U",
                "HMIDT642+HMIG3U",
                "HMIDT643+HMIG3U",
                "HMIDT732+HMIG3U",
                "HMIDT651+HMIG3U",
                "HMIDT551+HMIG3U",
                "HMIDT351+HMIG3U",
                "HMIZMDAEX+HMIG3U"
            };
            return types;
        }

        private void CancelInteraction()
        {
            // Confirmed is written on the caller's notification, not on the CurrentTarget clone.
            _notification.Confirmed = false;
            DialogResult = false;
        }

        private void OkInteraction()
        {
            _notification.Confirmed = true;
            DialogResult = true;
        }

        private void UpdateModelWarningMessage(string newTargetModel, string oldTargetType)
        {
            // Only the display name up to its first space is compared; for example, "GP-4115T X"
            // becomes "GP-4115T". A list entry matches when it contains that text, so "SP5500TPD"
            // matches "SP5500TPD+SP5B10".
            if (newTargetModel.Contains(" "))
            {
                newTargetModel = newTargetModel.Remove(newTargetModel.IndexOf(" ", StringComparison.Ordinal));
            }

            // This does not clear WarningMessage first, so any earlier text stays unless the OPC
            // warning applies.
            if (oldTargetType.Equals(TargetChangeDefaults.Kanpai, StringComparison.OrdinalIgnoreCase) && AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel)))
            {
                WarningMessage = _locationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.DisplayUnitChangeOpcWarning);
            }
        }

        private void UpdateSeriesWarningMessage(string newTargetModel, string oldTargetType)
        {
            // The series warning starts empty, and at most one of the branches below sets it.
            WarningMessage = string.Empty;
            if (newTargetModel.Contains(" "))
            {
                newTargetModel = newTargetModel.Remove(newTargetModel.IndexOf(" ", StringComparison.Ordinal));
            }

            var isZenzaiTargetType = oldTargetType.Equals(TargetChangeDefaults.Zenzai, StringComparison.OrdinalIgnoreCase);

            // For a Zenzai source, a name found in neither list gives the general change warning,
            // and a name in the Puppy list gives the add-port OPC warning. A name only in the
            // Zensai list gives no warning. A Kanpai or IPC source gives the OPC warning only for
            // Puppy names.
            if (isZenzaiTargetType && !AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel)) && !AllowedZensaitargets.Any(str => str.Contains(newTargetModel)))
            {
                WarningMessage = _locationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.DisplayUnitChangeWarning);
            }
            else if (isZenzaiTargetType && AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel)))
            {
                WarningMessage = _locationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.DisplayUnitChangeAddPortOpcWarning);
            }
            else if (oldTargetType.Equals(TargetChangeDefaults.Kanpai, StringComparison.OrdinalIgnoreCase) || oldTargetType.Equals(TargetChangeDefaults.IPC, StringComparison.OrdinalIgnoreCase))
            {
                if (AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel)))
                {
                    WarningMessage = _locationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + Localization.DisplayUnitChangeOpcWarning);
                }
            }
        }
    }

    /// <summary>
    /// Carries the dialog's selection in and out. Clone copies each member through its own Clone
    /// and keeps nulls as null, but it does not copy the Confirmed flag.
    /// </summary>
    public class TargetChangeSelectionNotification : Confirmation
    {
        #region Properties

        public IDisplayInfo Model { get; set; }

        public ITargetResolution Resolution { get; set; }

        public int SelectedOrientationIndex { get; set; }

        public IDisplayInfo Series { get; set; }

        public TargetChangeSelectionNotification Clone()
        {
            return new TargetChangeSelectionNotification()
            {
                Model = Model?.Clone(),
                Series = Series?.Clone(),
                Resolution = Resolution?.Clone(),
                SelectedOrientationIndex = SelectedOrientationIndex
            };
        }

        #endregion
    }
}
