/*
 * Lets the user pick an alarm binding source. It loads a list of roots: the all-alarm object, then
 * the operation log, then each alarm group the service returns. The rows of the chosen root are
 * shown through a paged item source provider. Changing the root or either alarm-type toggle resets
 * the provider's object type and filters and asks it to refresh, and a callback then turns a row
 * id or index into a grid selection. InitializeAsyncOverride must run first, because Refresh does
 * nothing while PageSource is null and UpdateInitialBindingValue reads RootItems by position.
 */
using System.Linq;
using Bellero.Core;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.DataVirtualization;
using Bellero.Core.TabManagement;
using Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;
using Bellero.ThemesShared.Controls;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;
using Bellero.UI.Shared.Common;
using Domain.Core.AlarmManagement;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using Application = System.Windows.Application;
using System.Globalization;

namespace Bellero.Modules.AlarmManagement.ViewModels.Dialogs;

public class AlarmBindingSelectorViewModel : BindingSourceAndPropertySelectorViewModelBase, IDataGridViewModelBase
{
    public AlarmBindingSelectorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
        : base(uiServiceProvider, serviceClientFactory)
    {
    }

    private AlarmBindingItemSourceProvider _pageSource;
    private IList<PropertyObject> _rootItems;
    private PropertyObject _selectedRootItem;
    private SelectionInfo _dataGridSelectionInfo;
    /// <summary>
    /// Both toggles start true, so both alarm types are shown until one is switched off.
    /// </summary>
    private bool _canShowLevelAlarm = true;
    private bool _canShowBoolAlarm = true;

    public IBaseGrid BaseGrid { get; set; }

    public RangeCollection SelectedRanges { get; set; }

    public bool IsSourceMissing { get; set; }

    public SelectionInfo DataGridSelectionInfo
    {
        get => _dataGridSelectionInfo;
        set => SetProperty(ref _dataGridSelectionInfo, value);
    }

    public AlarmBindingItemSourceProvider PageSource
    {
        get => _pageSource;
        private set => SetProperty(ref _pageSource, value);
    }

    public IList<PropertyObject> RootItems
    {
        get => _rootItems;
        private set => SetProperty(ref _rootItems, value);
    }

    /// <summary>
    /// A new root refreshes with no property and row 0 selected. UpdateInitialBindingValue writes
    /// the backing field instead, so it can refresh with its own selection.
    /// </summary>
    public PropertyObject SelectedRootItem
    {
        get => _selectedRootItem;
        set
        {
            if (SetProperty(ref _selectedRootItem, value))
            {
                Refresh(null, 0);
                // IsAlarmGroupSelected is computed from SelectedRootItem, so its change has to be
                // raised here by hand.
                OnPropertyChanged(nameof(IsAlarmGroupSelected));
            }
        }
    }

    public bool IsAlarmGroupSelected => SelectedRootItem?.Type == ObjectType.AlarmGroup;

    public bool CanShowBoolAlarm
    {
        get => _canShowBoolAlarm;
        set
        {
            if (SetProperty(ref _canShowBoolAlarm, value))
            {
                Refresh(null, 0);
            }
        }
    }

    public bool CanShowLevelAlarm
    {
        get => _canShowLevelAlarm;
        set
        {
            if (SetProperty(ref _canShowLevelAlarm, value))
            {
                Refresh(null, 0);
            }
        }
    }

    protected override bool UsePropertyStore => true;

    /// <summary>
    /// ConfigureAwait(true) resumes each step on the captured context, so the property setters
    /// below run where the awaits started.
    /// </summary>
    public override async Task InitializeAsyncOverride()
    {
        var alarmService = ServiceClientFactory.GetInstance<IAlarmService>(Options.StoreInfo);
        var appEnvService = UiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();

        PageSource = new AlarmBindingItemSourceProvider(Options.StoreInfo, ServiceClientFactory,
            appEnvService, o => new AlarmBindingRowItem(o), false);

        var allAlarm = await alarmService.GetAllAlarmAsync(default).ConfigureAwait(true);
        var operationLog = await alarmService.GetOperationLogAsync(default).ConfigureAwait(true);
        // The order is relied on elsewhere: index 0 is the all-alarm root and index 1 is the
        // operation log. This list always has at least these two entries.
        var alarmGroups = new List<PropertyObject> { allAlarm, operationLog };

        await foreach (var alarmGroup in alarmService.GetByIdsAsync<AlarmGroup>(null, null, default).ConfigureAwait(true))
        {
            alarmGroups.Add(alarmGroup);
        }

        RootItems = alarmGroups;


        // An existing alarm binding, or any initial source, restores the previous selection.
        // Otherwise the source counts as missing.
        if (Options.BindingType == BindingType.Alarm && (Options.InitialBindingValue?.BindingType == BindingType.Alarm || Options.InitialBindingSource != null))
        {
            IsSourceMissing = false;
            UpdateInitialBindingValue();
        }
        else
        {
            IsSourceMissing = true;
            // An initial value with empty binding text leaves no root selected, so Refresh takes
            // its null branch. Any other case starts on the all-alarm root.
            SelectedRootItem = Options.InitialBindingValue != null && string.IsNullOrEmpty(Options.InitialBindingValue.BindingText) ? null : RootItems[0];
        }

    }

    /// <summary>
    /// Maps PrimaryBindingSource to a root and a row. AllAlarm, OperationLog and AlarmGroup select
    /// row 0 of their root. AlarmObject finds its group from the first name segment of its full
    /// name and selects its own row by id.
    /// </summary>
    private void UpdateInitialBindingValue()
    {
        SelectedRanges?.Clear();
        var source = Options.PrimaryBindingSource;
        if (source is null)
        {
            SelectedRootItem = RootItems[0];
            return;
        }

        PropertyObject rootItem;
        Guid? idToSelect = default;
        int? indexToSelect = default;

        switch (source.ObjectType)
        {
            case ObjectType.AllAlarm:
                rootItem = RootItems[0];
                indexToSelect = 0;
                break;
            case ObjectType.OperationLog:
                rootItem = RootItems[1];
                indexToSelect = 0;
                break;
            case ObjectType.AlarmGroup:
                // If no group has this id, rootItem is null and Refresh clears the grid.
                rootItem = RootItems.FirstOrDefault(obj => obj.UniqueId == source.ObjectId);
                indexToSelect = 0;
                break;
            case ObjectType.AlarmObject:
                var alarmGroupName = source.ObjectFullName.EnumeratePropertyNames().FirstOrDefault();
                rootItem = alarmGroupName is not null
                    ? RootItems.FirstOrDefault(obj => obj.Name == alarmGroupName)
                    : null;
                idToSelect = source.ObjectId;
                break;
            // These types, and any other type, leave the current root and selection untouched, and
            // no refresh is made.
            case ObjectType.IBinding:
            case ObjectType.ISecurityObject:
            case ObjectType.Root:
                return;
            default:
                return;
        }

        // Setting the backing field skips the setter's Refresh(null, 0), so the refresh below can
        // carry the wanted index or id.
        _selectedRootItem = rootItem;

        OnPropertyChanged(nameof(SelectedRootItem));
        OnPropertyChanged(nameof(IsAlarmGroupSelected));

        Refresh(source.PropertyFullName, indexToSelect, idToSelect);
    }

    /// <summary>
    /// The third argument of SetRequestedObjectType is true only when both alarm types are switched
    /// off.
    /// </summary>
    private void Refresh(string propertyToSelect, int? indexToSelect = default, Guid? idToSelect = default)
    {
        var objectSource = SelectedRootItem;

        if (PageSource is null)
        {
            return;
        }

        // With no root, the selection is cleared and the provider refreshes with no callback, so
        // nothing gets reselected.
        if (objectSource is null)
        {
            SelectedRanges?.Clear();
            PageSource.SetRequestedObjectType(null, null, !CanShowBoolAlarm && !CanShowLevelAlarm);
            PageSource.RequestRefresh(null, true);
            return;
        }

        SelectedProperty = propertyToSelect;
        PageSource.SetRequestedObjectType(objectSource.Type, objectSource.UniqueId, !CanShowBoolAlarm && !CanShowLevelAlarm);
        PageSource.ClearAdditionalFilters();

        // Group rows are narrowed to the group's id, written as an uppercase hyphenated GUID
        // string. A type filter is added only when exactly one toggle is on. With both on, every
        // type is shown; with both off, only the flag above is passed.
        if (objectSource.Type == ObjectType.AlarmGroup)
        {
            PageSource.AddAdditionalFilter(nameof(AlarmObject.AlarmGroupId), new[] { objectSource.UniqueId.ToString("D", CultureInfo.InvariantCulture).ToUpperInvariant() }, FilterConditionType.In);
            if (CanShowBoolAlarm && !CanShowLevelAlarm)
            {
                PageSource.AddAdditionalFilter(nameof(AlarmObject.AlarmRecordType), new[] { (int)AlarmType.Bool }, FilterConditionType.In);
            }
            else if (!CanShowBoolAlarm && CanShowLevelAlarm)
            {
                PageSource.AddAdditionalFilter(nameof(AlarmObject.AlarmRecordType), new[] { (int)AlarmType.Level }, FilterConditionType.In);
            }
        }

        PageSource.RequestRefresh(() => RefreshCallback(idToSelect, indexToSelect), false);
    }

    /// <summary>
    /// Does nothing until the grid has supplied SelectedRanges, and while the source is still
    /// missing.
    /// </summary>
    private async Task RefreshCallback(Guid? idToSelect, int? indexToSelect)
    {
        if (SelectedRanges is null || IsSourceMissing)
        {
            return;
        }

        SelectedRanges.Clear();

        if (idToSelect is not null)
        {
            // The provider index is shifted by one before use, so an index of 4 selects 5.
            indexToSelect = await PageSource.GetIndexByIdAsync(idToSelect.Value);
            indexToSelect += 1;
        }

        if (indexToSelect is not null)
        {
            DataGridSelectionInfo = new SelectionInfo(indexToSelect.Value);
        }
    }

    public override bool IsSearchSupported => false;

    public override void Search(string searchText)
    {
    }

    /// <summary>
    /// Runs on the dispatcher at ApplicationIdle priority. It takes the first selected index, or -1
    /// when nothing is selected, and ignores rows that are not AlarmBindingRowItem.
    /// </summary>
    public async void SelectedItemsChanged(RangeCollection selectedItems)
    {
        await Application.Current.Dispatcher.InvokeAsync(async () =>
        {
            var selectedIndex = selectedItems?.GetFirstSelectionIndexOrDefault(-1) ?? -1;
            if (selectedIndex < 0 || !(BaseGrid.GetItemByIndex(selectedIndex) is AlarmBindingRowItem selectedItem))
            {
                return;
            }

            await SetSelectedItemAsync(selectedItem.PropertyObject).ConfigureAwait(true);
            // Clearing the flag lets later refresh callbacks restore a selection again.
            IsSourceMissing = false;
        }, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// Re-requests the data with the current filters and no reselection callback.
    /// </summary>
    public void RefreshView()
    {
        PageSource?.RequestRefresh(null, true);
    }

    /// <summary>
    /// Returns null when either argument is null or the source type has no prefix. A null property
    /// gives null, while an empty property gives the prefix alone. An alarm object's path uses the
    /// selected root's name as its group segment, not a name read from the object.
    /// </summary>
    protected override string GetBindingText(PropertyObject source, string property)
    {
        if (source is null || property is null)
        {
            return null;
        }

        var result = source.Type switch
        {
            ObjectType.AllAlarm => "$AllAlarm",
            ObjectType.OperationLog => "$OperationLog",
            ObjectType.AlarmGroup => PropertyExtensions.JoinPropertyNames("$AlarmGroup", source.Name),
            ObjectType.AlarmObject => PropertyExtensions.JoinPropertyNames("$Alarm", SelectedRootItem.Name, source.Name),
            _ => null
        };

        if (string.IsNullOrEmpty(result))
        {
            return null;
        }

        return !string.IsNullOrEmpty(property) ? PropertyExtensions.JoinPropertyNames(result, property) : result;
    }
}
