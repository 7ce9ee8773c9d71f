/*
 * Keeps a list of language tables in step with project lifecycle and object-change events, and
 * tracks which table is the default. The constructor resolves the service factory and event
 * manager and subscribes three handlers. When a project is created, a language service is built
 * for that project, the tables are loaded, the default is selected and the UI is enabled. Closing
 * a project disables the UI again. Inserted or removed tables cause a full reload, and updated
 * tables refresh their existing items in place. Choosing a table saves it as the default and then
 * publishes SelectedLanguageChangedArgs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    public sealed class LanguageRegionSelectorViewModel : BindableBase
    {
        private readonly IEventManager _eventManager;
        private readonly IServiceFactory _factory;
        /// <summary>
        /// Assigned only in OnProjectCreatedEvent, so loading, refreshing and saving the default
        /// all depend on a project having been created first.
        /// </summary>
        private ILanguageService _service;

        /// <summary>
        /// Initialize LanguageRegionSelectorViewModel object.
        /// </summary>
        public LanguageRegionSelectorViewModel([NotNull] IUIServiceProvider uiServiceProvider)
        {
            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }

            var service = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _factory = service.GetService<IServiceFactory>();
            _eventManager = uiServiceProvider.Resolve<IEventManager>();
            _eventManager.Subscribe<ProjectCreatedEventArgs>(OnProjectCreatedEvent);
            _eventManager.Subscribe<ProjectClosingEventArgs>(OnClosingProjectEvent);
            _eventManager.Subscribe<ObjectModifiedEventArgs>(ObjectModifiedEvent);
        }

        /// <summary>
        /// Runs as async void on each modification event. A single event can carry both kinds of
        /// change: inserts or removes reload the whole list first, and updates are then applied to
        /// the items of the reloaded list.
        /// </summary>
        private async void ObjectModifiedEvent(ObjectModifiedEventArgs args)
        {
            if (GetChangeIds(args, ChangeType.Insert, ObjectType.LanguageTable).Any()
                || GetChangeIds(args, ChangeType.Remove, ObjectType.LanguageTable).Any())
            {
                await InitializeLanguageTableAsync();
            }

            var modifiedObjectIds = GetChangeIds(args, ChangeType.Update, ObjectType.LanguageTable);
            modifiedObjectIds.AddRange(GetChangeIds(args, ChangeType.UpdateBatch, ObjectType.LanguageTable));
            if (!modifiedObjectIds.Any())
            {
                return;
            }

            var tables = await _service.GetByIdsAsync<Domain.Core.LanguageManagement.LanguageTable>(modifiedObjectIds).ToListAsync();
            foreach (var table in tables)
            {
                // The item is matched by UniqueId and keeps its instance in the collection. Only
                // its wrapped model and the changed Name or FontType are swapped.
                var oldTable = LanguageTables.First(x => x.UniqueId == table.UniqueId);
                oldTable.UpdateModel(table);
            }
        }

        /// <summary>
        /// Returns a fresh list, so the AddRange in the caller never touches the event args. When
        /// GetChanges returns null, the result is an empty list instead.
        /// </summary>
        private static List<Guid> GetChangeIds(ObjectModifiedEventArgs args, ChangeType changeType,
            ObjectType objectType)
        {
            return args.ChangeInfo.GetChanges(changeType)
                ?.Where(x => x.ObjectType == objectType)
                .Select(x => x.ObjectId)
                .ToList() ??
                new List<Guid>(0);
        }

        private async void OnProjectCreatedEvent(object obj)
        {
            // When there is no current project id, StoreId falls back to Guid.Empty.
            var storeInfo = new StoreInfo
            {
                StoreType = StoreType.RdbmsDatabase,
                StoreId = _factory.GetService<IAppEnvService>().CurrentProjectId ?? Guid.Empty
            };
            _service = _factory.GetService<ILanguageService>(storeInfo);
            await InitializeLanguageTableAsync();
            // Set only after the load finishes, so the UI stays disabled while the tables are
            // loading.
            IsEnabled = true;
        }

        private void OnClosingProjectEvent(object args)
        {
            IsEnabled = false;
        }

        /// <summary>
        /// Gets or sets indicates whether the user interface is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            private set => SetProperty(ref _isEnabled, value);
        }
        private bool _isEnabled;

        /// <summary>
        /// Gets or sets the list for the user interface.
        /// </summary>
        public ObservableCollection<LanguageTableItem> LanguageTables
        {
            get => _languageTables;
            set => SetProperty(ref _languageTables, value);
        }
        private ObservableCollection<LanguageTableItem> _languageTables = new ObservableCollection<LanguageTableItem>();


        /// <summary>
        /// Loads the language tables and selects the default one.
        /// </summary>
        private async Task InitializeLanguageTableAsync()
        {
            // ConfigureAwait(true) resumes on the captured context, so replacing LanguageTables
            // raises its change notification there.
            var allTables = await _service.GetByFilterAsync<Domain.Core.LanguageManagement.LanguageTable>().ToListAsync().ConfigureAwait(true);
            // The collection is replaced rather than cleared, so bindings see a single property
            // change.
            LanguageTables = new ObservableCollection<LanguageTableItem>(allTables.Select(x => new LanguageTableItem(x)));

            var id = await _service.GetDefaultTableIdAsync().ConfigureAwait(true);
            // If the default id matches no table, the first loaded table is used. For example,
            // with tables 3 and 7 and a default of 9, table 3 is chosen. With no tables the result
            // is null and no default is saved.
            var table = LanguageTables.FirstOrDefault(x => x.Id == id) ?? LanguageTables.FirstOrDefault();
            // False marks the selection as made by code, and that flag is carried in the published
            // event.
            SetSelectedLanguageTable(table, false);
        }

        /// <summary>
        /// Gets or sets selected LanguageTable from UI.
        /// </summary>
        public LanguageTableItem SelectedTable
        {
            get => _selectedTable;
            // A selection from the UI passes true, so listeners can tell it apart from the
            // selection made during loading.
            set => SetSelectedLanguageTable(value, true);
        }
        private LanguageTableItem _selectedTable;

        private void SetSelectedLanguageTable(LanguageTableItem value, bool isInvokedByLanguageTableSelection)
        {
            // Picking the same item again returns here, so the default is not saved twice and no
            // duplicate event is published.
            if (ReferenceEquals(_selectedTable, value))
            {
                return;
            }

            // The field changes before the save starts. If the save fails, the selection stays as
            // it is but no change event is sent.
            SetProperty(ref _selectedTable, value, nameof(SelectedTable));
            if (_selectedTable != null)
            {
                SetDefaultTable(_selectedTable.Id, isInvokedByLanguageTableSelection);
            }
        }

        private void SetDefaultTable(long selectedTableId, bool isInvokedByLanguageTableSelection)
        {
            // This is not awaited. The continuation publishes only when the save task has not
            // faulted.
            _service.SetDefaultTableAsync(selectedTableId).ContinueWith(x =>
            {
                if (!x.IsFaulted)
                {
                    _eventManager.Publish(new SelectedLanguageChangedArgs(selectedTableId, isInvokedByLanguageTableSelection));
                }
            });
        }
    }
}
