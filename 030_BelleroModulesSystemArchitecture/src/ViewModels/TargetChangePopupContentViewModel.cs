/*
 * Backs the target change dialog: it loads the project's current target asynchronously, lets the
 * user pick a series, model, resolution and orientation, shows a localized warning about the
 * change, and on OK packs the choice into a TargetDialogContext. Choosing a series refilters the
 * model list, which selects its first model, which loads that device's info and a default
 * resolution. Each of these setters re-evaluates whether OK is enabled, and OK is enabled only
 * when the selection differs from the current target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class TargetChangePopupContentViewModel : DialogViewModelBase
    {
        private readonly ISupportedTargetProvider _supportedTargetProvider;
        private readonly ITargetProvider _targetProvider;
        private readonly IServiceClientFactory _serviceFactory;
        /// <summary>
        /// Old target types for which picking a model from the allowed puppy list raises the OPC
        /// warning; compared case-insensitively.
        /// </summary>
        private readonly IEnumerable<string> _supportedOpcServerTarget = new List<string> { Defines.Aurora22, Defines.Aurora, Defines.Ipc };
        private IEnumerable<string> _allowedPuppyTargetSeries;
        private IEnumerable<string> _allowedZensaitargets;
        private IEnumerable<string> _allowedKabutoTargets;
        /// <summary>
        /// Orientation index of the installed target (0 landscape, 1 portrait), or -1 until loading
        /// finishes; CanExecuteOkCommand compares the selection against it.
        /// </summary>
        private int _oldSelectedOrientationIndex = -1;
        private string _currentTargetOrientation;

        private string _currentTargetResolution;
        private IDisplayInfo _currentTargetSeries;
        private Domain.Core.SystemArchitecture.IDisplayInfo _currentTargetModel;
        private TargetDeviceInfo _deviceInfo;
        private IEnumerable<IDisplayInfo> _models;
        private IDisplayInfo _selectedModel;
        private TargetResolution _selectedResolution;
        private IDisplayInfo _selectedTargetSeries;
        private bool _showCurrentModel;
        private bool _showNewModel;
        /// <summary>
        /// -1 means no orientation chosen yet, which keeps OK disabled unless the model itself has
        /// changed.
        /// </summary>
        private int _selectedOrientationIndex = -1;
        private IEnumerable<IDisplayInfo> _targetSeries;
        private string _warningMessage;

        /// <summary>
        /// Starts as an empty context and is replaced with the user's choice in ExecuteOkAsync.
        /// </summary>
        public sealed override DialogContext DialogContext { get; protected set; } = new TargetDialogContext();

        public TargetChangePopupContentViewModel(IServiceClientFactory serviceClientFactory)
        {
            if (serviceClientFactory == null)
            {
                throw new ArgumentNullException("serviceClientFactory");
            }

            _serviceFactory = serviceClientFactory;
            _targetProvider = serviceClientFactory.GetInstance<ITargetProvider>();
            _supportedTargetProvider = serviceClientFactory.GetInstance<ISupportedTargetProvider>();
            // The continuation runs on the synchronization context captured here, so all the
            // property setters and their notifications run there; x.Result rethrows if loading the
            // target failed.
            serviceClientFactory.GetInstance<ITargetService>().GetCurrentTargetAsync().ContinueWith(x =>
            {
                var currentTarget = x.Result;
                TargetSeries = _targetProvider.GetSeries().Where(displayInfo => displayInfo.Name != Defines.KanpaiSeriesName);
                CurrentTargetSeries = _targetProvider.GetSeriesDisplayInfo(currentTarget.Series);
                ShowCurrentModel = CurrentTargetSeries.Name.Equals(Defines.Pc, StringComparison.Ordinal) == false;
                CurrentTargetModel = _targetProvider.GetModelDisplayInfo(currentTarget.Series, currentTarget.Model);
                // Must follow the assignments of CurrentTargetSeries and CurrentTargetModel,
                // because this setter reads both names to look up the old target type. It also
                // replaces Models and selects their first entry, which the next step overrides
                // with the installed model if that model survived the support filter.
                SelectedTargetSeries = CurrentTargetSeries;
                if (Models.Contains(this.CurrentTargetModel))
                {
                    SelectedModel = this.CurrentTargetModel;
                }

                // This string must equal one resolution's DisplayValue, because First below throws
                // InvalidOperationException when none matches.
                string installedResolutionName = currentTarget.GetProperty(Defines.Resolution).GetValue().ToString();
                IList<TargetResolution> currentTargetResolutions = currentTarget.TargetDeviceInfo.Resolutions;

                this.DeviceInfo = currentTarget.TargetDeviceInfo;
                var currentOrientation = currentTarget.Orientation;
                TargetResolution selectedResolution = currentTargetResolutions.First(r => r.DisplayValue == installedResolutionName);
                CurrentTargetResolution = installedResolutionName;
                CurrentTargetOrientation = GetLocalizationText(currentTarget.Orientation == ScreenOrientation.Portrait ? "PI_Portrait" : "PI_Landscape");
                // A portrait target gives 1, which ExecuteOkAsync turns back into IsPortrait =
                // true because any non-zero index counts as portrait.
                _oldSelectedOrientationIndex = currentOrientation == ScreenOrientation.Portrait ? 1 : 0;
                SelectedOrientationIndex = _oldSelectedOrientationIndex;
                // Set last so the installed resolution replaces the default that the SelectedModel
                // setter picked from the device's list.
                SelectedResolution = selectedResolution;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public string WarningMessage
        {
            get
            {
                return _warningMessage;
            }

            set
            {
                SetProperty(ref _warningMessage, value, "WarningMessage");
            }
        }

        public IEnumerable<IDisplayInfo> Models
        {
            get
            {
                return _models;
            }

            set
            {
                // Only a list that differs from the stored one resets the selection; its first
                // model is selected, or null when the list is empty.
                if (SetProperty(ref _models, value, "Models"))
                {
                    this.SelectedModel = _models.FirstOrDefault();
                }
            }
        }

        public int SelectedOrientationIndex
        {
            get
            {
                return _selectedOrientationIndex;
            }

            set
            {
                this.SetProperty(ref _selectedOrientationIndex, value, "SelectedOrientationIndex");
                // OK is re-evaluated on every assignment, even when the value is unchanged.
                this.InvalidateCanExecute();
            }
        }

        public TargetDeviceInfo DeviceInfo
        {
            get
            {
                return _deviceInfo;
            }

            set
            {
                this.SetProperty(ref _deviceInfo, value, "DeviceInfo");
            }
        }

        public IDisplayInfo SelectedModel
        {
            get
            {
                return _selectedModel;
            }

            set
            {
                SetProperty(ref _selectedModel, value, "SelectedModel");
                // The warning is based on the installed target's type, looked up from
                // CurrentTargetSeries and CurrentTargetModel. UpdateModelWarningMessage can only
                // set a warning and never clears it, so an earlier warning from the series setter
                // stays unless it is replaced.
                if (value != null && SelectedTargetSeries != null && SelectedModel != null)
                {
                    string targetType = this._targetProvider.GetTargetDeviceInfo(CurrentTargetSeries.Name, CurrentTargetModel.Name).TargetType;
                    UpdateModelWarningMessage(value.DisplayName, targetType);
                }

                if (_selectedModel == null)
                {
                    return;
                }

                // Loads device info for the selected series and model pair. A resolution that is
                // already chosen is kept; only when none is chosen does the new device's first
                // resolution become the selection.
                this.DeviceInfo = _targetProvider.GetTargetDeviceInfo(SelectedTargetSeries?.Name, SelectedModel?.Name);
                if (SelectedResolution == null)
                {
                    SelectedResolution = this.DeviceInfo.Resolutions.FirstOrDefault();
                }

                InvalidateCanExecute();
            }
        }

        public TargetResolution SelectedResolution
        {
            get
            {
                return _selectedResolution;
            }

            set
            {
                this.SetProperty(ref this._selectedResolution, value, "SelectedResolution");
                this.InvalidateCanExecute();
            }
        }

        public IDisplayInfo SelectedTargetSeries
        {
            get
            {
                return _selectedTargetSeries;
            }

            set
            {
                // The warning is recomputed before the value is stored and even when the series
                // has not changed; UpdateSeriesWarningMessage clears the previous text first.
                if (value != null)
                {
                    string targetType = this._targetProvider.GetTargetDeviceInfo(CurrentTargetSeries.Name, CurrentTargetModel.Name).TargetType;
                    UpdateSeriesWarningMessage(value.DisplayName, targetType);
                }

                if (SetProperty(ref _selectedTargetSeries, value, "SelectedTargetSeries"))
                {
                    IEnumerable<Domain.Core.SystemArchitecture.IDisplayInfo> displayInfos = _targetProvider.GetTargetModels(_selectedTargetSeries?.Name);
                    // When the series has a name, only models that the supported-target provider
                    // accepts are offered; ToList runs that filter once instead of on every
                    // enumeration of Models.
                    if (_selectedTargetSeries != null && !string.IsNullOrEmpty(_selectedTargetSeries.Name))
                    {
                        Models = displayInfos.Where(x => _supportedTargetProvider.CanSupportModel(_selectedTargetSeries.Name, x.Name)).ToList();
                    }
                    else
                    {
                        Models = displayInfos;
                    }
                }

                InvalidateCanExecute();
                if (_selectedTargetSeries != null)
                {
                    // Hides the new model for the PC series; a null selection leaves the flag as
                    // it was.
                    ShowNewModel = _selectedTargetSeries.Name.Equals(Defines.Pc, StringComparison.Ordinal) == false;
                }
            }
        }

        private IEnumerable<string> AllowedPuppyTargetSeries
        {
            get
            {
                // Built on the first read and cached in the field afterwards; the other two
                // allowed lists work the same way.
                return this._allowedPuppyTargetSeries ?? (this._allowedPuppyTargetSeries = GetAllowedPuppyTargetSeries());
            }
        }

        private IEnumerable<string> AllowedZensaitargets
        {
            get
            {
                return this._allowedZensaitargets ?? (this._allowedZensaitargets = GetAllowedZensaiTargetSeries());
            }
        }

        private IEnumerable<string> AllowedKabutoTargets
        {
            get
            {
                return this._allowedKabutoTargets ?? (this._allowedKabutoTargets = GetAllowedKabutoTargetSeries());
            }
        }

        public IEnumerable<IDisplayInfo> TargetSeries
        {
            get
            {
                return this._targetSeries;
            }

            set
            {
                SetProperty(ref _targetSeries, value, "TargetSeries");
            }
        }

        public IDisplayInfo CurrentTargetModel
        {
            get
            {
                return _currentTargetModel;
            }

            set
            {
                SetProperty(ref _currentTargetModel, value, "CurrentTargetModel");
            }
        }

        public IDisplayInfo CurrentTargetSeries
        {
            get
            {
                return _currentTargetSeries;
            }

            set
            {
                SetProperty(ref _currentTargetSeries, value, "CurrentTargetSeries");
            }
        }

        public string CurrentTargetResolution
        {
            get
            {
                return _currentTargetResolution;
            }

            set
            {
                SetProperty(ref _currentTargetResolution, value, "CurrentTargetResolution");
            }
        }

        public string CurrentTargetOrientation
        {
            get
            {
                return this._currentTargetOrientation;
            }

            set
            {
                SetProperty(ref _currentTargetOrientation, value, "CurrentTargetOrientation");
            }
        }

        public bool ShowCurrentModel
        {
            get
            {
                return _showCurrentModel;
            }

            set
            {
                SetProperty(ref _showCurrentModel, value, "ShowCurrentModel");
            }
        }

        public bool ShowNewModel
        {
            get
            {
                return _showNewModel;
            }

            set
            {
                SetProperty(ref _showNewModel, value, "ShowNewModel");
            }
        }

        private void InvalidateCanExecute()
        {
            // Sends the OkCommand re-evaluation to the application's UI dispatcher at Loaded
            // priority and waits for it to finish, so setters that run on another thread can still
            // refresh the command.
            Application.Current.Dispatcher.Invoke(
                () =>
                {
                    this.OkCommand.InvalidateCanExecute();
                },
                DispatcherPriority.Loaded);
        }

        private void UpdateModelWarningMessage(string newTargetModel, string oldTargetType)
        {
            // Keeps only the text before the first space, so a display name "ABC 10" becomes
            // "ABC".
            if (newTargetModel.Contains(" "))
            {
                newTargetModel = newTargetModel.Remove(newTargetModel.IndexOf(" ", System.StringComparison.Ordinal));
            }

            // Applies only when the installed target is of the Kanpai type and the trimmed name is
            // found in an allowed puppy entry.
            if (oldTargetType.Equals(Defines.Kanpai, StringComparison.OrdinalIgnoreCase)
                && this.AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel)))
            {
                this.WarningMessage = GetLocalizationText("DISPLAY_UNIT_CHANGE_OPC_WARNING");
            }
        }

        /// <summary>
        /// Entries are matched by substring: a trimmed display name counts as allowed when any
        /// entry contains it, so "ABC" matches an entry "ABC10X".
        /// </summary>
        private static IEnumerable<string> GetAllowedPuppyTargetSeries()
        {
            return new List<string>
            {
                "GP4100", "GP-4115T", "GP-4116T", "GP-4114T", "HMISTO", "GP4000"
            };
        }

        private static IEnumerable<string> GetAllowedZensaiTargetSeries()
        {
            return new List<string>
            {
                "SP5000", "SP5500TPD+SP5B10", "SP5600TPD+SP5B10", "SP5660TPD+SP5B10", "SP5700TPD+SP5B10",
                "SP5600WAD+SP5B10", "SP5500WAD+SP5B10", "SP5400WAD+SP5B10", "ZGPADEXP1+SP5B10", "HMIGTU",
                "HMIDT542+HMIG3U", "HMIDT642+HMIG3U", "HMIDT643+HMIG3U", "HMIDT732+HMIG3U", "HMIDT651+HMIG3U",
                "HMIDT551+HMIG3U", "HMIDT351+HMIG3U", "HMIZMDAEX+HMIG3U"
            };
        }

        private static IEnumerable<string> GetAllowedKabutoTargetSeries()
        {
            return new List<string>
            {
                "SP5000X", "SP5490WAD**+SP5B90**", "SP5690WAD**+SP5B90**", "SP5790WAD**+SP5B90**", "HMIGTUX",
                "HMIDT35X**+HMIG3X**", "HMIDT65X**+HMIG3X**", "HMIDT75X**+HMIG3X**"
            };
        }

        private void UpdateSeriesWarningMessage(string newTargetModel, string oldTargetType)
        {
            // Cleared first so that a warning from an earlier series does not remain when none of
            // the rules below applies.
            this.WarningMessage = string.Empty;
            if (newTargetModel.Contains(" "))
            {
                newTargetModel = newTargetModel.Remove(newTargetModel.IndexOf(" ", System.StringComparison.Ordinal));
            }

            // The branches are checked in order. With a Zenzai or Kabuto installed type, a name
            // found in none of the three lists gives the general warning, and a name in the puppy
            // list gives the add-port OPC warning. A name found only in the Zensai or Kabuto lists
            // gives no warning.
            if (IsTargetTypeZenzaiOrKabuto(oldTargetType)
                && !this.AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel))
                && !this.AllowedZensaitargets.Any(str => str.Contains(newTargetModel))
                && !this.AllowedKabutoTargets.Any(str => str.Contains(newTargetModel)))
            {
                this.WarningMessage = GetLocalizationText("DISPLAY_UNIT_CHANGE_WARNING");
            }
            else if (IsTargetTypeZenzaiOrKabuto(oldTargetType)
                     && this.AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel)))
            {
                this.WarningMessage = GetLocalizationText("DISPLAY_UNIT_CHANGE_ADDPORT_OPC_WARNING");
            }
            else if (this._supportedOpcServerTarget.Contains(oldTargetType, StringComparer.OrdinalIgnoreCase)
                     && this.AllowedPuppyTargetSeries.Any(str => str.Contains(newTargetModel)))
            {
                this.WarningMessage = GetLocalizationText("DISPLAY_UNIT_CHANGE_OPC_WARNING");
            }
        }

        /// <summary>
        /// Case-insensitive, so "zenzai" and "KABUTO" both match.
        /// </summary>
        private static bool IsTargetTypeZenzaiOrKabuto(string oldTargetType)
        {
            return oldTargetType.Equals(Defines.Zenzai, StringComparison.OrdinalIgnoreCase)
                   || oldTargetType.Equals(Defines.Kabuto, StringComparison.OrdinalIgnoreCase);
        }

        private static string GetLocalizationText(string name)
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", name);
        }

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            // User-defined application limits are reset before the new target is handed back.
            _serviceFactory.GetInstance<IApplicationLimits>().UserDefinedLimits = null;
            // IsPortrait is set on the object returned by Clone rather than on SelectedResolution
            // itself.
            TargetResolution resolution = SelectedResolution.Clone();
            resolution.IsPortrait = SelectedOrientationIndex != 0;
            DialogContext = new TargetDialogContext
            {
                Series = SelectedTargetSeries.Name,
                Model = SelectedModel.Name,
                Resolution = resolution
            };
            return base.ExecuteOkAsync(obj);
        }

        protected override bool CanExecuteOkCommand(object obj)
        {
            // A different model enables OK at once, before the null checks below are made.
            if (SelectedModel != null && CurrentTargetModel != null && CurrentTargetModel.Equals(SelectedModel) == false)
            {
                return true;
            }

            if 
            (
                this.SelectedTargetSeries == null 
                || this.SelectedModel == null 
                || this.SelectedResolution == null 
                || this.CurrentTargetResolution == null 
                || this.SelectedOrientationIndex == -1
            )
            {
                return false;
            }

            // With the same series and the same resolution text (compared with the current
            // culture), only a change of orientation enables OK; for example, an installed
            // landscape target (0) with index 1 selected returns true.
            if (this.CurrentTargetSeries.Equals(this.SelectedTargetSeries) && this.CurrentTargetResolution.Equals(
                    this.SelectedResolution.DisplayValue,
                    StringComparison.CurrentCulture))
            {
                return !this.SelectedOrientationIndex.Equals(this._oldSelectedOrientationIndex);
            }

            // A different series or resolution enables OK.
            return true;
        }
    }
}
