/*
 * Drives the add-driver dialog. It loads PLC series from the device service, lets the user narrow
 * them with a display-name search, and shows the models of the chosen series with their details.
 * Selection cascades: setting a series loads its models and selects the first one, which fills the
 * CPU, link-interface, version and equipment text. On OK the code checks driver support and target
 * ports, then publishes the choice as an AddDriverDialogContext. DriverEquipmentBackupData
 * separately fetches drivers or equipment by id for backup.
 */
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Localization;
using Bellero.Utilities;
using Bellero.Modules.SystemArchitecture.Helpers;
using Bellero.Modules.SystemArchitecture.Models;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.SystemArchitecture;
using Prism.Commands;
using DelegateCommand = Prism.Commands.DelegateCommand;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SearchType = Domain.Core.SystemArchitecture.Enums.SearchType;
using Domain.Core.SystemArchitecture.Enums;
using Domain.Core.TargetManagement;
using Bellero.ThemesShared.Controls;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using System.IO;
using WPFLocalizeExtension.Engine;
using System.ComponentModel;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public sealed class AddDriverDialogViewModel : DialogViewModelBase
    {
        #region Constants

        public static double TargetHeight => 100;
        public const string ComportImageSource = @"../Images/COM_VXD.png";
        public const string DeviceView = "DEVICES_VIEW";
        public const string DriverModel = "DriverModel";
        public const string DriverSeries = "DriverSeries";
        public const string ImagePath = @"../Images/HMIDT.jpg";
        public const string IpAddress = "IpAddress";
        public const string ModelName = "HMIDT542+HMIG3U(800x600)";
        public const string SystemArchitecture = "SAV";
        /// <summary>
        /// Matched as a substring, so any port name containing it counts as a COM port in
        /// ValidateAddDriver.
        /// </summary>
        private const string ComPort = "COM";
        public const string SearchIconPath = @"pack://application:,,,/Bellero.Modules.SystemArchitecture;component/SystemArchitectureTools/Images/Search.png";
        public const string ClearSearchIconPath = @"pack://application:,,,/Bellero.Modules.SystemArchitecture;component/SystemArchitectureTools/Images/Cross.png";
        public const int TargetHeightValue = 100;
        public const string Driver = "Driver";

        #endregion // Constants

        #region fields

        /// <summary>
        /// Supplies the series list (GetPlcSeries) and each series' models (GetPlcModels), both
        /// filtered by _searchParams.
        /// </summary>
        private readonly IDeviceInfo _deviceService;
        /// <summary>
        /// Null means no filter. HandleSearch sets it to a display-name search, and ResetValues and
        /// SetSearchInitialValues clear it again.
        /// </summary>
        private SearchParams _searchParams;
        private string _cpuDetails;
        private string _modelDisplayName;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IDriverService _driverService;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Written by ValidateAddDriver and read by ExecuteOkAsync straight after, so it only
        /// reflects the most recent validation.
        /// </summary>
        private bool _canAddDriver;
        private bool? _dialogResult;
        private ObservableCollection<ModelDisplayInfo> _driversModelList;
        private ObservableCollection<DisplayInfo> _driversSeriesList;
        /// <summary>
        /// Set once a search has run with non-empty text. The next HandleSearch call then takes the
        /// reset branch, and while it is set a null series selection does not clear the model list.
        /// </summary>
        private bool _isSearchCompleted;
        private string _linkInterfaces;
        private string _noEquipment;
        private string _searchButtonImagePath;
        private string _searchString;
        private ModelDisplayInfo _selectedDriverModel;
        private DisplayInfo _selectedDriverSeries;
        private string _version;
        private string _waterMarkText;
        /// <summary>
        /// Created only when the app environment and its data path are present, with the DeviceInfo
        /// folder under that path. It localizes series, model and property keys.
        /// </summary>
        private readonly DriverCustomLocalizationTextProvider textProvider;

        #endregion

        #region ctor

        private const string DeviceInfoFolder = "DeviceInfo";
        private const string DefaultVersion = "V1.0.0";
        /// <summary>
        /// Assigned to ContentWidthHeight.
        /// </summary>
        private const string Manual = "Manual";

        /// <summary>
        /// Resolves services and builds the commands. Construction fails with an InvalidOperation
        /// exception when either service client cannot be obtained.
        /// </summary>
        public AddDriverDialogViewModel(IDeviceInfo service, IUIServiceProvider uiServiceProvider, IAppEnvService appEnvService)
        {
            _deviceService = service ?? throw new ArgumentNullException(nameof(service));
            _messageDialogService = uiServiceProvider.Resolve<IMessageDialogService>();
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();

            _driverService = _serviceClientFactory.GetInstance<IDriverService>(new StoreInfo()) ?? throw Exceptions.InvalidOperation("DriverService is not initialized.");
            _targetService = _serviceClientFactory.GetInstance<ITargetService>() ?? throw Exceptions.InvalidOperation("TargetService is not initialized.");


            CancelCommand = new DelegateCommand(HandleCancelCommand, () => true);
            // The lambda discards the Task from HandleSearch, so the command returns before the
            // search has finished.
            SearchCommand = new DelegateCommand(() => { HandleSearch(); }, () => true);
            LoadCommand = new DelegateCommand(OnLoadedWindow, () => true);

            CloseCommand = new DelegateCommand(HandleCloseCommand, () => true);

            DialogContext = new AddDriverDialogContext();
            ContentWidthHeight = Manual;

            if (appEnvService != null && appEnvService.BelleRoDataPath != null)
            {
                var deviceInfoFolderLocalizationPath = Path.Combine(appEnvService.BelleRoDataPath, DeviceInfoFolder);
                textProvider = new DriverCustomLocalizationTextProvider(deviceInfoFolderLocalizationPath);
            }

            // Every property change raised by the shared LocalizeDictionary reloads the series
            // list through OnApplicationLanguageChanged.
            LocalizeDictionary.Instance.PropertyChanged += OnApplicationLanguageChanged;


            SelectedRanges = new RangeCollection();
            // Not awaited, so the initial series load may still be running when the constructor
            // returns. OnLoadedWindow covers the case where no series has been selected yet.
            SetSearchInitialValues();
        }

        #endregion // ctor

        #region binding properties

        public DelegateCommand CancelCommand { get; }
        public DelegateCommand CloseCommand { get; }
        public string ContentWidthHeight { get; }
        public string CpuDetails { get => _cpuDetails; set => SetProperty(ref _cpuDetails, value); }
        public bool? DialogResult { get => _dialogResult; set => SetProperty(ref _dialogResult, value); }
        /// <summary>
        /// The getter also refreshes the watermark, so it follows the current language whenever the
        /// title is read.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                SetSearchWaterMarkText();
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "ADD_DRIVER");
            }
        }

        public ObservableCollection<ModelDisplayInfo> DriverModelList { get => _driversModelList; private set => SetProperty(ref _driversModelList, value); }

        public ObservableCollection<DisplayInfo> DriverSeriesList { get => _driversSeriesList; private set => SetProperty(ref _driversSeriesList, value); }

        public string LinkInterfaces { get => _linkInterfaces; set => SetProperty(ref _linkInterfaces, value); }

        public DelegateCommand LoadCommand { get; }

        public string NoEquipment { get => _noEquipment; set => SetProperty(ref _noEquipment, value); }

        public override DialogContext DialogContext { get; protected set; }

        public string SearchButtonImagePath { get => _searchButtonImagePath; set => SetProperty(ref _searchButtonImagePath, value); }
        public DelegateCommand SearchCommand { get; }

        /// <summary>
        /// Every edit resets the completed flag and the search icon. Non-empty text searches at
        /// once, which means on each change. Empty text reloads the full list with canSet false, so
        /// the reload does not write SearchString again.
        /// </summary>
        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                _isSearchCompleted = false;
                SearchButtonImagePath = SearchIconPath;
                if (!string.IsNullOrEmpty(value))
                {
                    // Because _isSearchCompleted was just cleared, HandleSearch takes its search
                    // branch here.
                    SearchCommand.Execute();
                    return;
                }

                SetSearchInitialValues(false);
            }
        }

        /// <summary>
        /// A null value is ignored, so clearing the model list cannot blank the selection. A new
        /// value refreshes the detail fields, and SearchString is re-notified so its bindings
        /// re-read the unchanged text.
        /// </summary>
        public ModelDisplayInfo SelectedDriverModel
        {
            get => _selectedDriverModel;
            set
            {
                if (value == null) return;
                if (!SetProperty(ref _selectedDriverModel, value)) return;
                SetDevicesDetails();
                OnPropertyChanged(nameof(SearchString));
            }
        }

        /// <summary>
        /// A non-null series loads its filtered models and selects the first. A null value outside
        /// a completed search clears the model list instead.
        /// </summary>
        public DisplayInfo SelectedDriverSeries
        {
            get => _selectedDriverSeries;
            set
            {
                if (value == null && !_isSearchCompleted)
                {
                    DriverModelList = null;
                    SelectedDriverModel = null;
                    SetProperty(ref _selectedDriverSeries, null);
                }

                SetProperty(ref _selectedDriverSeries, value);

                if (value == null) return;

                SetPlcModelList();
                OnPropertyChanged(nameof(SearchString));
            }
        }

        /// <summary>
        /// Sets _canAddDriver when the driver service supports the series and the target offers at
        /// least one of the model's ports. It then compares those ports with ports already used by
        /// existing drivers. Example: the target offers COM1, COM2 and ADDITIONALPORT1, so
        /// portComCount is 2 and hasAdditionalPort is true. If existing drivers use COM1 and COM2,
        /// usedComPort is 2 and usedAdditionalPort is 0, so the additional-port information dialog
        /// is shown. _canAddDriver stays true, so the add still goes ahead.
        /// </summary>
        private async Task ValidateAddDriver()
        {
            var isValid = await IsValidDriver().ConfigureAwait(true);
            var availablePorts = await GetSupportedPorts().ConfigureAwait(true);
            var supportedPorts = new List<string>();
            var portComCount = 0;
            var hasAdditionalPort = false;
            foreach (var supportedPort in availablePorts.ToArray())
            {
                supportedPorts.Add(supportedPort);
                // The COM test comes first and then continues, so a name containing both markers
                // counts only as a COM port.
                if (supportedPort.Contains(ComPort))
                {
                    portComCount++;

                    continue;
                }

                if (supportedPort.Contains("ADDITIONALPORT"))
                {
                    hasAdditionalPort = true;
                }
            }

            _canAddDriver = isValid && supportedPorts.Any();

            if (!_canAddDriver)
            {
                SystemArchitectureHelper.ShowDriverNotSupportedMessageDialog(_messageDialogService, SelectedDriverModel.DisplayName);
            }
            else
            {
                var usedComPort = 0;
                var usedAdditionalPort = 0;
                // A null filter reads the PortName value of every existing driver.
                await foreach (var port in _driverService.GetPropertyValuesAsync<Driver>("PortName", null).ConfigureAwait(true))
                {
                    var driverPort = port.ToString();
                    if (driverPort.Contains(ComPort))
                    {
                        usedComPort++;

                        continue;
                    }

                    if (driverPort.Contains("ADDITIONALPORT"))
                    {
                        usedAdditionalPort++;
                    }
                }

                // The dialog is tied to equality: if more COM ports are used than counted, nothing
                // is shown.
                if (usedComPort == portComCount)
                {
                    if (hasAdditionalPort && usedAdditionalPort == 0)
                    {
                        SystemArchitectureHelper
                            .ShowAdditionalPortNotSupportedMessageDialog(_messageDialogService, "SPECIFIC_UNIT_ADDITION_INFORMATION",
                                "CONNECT_TO_TARGET");
                    }
                }

            }
        }

        public string ModelDisplayName { get => _modelDisplayName; set => SetProperty(ref _modelDisplayName, value); }

        public string Version { get => _version; set => SetProperty(ref _version, value); }

        public RangeCollection SelectedRanges { get; }

        public string WatermarkText { get => _waterMarkText; set => SetProperty(ref _waterMarkText, value); }

        #endregion // binding properties

        #region public methods

        /// <summary>
        /// Clears any active search before the base class handles closing.
        /// </summary>
        public override bool OnClosing()
        {
            ResetValues();
            return base.OnClosing();
        }

        #endregion public methods

        #region protected methods

        /// <summary>
        /// Returns false, keeping the dialog open, when no series or model is selected or when
        /// validation fails.
        /// </summary>
        protected override async Task<bool> ExecuteOkAsync(object obj)
        {
            if (_selectedDriverModel == null || _selectedDriverSeries == null)
            {
                return false;
            }

            await ValidateAddDriver();
            if (!_canAddDriver)
            {
                return false;
            }

            var serviceClientFactory = _serviceClientFactory.GetInstance<ITargetService>();
            var target = await serviceClientFactory.GetCurrentTargetAsync().ConfigureAwait(true);
            // Resolves the same port list that ValidateAddDriver checked and stores it under
            // "SelectedPortList" next to the selected series object.
            var supportedPorts = target.TargetDeviceInfo.GetPorts(_selectedDriverModel.ModelInfo.SupportedPorts);
            var additionalData = new Dictionary<string, object> { { DriverSeries, _selectedDriverSeries }, { "SelectedPortList", supportedPorts } };
            try
            {
                DialogContext = new AddDriverDialogContext
                {
                    InternalName = SelectedDriverModel.ModelInfo.SeriesInternalName,
                    Data = additionalData,
                    EquipmentInternalName = SelectedDriverModel.ModelInfo.ModelInternalName,
                    DialogResult = true,
                    DisplayName = _selectedDriverSeries.DisplayName
                };
            }
            catch (SystemUnexpectedBehaviorException exc)
            {
                // On failure an error is shown and DialogResult becomes null, leaving the previous
                // context in place.
                ShowMessageForUnexpectedError(exc.MessageKey);
                return false;
            }

            // Reached only when the context was built.
            DialogResult = true;
            return true;
        }


        #endregion protected methods

        #region private methods

        private void HandleCloseCommand()
        {
            ResetValues();
        }


        /// <summary>
        /// Does nothing when no search text is present. Otherwise clearing SearchString re-enters
        /// its setter, which reloads the unfiltered series list.
        /// </summary>
        private void ResetValues()
        {

            if (string.IsNullOrEmpty(SearchString))
                return;

            SearchString = string.Empty;
            SetSearchWaterMarkText();
            _searchParams = null;
            SearchButtonImagePath = SearchIconPath;
        }

        /// <summary>
        /// Resets the version to the default, optionally clears the search, and loads every series
        /// unfiltered. It localizes each series and model name in place, sorts the series by
        /// display name and selects the first, which cascades to models and details. An empty
        /// result leaves the current lists untouched. With canSet true, clearing a non-empty
        /// SearchString re-enters its setter, which starts a nested load with canSet false.
        /// </summary>
        private async Task SetSearchInitialValues(bool canSet = true)
        {
            Version = DefaultVersion;

            if (canSet)
            {
                SearchString = string.Empty;
            }

            SetSearchWaterMarkText();
            _searchParams = null;
            SearchButtonImagePath = SearchIconPath;

            var seriesInfoList = (await _deviceService.GetPlcSeries(null).ConfigureAwait(true)).ToList();
            if (!seriesInfoList.Any())
            {
                return;
            }

            seriesInfoList.ForEach(series =>
            {
                // Series names are resolved under "PLCs", while model names are resolved under
                // their own series name.
                series.DisplayName = textProvider.GetLocalizedStringForSeries(series.DisplayId, "PLCs");
                series.ModelInfoList.ForEach(x => { x.DisplayName = textProvider.GetLocalizedStringForSeries(x.DisplayId, series.SeriesName); });
            });

            var serieses = seriesInfoList
                .Select(x => new DisplayInfo(x.SeriesName, x.DisplayName, x));
            DriverSeriesList = serieses.OrderBy(x => x.DisplayName).ToObservableCollection();
            SelectedDriverSeries = DriverSeriesList.FirstOrDefault();
        }

        private void HandleCancelCommand()
        {
            DialogResult = false;
        }

        /// <summary>
        /// The search branch runs for fresh, non-empty text: it loads the filtered series and
        /// selects the first. If nothing matches, the null selection clears the model list because
        /// the completed flag is still false. Otherwise, with empty text or a search already
        /// completed (the clear icon is showing), it restores the full list and clears the text.
        /// </summary>
        private async Task HandleSearch()
        {
            if (!string.IsNullOrEmpty(_searchString) && !_isSearchCompleted)
            {
                SearchButtonImagePath = ClearSearchIconPath;
                _searchParams = new SearchParams { SearchKey = _searchString, SearchType = SearchType.DisplayName };
                await SetDriverSeriesList().ConfigureAwait(true);
                SelectedDriverSeries = DriverSeriesList.FirstOrDefault();
                // Set only when the search string is still present after the search has run.
                if (!string.IsNullOrEmpty(_searchString))
                {
                    _isSearchCompleted = true;
                }
            }
            else
            {
                _isSearchCompleted = false;
                await SetSearchInitialValues().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Unlike SetSearchInitialValues, this localizes only series names. Model names are
        /// localized later in SetPlcModelList.
        /// </summary>
        private async Task SetDriverSeriesList()
        {
            var seriesInfoList = await _deviceService.GetPlcSeries(_searchParams).ConfigureAwait(true);
            var serieses = seriesInfoList
                .Select(x => new DisplayInfo(x.SeriesName, textProvider.GetLocalizedStringForSeries(x.DisplayId, "PLCs"), x));
            DriverSeriesList = serieses.OrderBy(x => x.DisplayName).ToObservableCollection();
        }

        /// <summary>
        /// Skips loading when the constructor's load has already selected a series. Otherwise it
        /// loads using whatever search parameters are current.
        /// </summary>
        private async void OnLoadedWindow()
        {
            if (SelectedDriverSeries != null) return;
            await SetDriverSeriesList().ConfigureAwait(true);
            SelectedDriverSeries = DriverSeriesList.FirstOrDefault();
        }

        /// <summary>
        /// Example: searching "abc" matches a series shown as "ABC Series" but none of its model
        /// names, so the series' full model list is shown. The names are then localized, wrapped,
        /// and the first model is selected, which fills the details.
        /// </summary>
        private void SetPlcModelList()
        {
            var items = _deviceService.GetPlcModels(_selectedDriverSeries.Name, _searchParams);
            if (!items.Any() && _searchParams != null && _selectedDriverSeries.DisplayName.ToLowerInvariant().Contains(_searchParams.SearchKey.ToLowerInvariant()))
            {
                items = _selectedDriverSeries.SeriesInfo.ModelInfoList;

            }

            items.ForEach(x => { x.DisplayName = textProvider.GetLocalizedStringForSeries(x.DisplayId, SelectedDriverSeries.Name); });

            DriverModelList = items.Select(x => new ModelDisplayInfo(x, x.DisplayName)).ToObservableCollection();
            SelectedDriverModel = DriverModelList?.FirstOrDefault();
        }

        private void ShowMessage(string caption, string title)
        {
            var props = new MessageDialogInfo
            {
                Caption = caption,
                DefaultButton = MessageDialogResult.OK,
                Title = title,
                DialogButtons = MessageDialogButtonGroup.OK
            };

            _messageDialogService.ShowMessageDialog(props);
        }

        /// <summary>
        /// Looks up the caption under the given key, shows an OK-only error box and clears
        /// DialogResult.
        /// </summary>
        private void ShowMessageForUnexpectedError(string messageKey)
        {
            var caption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", messageKey);
            var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "ERROR");
            ShowMessage(caption, title);
            DialogResult = null;
        }

        /// <summary>
        /// Does nothing unless both a series and a model are selected.
        /// </summary>
        private void SetDevicesDetails()
        {
            if (SelectedDriverSeries == null || SelectedDriverModel == null)
            {
                return;
            }

            // When the model has localization keys for the property, their texts are joined.
            // Otherwise the model's raw text is used.
            CpuDetails = SelectedDriverModel.ModelInfo.PropertyLocalizationKeys.TryGetValue("CPU", out var cpuIds)
                             ? GetLocalizedPropertyDetails(cpuIds, SelectedDriverSeries.SeriesInfo.SeriesName)
                             : SelectedDriverModel.ModelInfo.CpuDetails;

            LinkInterfaces = SelectedDriverModel.ModelInfo.PropertyLocalizationKeys.TryGetValue("LinkInterface", out var linkInfIds)
                                 ? GetLocalizedPropertyDetails(linkInfIds, SelectedDriverSeries.SeriesInfo.SeriesName)
                                 : SelectedDriverModel.ModelInfo.LinkInterfaces;

            Version = SelectedDriverModel.ModelInfo.Version;
            var maxEquip = LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "MAX_EQUIPMENTSCOUNT");
            // Places the model's equipment count into the localized template. Example: a template
            // "Max {0}" and a count of 8 give "Max 8".
            NoEquipment = string.Format(CultureInfo.InvariantCulture, maxEquip, SelectedDriverModel.ModelInfo.NoEquipment);

            ModelDisplayName = textProvider.GetLocalizedStringForSeries(SelectedDriverModel.ModelInfo.DisplayId, SelectedDriverSeries.Name);
        }

        private void SetSearchWaterMarkText()
        {
            WatermarkText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "SEARCHWATERMARK");
        }

        /// <summary>
        /// False when no model is selected. Otherwise the driver service decides from the series
        /// internal name.
        /// </summary>
        private async Task<bool> IsValidDriver()
        {
            if (SelectedDriverModel == null) return false;

            return await _driverService.IsDriverSupported(SelectedDriverModel.ModelInfo.SeriesInternalName).ConfigureAwait(true);
        }

        /// <summary>
        /// Requires a selected model. ExecuteOkAsync checks for one before validation reaches this
        /// point.
        /// </summary>
        private async Task<IEnumerable<string>> GetSupportedPorts()
        {
            var target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            return target.TargetDeviceInfo.GetPorts(SelectedDriverModel.ModelInfo.SupportedPorts);
        }

        /// <summary>
        /// Texts are concatenated with no separator. Example: keys ["a", "b"] give text(a) followed
        /// by text(b), and a null list gives an empty string.
        /// </summary>
        private string GetLocalizedPropertyDetails(IList<string> propKeyList, string seriesName)
        {
            var blankDetails = string.Empty;
            return propKeyList == null
                       ? blankDetails
                       : propKeyList.Aggregate(blankDetails, (current, propKey) => current + textProvider.GetLocalizedStringForSeries(propKey, seriesName));
        }

        /// <summary>
        /// Clears the search and reloads the series in the new language.
        /// </summary>
        private void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            SetSearchInitialValues();
        }

        #endregion private methods
    }

    /// <summary>
    /// Supplies drivers or equipment, chosen by ObjectType, fetched by id with backup get options.
    /// </summary>
    public class DriverEquipmentBackupData : PropertyObjectBackupData
    {
        private readonly IDriverService _service;


        public DriverEquipmentBackupData(IDriverService service, IList<Guid> ids, ObjectType objectType)
        {
            _service = service;
            Ids = ids;
            ObjectType = objectType;
        }

        public sealed override ObjectType ObjectType { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null unless a caller assigns it.
        /// </summary>
        public override Dictionary<string, string> Metadata { get; set; }

        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            // The switch runs when the method is called, not during enumeration, so an unsupported
            // type throws immediately.
            return ObjectType switch
            {
                ObjectType.Driver => _service.GetByIdsAsync<Driver>(Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.Equipment => _service.GetByIdsAsync<Equipment>(Ids, GetOptions.Backup(), cancellationToken),
                _ => throw Exceptions.InvalidOperation("Invalid Object Type")
            };
        }
    }
}
