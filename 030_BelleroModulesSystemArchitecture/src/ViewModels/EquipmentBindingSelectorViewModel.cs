using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>
    /// View model for picking an equipment under a driver as a binding source; the grid pages
    /// equipment through PageSource, filtered by the selected driver.
    /// </summary>
    public class EquipmentBindingSelectorViewModel : BindingSourceAndPropertySelectorViewModelBase, IDataGridViewModelBase
    {
        private IList<NameIdPair> _drivers;
        private NameIdPair _selectedDriver;
        private IDriverService _driverService;
        private IList<Equipment> _equipments;
        private ItemsSourceProvider<Equipment, IDriverService> _pageSource;
        private SelectionInfo _dataGridSelectionInfo;
        private bool _showNoSourceObjectFoundMessage;

        public EquipmentBindingSelectorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider, serviceClientFactory)
        {
            SearchWatermark = LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", "EQUIPMENT_SEARCH_TEXT");
        }

        public override string SearchWatermark { get; }

        public override bool IsSearchSupported => true;

        public NameIdPair SelectedDriver
        {
            get => _selectedDriver;

            set
            {
                SetProperty(ref _selectedDriver, value);

                // Fire-and-forget: the setter cannot await, so the returned task is dropped and
                // any exception in it is not observed here.
                SetSelectedDriverAsync();
            }
        }

        public IList<Equipment> EquipmentList
        {
            get => _equipments;
            private set => SetProperty(ref _equipments, value);
        }

        public ItemsSourceProvider<Equipment, IDriverService> PageSource
        {
            get => _pageSource;
            private set => SetProperty(ref _pageSource, value);
        }

        public IList<NameIdPair> DriverList
        {
            get => _drivers;
            private set => SetProperty(ref _drivers, value);
        }

        public SelectionInfo DataGridSelectionInfo
        {
            get => _dataGridSelectionInfo;
            set => SetProperty(ref _dataGridSelectionInfo, value);
        }

        public bool ShowNoSourceObjectFoundMessage
        {
            get => _showNoSourceObjectFoundMessage;

            private set => SetProperty(ref _showNoSourceObjectFoundMessage, value);
        }

        public IBaseGrid BaseGrid { get; set; }

        public RangeCollection SelectedRanges { get; set; }

        /// <summary>
        /// When an item and an initial binding value exist, loads the Equipment list related to the selected Driver,
        /// selects its first Equipment and the first property.
        /// Refreshes grid source for the selected Driver.
        /// </summary>
        private async Task SetSelectedDriverAsync()
        {
            if (SelectedDriver is null)
            {
                return;
            }

            if (SelectedItem != null && Options.InitialBindingValue != null)
            {
                // Only equipment whose ParentId is the selected driver's id is loaded, so the
                // first one selected below belongs to that driver.
                var equipments = await _driverService.GetByFilterAsync<Equipment>(e => e.ParentId.Equals(SelectedDriver.UniqueId)).ToListAsync().ConfigureAwait(true);

                EquipmentList = equipments;

                await SetSelectedItemAsync(EquipmentList.FirstOrDefault()).ConfigureAwait(true);

                // Properties may be null or empty here, leaving SelectedProperty null.
                SelectedProperty = Properties?.FirstOrDefault();
            }

            RefreshPageSource();
        }

        private void RefreshPageSource()
        {
            // Old grid selection ranges refer to the previous driver's pages, so they are cleared
            // before the filter changes.
            SelectedRanges?.Clear();
            PageSource.ClearAdditionalFilters();

            // Replaces any earlier driver filter; without the clear above, filters for several
            // drivers would accumulate.
            PageSource.AddAdditionalFilter(new PageFilterItem(nameof(Equipment.ParentId), new[] { SelectedDriver.UniqueId }));

            // The callback reselects SelectedItem in the grid once the new page data is available.
            PageSource.RequestRefresh(() => RequestRefreshCallback());
        }

        private async Task RequestRefreshCallback()
        {
            if (SelectedItem != null)
            {
                var index = await PageSource.GetIndexByIdAsync(SelectedItem.UniqueId).ConfigureAwait(true);

                // A null index fails this test as well as a negative one, so an item absent from
                // the filtered pages leaves the grid selection unchanged.
                if (!(index >= 0))
                {
                    return;
                }

                DataGridSelectionInfo = new SelectionInfo(index.Value);
            }
        }

        public override void Search(string searchText)
        {
            if (PageSource is null)
            {
                return;
            }

            SelectedRanges?.Clear();

            // A new search can hide the current item, so the selection is dropped before the
            // refresh.
            SelectedItem = null;

            PageSource.SearchText = searchText;

            PageSource.RequestRefresh(async () =>
            {
                // The message is shown only for a non-blank search that yields zero rows; an empty
                // search never shows it.
                var showMessage = !string.IsNullOrWhiteSpace(searchText) && await PageSource.GetCountAsync(PageSource.PageFilters).ConfigureAwait(true)
                                  < 1;

                ShowNoSourceObjectFoundMessage = showMessage;
            }, true);
        }

        public override async Task InitializeAsyncOverride()
        {
            // Must run before anything that reads _driverService, including the SelectedDriver
            // setter triggered at the end of this method.
            _driverService = ServiceClientFactory.GetInstance<IDriverService>();

            var appEnvService = UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

            // Parent filtering is required, so the grid stays empty until RefreshPageSource adds a
            // driver filter.
            PageSource = new ItemsSourceProvider<Equipment, IDriverService>(null, ServiceClientFactory, appEnvService, CreateEquipmentItem)
            {
                IsParentFilterRequired = true
            };

            DriverList = await _driverService.GetNamesAndIdsAsync<Driver>().ToListAsync().ConfigureAwait(true);

            // When both the requested and the initial binding are driver equipment tags, the
            // primary source is used; otherwise the initial source.
            var source = Options.BindingType == BindingType.Equipment
                         && Options.InitialBindingValue?.BindingType == BindingType.Equipment
                             ? Options.PrimaryBindingSource
                             : Options.InitialBindingSource;

            /*This check is used in Symbols generation scenario for setting an initial Equipment object which is used for generating Symbols. When user
             opens Symbol generation wizard, a BindingSource is provided for the initial Equipment object which will be used by Symbol. This method
             checks if the BindingSource.ObjectId is not null, it tries to find the initial Equipment and sets its Driver as selected Driver and selects that
             Equipment. The Equipment matches because of the BindingSource.ObjectId value. Also, it
             selects the property of the BindingSource as SelectedProperty.*/
            if (source?.ObjectId != null)
            {
                await SetInitialValueAsync(source.ObjectId.Value, source.PropertyFullName).ConfigureAwait(true);
            }
            else
                /*This check is used in binding scenario. When there is no initial BindingSource or the InitialBindingValue has a BindingText,
                 SelectedDriver is set to the first Driver if there is any value in DriverList. Otherwise SelectedDriver is set to null. */
                SelectedDriver = source is null || !string.IsNullOrEmpty(Options.InitialBindingValue?.BindingText) ? DriverList?.FirstOrDefault() : null;
        }

        /// <summary>
        /// Sets the initial Equipment by finding it using the objId then selects the initial Equipment for the grid. Sets SelectedProperty for viewing
        /// the property in UI when it matches the initial BindingValue.
        /// </summary>
        /// <param name="objId">Equipment ObjectId.</param>
        private async Task SetInitialValueAsync(Guid objId, string propertyFullName)
        {
            var equipment = await _driverService.GetByFilterAsync<Equipment>(x => x.UniqueId.Equals(objId)).FirstOrDefaultAsync().ConfigureAwait(true);

            SelectedItem = equipment;

            if (SelectedItem is Equipment selectedEquipment)
            {
                if (DriverList.Any())
                {
                    // Falls back to the first driver if the equipment's parent is not in the list.
                    var driver = DriverList.FirstOrDefault(x => x.UniqueId == selectedEquipment.ParentId) ?? DriverList.First();

                    // Written to the field, not the property, so the setter's reload and
                    // first-item selection do not override the initial equipment.
                    _selectedDriver = new NameIdPair(driver.UniqueId, driver.Name);
                }

                SelectedProperty = propertyFullName;
                BindingText = Options.InitialBindingValue?.BindingText;

                // Called directly because bypassing the setter skipped it; the driver filter still
                // needs _selectedDriver set, so with an empty DriverList this would fail.
                RefreshPageSource();
            }
        }

        private static GridViewItem CreateEquipmentItem(Equipment equipment)
        {
            return new EquipmentItem(equipment);
        }

        /// <summary>
        /// Creates binding value in the format: $Device.DriverName.EquipmentName.PropertyName
        /// </summary>
        protected override string GetBindingText(PropertyObject source, string property)
        {
            if (source is null || property is null)
                return null;

            // An empty property yields the path without a property segment, for example
            // $Device.D1.Pump1 instead of $Device.D1.Pump1.Speed.
            return !string.IsNullOrEmpty(property)
                       ? PropertyExtensions.JoinPropertyNames("$Device", SelectedDriver.Name, source.Name, property)
                       : PropertyExtensions.JoinPropertyNames("$Device", SelectedDriver.Name, source.Name);
        }

        /// <summary>
        /// async void because it is an event-style handler; only the first selected row is used.
        /// </summary>
        public async void SelectedItemsChanged(RangeCollection selectedItems)
        {
            // A null collection or no selection gives -1 and nothing is selected.
            var index = selectedItems?.GetFirstSelectionIndexOrDefault() ?? -1;

            if (index >= 0 && BaseGrid.GetItemByIndex(index) is EquipmentItem item)
            {
                await SetSelectedItemAsync(item.PropertyObject).ConfigureAwait(true);
            }
        }

        public void RefreshView()
        {
            PageSource?.RequestRefresh(null, true);
        }
    }
}
