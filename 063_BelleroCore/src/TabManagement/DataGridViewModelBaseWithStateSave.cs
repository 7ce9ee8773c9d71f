using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Controls;
using Bellero.Core.Events;
using Bellero.Core.DataVirtualization;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Core.TabManagement
{
    /// <summary>
    /// The base of the editors whose view is a paged grid of the objects of type <typeparamref name="T"/>: it holds the
    /// grid's rows (<see cref="PageSource"/>, created by the editor in <see cref="OnInitialize"/>), its selection, its
    /// search text and filters, which it keeps while the editor is closed and shown again, and the objects of the
    /// selected rows as the property inspector shows them. A change of the editor's objects reads the rows again.
    /// </summary>
    public abstract class DataGridViewModelBaseWithStateSave<T, TService> : EditableDocumentViewModelBase, IDataGridViewModelBase
        where T : PropertyObject
        where TService : class, IServiceBase
    {
        private ItemsSourceProvider<T, TService> _pageSource;
        private RangeCollection _selectedRanges = new RangeCollection();
        private SelectionInfo _dataGridSelectionInfo;
        private SelectedObjectArgs _selectedObjectArgs;
        private string _filterText;
        private bool _isInitialized;
        private IDisposable _objectModifiedSubscription;

        protected DataGridViewModelBaseWithStateSave(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            AddCommand = new DelegateCommand(OnAdd, CanAdd);
        }

        /// <summary>The grid's rows.</summary>
        public ItemsSourceProvider<T, TService> PageSource
        {
            get => _pageSource;
            protected set => SetProperty(ref _pageSource, value);
        }

        /// <summary>The grid of the view, set by the view.</summary>
        public IBaseGrid BaseGrid { get; set; }

        public DelegateCommand AddCommand { get; }

        public RangeCollection SelectedRanges
        {
            get => _selectedRanges;
            set => SetProperty(ref _selectedRanges, value ?? new RangeCollection());
        }

        public SelectionInfo DataGridSelectionInfo
        {
            get => _dataGridSelectionInfo;
            set => SetProperty(ref _dataGridSelectionInfo, value);
        }

        /// <summary>The objects of the selected rows as the property inspector shows them.</summary>
        public SelectedObjectArgs SelectedObjectArgs
        {
            get => _selectedObjectArgs;
            private set => SetProperty(ref _selectedObjectArgs, value);
        }

        /// <summary>The text that the rows' names must hold; a change reads the rows again.</summary>
        public string FilterText
        {
            get => _filterText;
            set
            {
                if (SetProperty(ref _filterText, value) && PageSource != null)
                {
                    PageSource.SearchText = value;
                    PageSource.RequestRefresh();
                }
            }
        }

        /// <summary>The object that the next refresh selects.</summary>
        protected ObjectIdentifier PendingSelectionId { get; set; }

        /// <summary>The editor is the active document.</summary>

        /// <summary>The properties whose change moves or hides rows, so that the grid is read again.</summary>
        protected virtual string[] PropertyChangesRequireRefresh => Array.Empty<string>();

        /// <summary>The service of the editor's objects.</summary>
        protected abstract IServiceBase GetService();

        /// <summary>A new object that the add command adds.</summary>
        protected abstract T CreateNewItemToAdd();

        protected virtual bool CanAdd(object context) => false;

        protected virtual void OnAdd(object context)
        {
        }

        /// <summary>The editor became the active tab: the first time it creates its rows and reads them.</summary>
        protected override void OnActivate()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            if (PageSource != null && PageSource.StoreInfo == null)
            {
                // An editor made its rows' source before it knew its store: the rows are those of the store it edits.
                PageSource.StoreInfo = StoreInfo;
            }

            _objectModifiedSubscription = UiServiceProvider.Resolve<IEventManager>()?.Subscribe<ObjectModifiedEventArgs>(OnObjectModified);
            OnInitialize();
        }

        /// <summary>Sets the filters and reads the rows; an editor creates <see cref="PageSource"/> before it calls this.</summary>
        protected override void OnInitialize()
        {
            if (PageSource == null)
            {
                return;
            }

            InitFilters();
            PageSource.RequestRefresh(SelectPendingObject);
        }

        /// <summary>Sets the page source's filters: the base sets the search text; an editor adds its own.</summary>
        protected virtual void InitFilters()
        {
            PageSource.ClearAdditionalFilters();
            PageSource.SearchText = FilterText;
        }

        public void ClearFilterText() => FilterText = null;

        public void RefreshView() => PageSource?.RequestRefresh(SelectPendingObject);

        /// <summary>The grid's selection changed.</summary>
        public async void SelectedItemsChanged(RangeCollection selectedItems) =>
            await SelectedItemsChangedAsync(selectedItems).ConfigureAwait(true);

        /// <summary>Takes the selected rows and reads their objects for the property inspector.</summary>
        protected virtual async Task SelectedItemsChangedAsync(RangeCollection selectedItems)
        {
            SelectedRanges = selectedItems;
            var objects = new List<PropertyObject>();
            if (PageSource != null && SelectedRanges.Any())
            {
                var ids = await GetService().GetIdsByRangeAsync<T>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges)).ConfigureAwait(true);
                objects.AddRange(await GetPropertyObjectsAsync(ids.Select(id => new ObjectInfo(GetObjectType(), id)).ToList()).ConfigureAwait(true));
            }

            await SelectObjectsOverrideAsync(objects).ConfigureAwait(true);
        }

        /// <summary>Hands the objects to the property inspector.</summary>
        protected virtual async Task SelectObjectsOverrideAsync(IList<PropertyObject> selectedObjects) =>
            SelectedObjectArgs = await PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);

        /// <summary>The selection as the property inspector shows it.</summary>
        protected virtual Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects) =>
            Task.FromResult(new SelectedObjectArgs { SelectedObjects = selectedObjects ?? new List<PropertyObject>() });

        public virtual void ClearSelectedItems()
        {
            SelectedRanges?.Clear();
            SelectedObjectArgs = new SelectedObjectArgs();
        }

        protected bool IsAnyItemSelected() => SelectedRanges?.Any() == true;

        /// <summary>The object of the first selected row; null with no selection.</summary>
        protected async Task<T> GetSelectedModel()
        {
            var index = SelectedRanges?.GetFirstSelectionIndexOrDefault(-1) ?? -1;
            if (index < 0 || PageSource == null)
            {
                return null;
            }

            var ids = await GetService().GetIdsByRangeAsync<T>(PageSource.GetPageRequest(), new Domain.Core.Common.RangeCollection { new Domain.Core.Common.Range(index, index) }).ConfigureAwait(true);
            return ids.Count == 0 ? null : await GetService().GetByIdsAsync<T>(ids, null).FirstOrDefaultAsync().ConfigureAwait(true);
        }

        /// <summary>The row at <paramref name="index"/> of the rows read; null past the end.</summary>
        protected object GetItemByIndex(int index) =>
            PageSource != null && index >= 0 && index < PageSource.Items.Count ? PageSource.Items[index] : null;

        /// <summary>Selects the row of the object, and the column when given; false when the filters leave the object out.</summary>
        protected async Task<bool> SelectRowByUniqueId(Guid uniqueId, int columnIndex = -1, bool editEnable = false, string propertyFullName = null, string propertyName = null)
        {
            var index = PageSource == null ? null : await PageSource.GetIndexByIdAsync(uniqueId).ConfigureAwait(true);
            if (index == null)
            {
                return false;
            }

            if (columnIndex < 0 && BaseGrid != null && (propertyFullName ?? propertyName) != null)
            {
                columnIndex = BaseGrid.GetColumnIndex(propertyFullName ?? propertyName);
            }

            SelectedRanges = new RangeCollection(new[] { new Bellero.ThemesShared.Controls.Range(index.Value) });
            DataGridSelectionInfo = new SelectionInfo(index.Value) { ColIndex = columnIndex, EditEnable = editEnable };
            await SelectedItemsChangedAsync(SelectedRanges).ConfigureAwait(true);
            return true;
        }

        /// <summary>The grid's row ranges as the domain services take them.</summary>
        protected static Domain.Core.Common.RangeCollection ConvertToDomainObject(RangeCollection ranges) =>
            new Domain.Core.Common.RangeCollection((ranges ?? new RangeCollection()).Select(r => new Domain.Core.Common.Range(r.StartIndex, r.EndIndex)));

        /// <summary>The current objects that the infos name.</summary>
        public Task<IList<PropertyObject>> GetPropertyObjectsAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken = default) =>
            GetPropertyObjectsOverrideAsync(objectInfo ?? throw new ArgumentNullException(nameof(objectInfo)), cancellationToken);

        protected virtual async Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken) =>
            (await GetService().GetByIdsAsync<T>(objectInfo.Select(o => o.UniqueId).ToList(), null, cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true))
                .Cast<PropertyObject>().ToList();

        protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids) =>
            ids != null && ids.Count > 0 && await GetService().GetByIdsAsync<T>(ids, null).CountAsync().ConfigureAwait(true) == ids.Count;

        /// <summary>The properties that a change set touched; null when it does not tell.</summary>
        protected virtual HashSet<string> GetModifiedPropertyNames(ChangeInfoCollection changes) => null;

        /// <summary>A change of the editor's objects while the editor is active reads the rows again and keeps the selection.</summary>
        private void OnObjectModified(ObjectModifiedEventArgs args)
        {
            if (args == null || !IsFocusedView || PageSource == null || !IsViewImpactedByChange(args))
            {
                return;
            }

            var ranges = SelectedRanges?.ToList() ?? new List<Bellero.ThemesShared.Controls.Range>();
            PageSource.RequestRefresh(async () =>
            {
                var last = Math.Max(0, PageSource.Count - 1);
                var kept = ranges.Where(r => r.StartIndex <= last).Select(r => new Bellero.ThemesShared.Controls.Range(r.StartIndex, Math.Min(r.EndIndex, last))).ToList();
                await SelectedItemsChangedAsync(PageSource.Count == 0 ? new RangeCollection() : new RangeCollection(kept)).ConfigureAwait(true);
            });
        }

        private async void SelectPendingObject()
        {
            var pending = PendingSelectionId;
            PendingSelectionId = null;
            if (pending != null && pending.UniqueId != Guid.Empty)
            {
                await SelectRowByUniqueId(pending.UniqueId).ConfigureAwait(true);
            }
        }

        private ObjectType GetObjectType() =>
            PageSource?.Items.OfType<GridViewItem>().FirstOrDefault()?.PropertyObject?.Type ?? default(ObjectType);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _objectModifiedSubscription?.Dispose();
                _objectModifiedSubscription = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>The object of the first selected row; null with no selection.</summary>
        protected Guid? SelectedObjectId => SelectedObjectArgs?.SelectedObjects?.FirstOrDefault()?.UniqueId;

        /// <summary>Whether the keyboard focus is in the editor's grid.</summary>
        protected bool IsKeyboardFocusWithin => BaseGrid?.IsKeyboardFocusWithin == true;

        /// <summary>
        /// After the rows were read again: selects the added or changed object (an added one for editing while the grid
        /// held the focus); after a deletion keeps the selected rows that are still there.
        /// </summary>
        protected async void HandleSelection(bool itemAdded, bool itemDeleted, Guid? idToSelect, bool hasFocus)
        {
            if (idToSelect.HasValue && await SelectRowByUniqueId(idToSelect.Value, itemAdded ? 0 : -1, itemAdded && hasFocus).ConfigureAwait(true))
            {
                return;
            }

            if (itemDeleted && PageSource != null)
            {
                var last = PageSource.Count - 1;
                var kept = (SelectedRanges?.ToList() ?? new List<Bellero.ThemesShared.Controls.Range>())
                    .Where(r => r.StartIndex <= last).Select(r => new Bellero.ThemesShared.Controls.Range(r.StartIndex, Math.Min(r.EndIndex, last))).ToList();
                await SelectedItemsChangedAsync(new RangeCollection(kept)).ConfigureAwait(true);
            }
        }

        private string _filter;

        /// <summary>The text that the names of the rows must hold (an editor's name filter, which it adds in <see cref="InitFilters"/>); a change reads the rows again.</summary>
        public string Filter
        {
            get => _filter;
            set
            {
                if (SetProperty(ref _filter, value) && PageSource != null)
                {
                    InitFilters();
                    PageSource.RequestRefresh();
                }
            }
        }

        /// <summary>Whether one edit in the property inspector changes every selected row.</summary>
        public bool SupportMultiSelectUpdate { get; protected set; }

        private bool _isPageSourceEnabled = true;

        /// <summary>Whether the grid shows the rows read; turned off, it drops them until the rows are read again.</summary>
        public bool IsPageSourceEnabled
        {
            get => _isPageSourceEnabled;
            set
            {
                if (SetProperty(ref _isPageSourceEnabled, value) && !value)
                {
                    PageSource?.Items.Clear();
                }
            }
        }
    }
}
