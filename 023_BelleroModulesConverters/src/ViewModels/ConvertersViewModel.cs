/*
 * A document view model that lists converters in a paged data grid and turns grid actions into
 * undoable commands. The constructor resolves domain and UI services, loads the converter type
 * values and subscribes to validation changes. OnInitialize then wires a page source that builds
 * each grid row through CreateItem. Add, paste, delete and property edits each build an undo
 * command, and ExecuteUndoableCommandAsync pushes it onto the current context's undo stack.
 * Property edits go through CreatePatchCommandOverrideAsync, which picks a set-value, list-add or
 * list-remove path and ends in either a patch-based or a backup-based update command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Converters.UndoRedoCommands;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Events;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.ValidationSystem;
using Bellero.Core.ApplicationServices;
using Range = Bellero.ThemesShared.Controls.Range;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Modules.Converters.ViewModels
{
    public class ConvertersViewModel : DataGridViewModelBaseWithStateSave<Converter, IConverterService>, IDocumentViewModel, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Kept so that GetPatchFactory can fetch a patch factory later, not only during
        /// construction.
        /// </summary>
        private readonly IDomainServiceProvider _domainServiceProvider;
        /// <summary>
        /// Backing field for the converter subtype that CreateNewItemToAdd builds; the constructor
        /// sets it to the first enum value.
        /// </summary>
        private EnumValueDefinition _selectedConverterType;

        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IEnumDefinitionStore _enumDefinitionStore;
        private readonly IEventManager _eventManager;

        private readonly IBindingTextParser _bindingTextParser;

        private readonly IAppEnvService _appEnvService;
    

        /// <summary>
        /// The IAppEnvService is resolved through the IDomainServiceProvider registered in
        /// uiServiceProvider, not through the domainServiceProvider argument.
        /// </summary>
        public ConvertersViewModel(IUIServiceProvider uiServiceProvider, IDomainServiceProvider domainServiceProvider) : base(uiServiceProvider)
        {
            if (uiServiceProvider == null)
                throw Exceptions.ArgumentNull(nameof(uiServiceProvider));

            _domainServiceProvider = domainServiceProvider ?? throw Exceptions.ArgumentNull(nameof(domainServiceProvider));
            _bindingTextParser = _domainServiceProvider.GetService<IBindingTextParser>();
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _propertyObjectFactory = _domainServiceProvider.GetService<IPropertyObjectFactory>();
            _appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            _propertyObjectSerializer = _domainServiceProvider.GetService<IPropertyObjectSerializer>();
            _enumDefinitionStore = _domainServiceProvider.GetService<IEnumDefinitionStore>();
            // Must run after _enumDefinitionStore is assigned, because it reads the
            // "ConverterType" definition from that store.
            SetConverterTypeCollection();

            _eventManager = uiServiceProvider.Resolve<IEventManager>();
            // Validation changes that are not inline cause the grid to refresh; see
            // OnValidationDataChanged.
            _eventManager.Subscribe<ValidationDataChangeEventArgs>(OnValidationDataChanged);
            // The command is enabled only while a row is selected, and SelectedItemsChangedAsync
            // re-queries that after each selection change.
            QuickReferenceSearchCommand = new DelegateCommand(ExecuteReferenceSearch, IsAnyItemSelected);
        }

        public DelegateCommand QuickReferenceSearchCommand { get; }

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Converters.Localization", "TXT_CONVERTERS");

        public EnumValueDefinition SelectedConverterType
        {
            get => _selectedConverterType;
            set
            {
                _selectedConverterType = value;
                OnPropertyChanged(nameof(SelectedConverterType));
            }
        }

        /// <summary>
        /// Static, so all instances share it, and each new instance overwrites it with the store's
        /// current values.
        /// </summary>
        public static IEnumerable<EnumValueDefinition> ConverterTypeCollection { get; private set; }

        /// <summary>
        /// Resolved through the factory with the current StoreInfo on every access, so it is never
        /// captured once and it follows StoreInfo.
        /// </summary>
        private IConverterService Service => _serviceClientFactory.GetInstance<IConverterService>(StoreInfo);

        private void SetConverterTypeCollection()
        {
            ConverterTypeCollection = _enumDefinitionStore.GetEnumDefinition("ConverterType").ValueDefinitions;
            // First() throws InvalidOperationException if the enum definition has no values.
            SelectedConverterType = ConverterTypeCollection.First();
        }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is Converter;
        }

        /// <summary>
        /// PageSource is assigned before the base initialization runs, and CreateItem is given to
        /// it as the row factory.
        /// </summary>
        protected override void OnInitialize()
        {
            var storeInfo = StoreInfo;
            var serviceProvider = _serviceClientFactory;
            var appEnvService = _appEnvService;
            Func<Converter, GridViewItem> createGridViewItem = CreateItem;
            PageSource = new ItemsSourceProvider<Converter, IConverterService>(storeInfo, serviceProvider, appEnvService, createGridViewItem);
            base.OnInitialize();
        }

        private static ConverterItem CreateItem(Converter model)
        {
            return new ConverterItem(model);
        }

        protected sealed override IServiceBase GetService()
        {
            return Service;
        }

        /// <summary>
        /// Builds a converter of the subtype named by SelectedConverterType. A result that is not a
        /// Converter, null included, raises ArgumentException.
        /// </summary>
        protected override Converter CreateNewItemToAdd()
        {
            if (_propertyObjectFactory.CreatePropertyObject(ObjectType.Converter, SelectedConverterType.Name) is not Converter converter)
            {
                throw new ArgumentException(nameof(converter));
            }

            return converter;
        }

        protected override bool CanAdd(object context)
        {
            // Adding is always allowed, whatever the selection or context.
            return true;
        }

        protected override async Task SelectedItemsChangedAsync(RangeCollection selectedItems)
        {
            // The base handling runs first, and then the quick reference command re-checks whether
            // any item is selected.
            await base.SelectedItemsChangedAsync(selectedItems).ConfigureAwait(true);
            QuickReferenceSearchCommand.InvalidateCanExecute();
        }

        private bool IsAnyItemSelected(object arg)
        {
            return IsAnyItemSelected();
        }

        /// <summary>
        /// Publishes a project-scoped quick reference search for the selected converter's name. If
        /// no model is returned, SearchText is null and the event is still published.
        /// </summary>
        private async void ExecuteReferenceSearch(object arg)
        {
            var converter = await GetSelectedModel().ConfigureAwait(true);
            var searchArgs = new QuickReferenceSearchEventArgs
            {
                SearchText = converter?.Name,
                QuickReferenceSearchSourceType = QuickReferenceSearchSourceType.Project
            };
            _eventManager.Publish(searchArgs);
        }

        /// <summary>
        /// The null check sits outside the async core, so ArgumentNullException is thrown to the
        /// caller directly rather than stored in the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null) throw new ArgumentNullException(nameof(objectInfo));
            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var properties = new List<PropertyObject>();
            // Infos are grouped by type and only the Converter group is fetched, so other types
            // add nothing. For example, three infos with two converters lead to one GetByIdsAsync
            // call with two ids.
            var objects = objectInfo.GroupBy(o => o.Type);
            foreach (var objectType in objects)
            {
                var ids = objectType.Select(g => g.UniqueId).ToList();
                switch (objectType.Key)
                {
                    case ObjectType.Converter:
                        await properties.AddRangeAsync<PropertyObject>(Service.GetByIdsAsync<Converter>(ids, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return properties;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<ConverterPropertyEditorProvider>();
        }

        /// <summary>
        /// A context carrying an EnumValueDefinition switches the subtype first. Otherwise the last
        /// selected type is used.
        /// </summary>
        protected override async void OnAdd(object context)
        {
            if (context is EnumValueDefinition converter)
            {
                SelectedConverterType = converter;
            }

            var converterToAdd = CreateNewItemToAdd();
            var addMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");
            // The backup data is built from Service alone, without ids. The command is labelled
            // with the localized add text and shows progress.
            await ExecuteUndoableCommandAsync(new AddConverterWithBackupCommand(Service, new[] { converterToAdd }, new ConverterBackupData(Service), UndoableAction.Add), true, addMessage).ConfigureAwait(true);
        }

        /// <summary>
        /// True only when SelectedRanges is non-null and holds at least one range.
        /// </summary>
        public override bool CanDelete()
        {
            return SelectedRanges is { Count: > 0 };
        }

        public override bool CanCopy()
        {
            return SelectedRanges is { Count: > 0 };
        }

        /// <summary>
        /// Turns the selected grid ranges into converter ids through the current page request and
        /// wraps them in backup data. Nothing goes onto the undo stack here.
        /// </summary>
        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var ids = await Service.GetIdsByRangeAsync<Converter>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), cancellationToken: cancellationToken).ConfigureAwait(true);
            return new ConverterBackupData(Service, ids);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Only clipboard data whose object type is Converter can be pasted here; a null
            // clipboard or null data yields false.
            return clipboardInfo?.ClipboardData is { ObjectType: ObjectType.Converter };
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// Reads the converters from the clipboard file, adds them as one undoable paste, and
        /// returns without doing anything when there is no clipboard data.
        /// </summary>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            if (clipboardInfo?.ClipboardData == null)
            {
                return;
            }

            var clipBoardFilePath = clipboardInfo.ClipboardFilePath;
            if (clipboardInfo.ClipboardData.ObjectType == ObjectType.Converter)
            {
                var converterList = await SerializationHelper.DeserializeAllNonBlockingAsync<Converter>(_propertyObjectSerializer, clipBoardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
                // Sorting must happen before the loop below resets Order on every item. After
                // that, the list position is the only trace of the original order.
                converterList = converterList.OrderBy(converter => converter.Order).ToList();
                converterList.ForEach(x =>
                {
                    x.UniqueId = Guid.Empty;
                    x.Order = 0;
                });
                var addMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "PASTE");

                await ExecuteUndoableCommandAsync(new AddConverterWithBackupCommand(Service, converterList, new ConverterBackupData(Service), UndoableAction.Paste), true, addMessage).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Resolves the selected ranges to ids and builds a delete command. An empty selection does
        /// nothing.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var ids = await Service.GetIdsByRangeAsync<Converter>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);
            if (!ids.Any())
            {
                return;
            }

            string displayName = null;
            // Only a single deletion gets a display name. For example, one id leads to a name
            // lookup, while three ids leave displayName null.
            if (ids.Count == 1)
            {
                var id = ids[0];
                var pair = await Service.GetNamesAndIdsAsync<Converter>(x => x.UniqueId == id, cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                // If the lone id has no name entry, nothing is deleted.
                if (pair == null)
                {
                    return;
                }

                displayName = pair.Name;
            }

            // A cut is labelled with the cut text, and any other action with the delete text.
            var deleteMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", undoableAction == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL");
            await ExecuteUndoableCommandAsync(new DeleteConverterCommand(Service, new ConverterBackupData(Service, ids), displayName, undoableAction), true, deleteMessage).ConfigureAwait(true);
        }

        /// <summary>
        /// Only the first object in the patch is considered, and a non-Converter object gives a
        /// null command. A value patch goes to SetValueAsync, a count change goes to the add or
        /// remove path, and a single-item removal goes to RemoveListPropertyItemAt. Any other
        /// params type gives null.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync([NotNull] ApplyPatchParamsBase patchParams)
        {
            if (patchParams == null)
            {
                throw new ArgumentNullException(nameof(patchParams));
            }

            var propertyObject = patchParams.Objects[0];
            if (propertyObject is not Converter converter)
                return Task.FromResult<UndoCommand>(null);
            
            var propertyFullName = patchParams.PropertyFullName;

            if (patchParams is ApplyPatchParams applyPatchParams)
                return SetValueAsync(converter, propertyFullName, applyPatchParams.GetValue(propertyObject.UniqueId));

            UndoCommand command = null;
            if (patchParams is ApplyListCountPatchParams applyListCountPatchParams)
            {
                // Equal counts take the remove branch with a count of 0. For example, old 2 and
                // new 5 adds 3, while old 5 and new 3 removes 2.
                command = applyListCountPatchParams.NewCount > applyListCountPatchParams.OldCount
                              ? AddListPropertyItem(converter, propertyFullName, applyListCountPatchParams.OldCount, applyListCountPatchParams.NewCount)
                              : RemoveListPropertyItem(converter, propertyFullName, applyListCountPatchParams.OldCount, applyListCountPatchParams.NewCount);
            }
            else if (patchParams is RemoveListItemPatchParams removeListItemPatchParams)
                command = RemoveListPropertyItemAt(converter, propertyFullName, removeListItemPatchParams.Index);

            return Task.FromResult(command);
        }

        /// <summary>
        /// ValidateAndPreprocessValueAsync rewrites value through ref before its task is awaited,
        /// so the patch command receives the preprocessed value. A false result means no command
        /// and no change.
        /// </summary>
        private async Task<UndoCommand> SetValueAsync(Converter converter, string propertyFullName, object value)
        {
            if (!await ValidateAndPreprocessValueAsync(propertyFullName, ref value).ConfigureAwait(true))
                return null;

            return GetConverterPatchCommand(converter, propertyFullName, value);
        }

        /// <summary>
        /// Throws NotSupportedException unless the property is a list. The index is the last
        /// existing item, so old 2 and new 5 gives index 1 with a count of 3, and old 0 gives index
        /// -1.
        /// </summary>
        private UndoCommand AddListPropertyItem(Converter converter, string listPropertyFullName, int oldCount, int newCount)
        {
            if (converter.GetProperty(listPropertyFullName) is not IListProperty)
            {
                throw new NotSupportedException("Invalid property listPropertyFullName");
            }

            var indexToAdd = oldCount - 1;
            return GetConverterAddPatchCommand(converter, listPropertyFullName, newCount - oldCount, indexToAdd);
        }

        /// <summary>
        /// The index is the first item to drop, so old 5 and new 3 gives index 2 with a count of 2.
        /// </summary>
        private UndoCommand RemoveListPropertyItem(Converter converter, string listPropertyFullName, int oldCount, int newCount)
        {
            if (converter.GetProperty(listPropertyFullName) is not IListProperty)
            {
                throw new NotSupportedException("Invalid property listPropertyFullName");
            }

            var indexToRemove = newCount - 1;
            return GetConverterRemovePatchCommand(converter, listPropertyFullName, oldCount - newCount, indexToRemove);
        }

        /// <summary>
        /// Removes exactly one item at the index given by the patch.
        /// </summary>
        private UndoCommand RemoveListPropertyItemAt(Converter converter, string listPropertyFullName, int index)
        {
            if (converter.GetProperty(listPropertyFullName) is not IListProperty)
            {
                throw new NotSupportedException("Invalid property listPropertyFullName");
            }

            return GetConverterRemovePatchCommand(converter, listPropertyFullName, 1, index);
        }

        /// <summary>
        /// Only the "Expression" property is preprocessed. Every other property is accepted with
        /// its value unchanged.
        /// </summary>
        private Task<bool> ValidateAndPreprocessValueAsync(string propertyFullName, ref object value)
        {
            if (propertyFullName == "Expression")
            {
                return ParseExpressionValueAsync(ref value);
            }

            return Task.FromResult(true);
        }

        #region expression editing

        /// <summary>
        /// Runs synchronously, so the ref assignment is complete when the task is returned.
        /// </summary>
        private Task<bool> ParseExpressionValueAsync(ref object value)
        {
            // The text comes from a plain string or from a BindingValue's BindingText. A null or
            // empty result rejects the edit.
            var text = value as string;
            if (text is null)
                text = (value as BindingValue)?.BindingText;
            var inputText = text;
            if (string.IsNullOrEmpty(inputText))
            {
                return Task.FromResult(false);
            }

            var parseResult = _bindingTextParser.TryParseBindingText(BindingType.Converter, inputText);
            // Text that fails to parse, or that has no binding sources, is stored as a plain
            // string. Otherwise it is wrapped as a one-way converter binding.
            if (!parseResult.IsValid || !(parseResult.BindingSources?.Count > 0))
            {
                value = inputText;
            }
            else
            {
                value = new BindingValue
                {
                    BindingText = inputText,
                    BindingType = BindingType.Converter,
                    BindingMode = BindingMode.OneWay
                };
            }

            return Task.FromResult(true);
        }
        #endregion

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // True only for non-null args that list the Converter type; null args give false
            // through the comparison with true.
            return objectModifiedEventArgs?.ObjectTypes.Any(x => x == ObjectType.Converter) == true;
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
                return Task.CompletedTask;

            // A resource file change refreshes the current selection context.
            if (objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.ResourceFile))
                AppContextProvider.SelectionContext.RefreshSelection();

            // A converter change refreshes the grid only when this view is not the focused one.
            if (objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.Converter) && !IsFocusedView)
            {
                PageSource.RequestRefresh();
            }
            return Task.CompletedTask;
        }


        /// <summary>
        /// Only ApplicationLimitExceededException is caught, and it is shown as a dialog with its
        /// key and maximum count. Any other exception propagates to the awaiting caller.
        /// </summary>
        private async Task ExecuteUndoableCommandAsync(UndoCommand command, bool showProgress = false, string progressMessage = null)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException exception)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(ApplicationService.MessageDialogService, exception.Key, exception.MaxCount, "Bellero.Project.Localization");
            }
        }

        private UndoCommand GetConverterPatchCommand(PropertyObject model, string propertyFullName, object value)
        {
            UndoCommand command;
            // A color edit stores the raw color value. When the property's parent is a struct, the
            // sibling flag is patched too: for a property "S.Color" under struct "S",
            // "S.ColorIndexEnabled" receives IsColorIdUsed.
            if (value is ColorValue colorValue)
            {
                var patchInfo = ConstructPatchInfo(model, propertyFullName, colorValue.Value);
                var property = model.GetProperty(propertyFullName);
                if (property?.Parent is IStructProperty)
                {
                    patchInfo.PatchPropertyInfos.AddRange(
                        new List<PatchPropertyInfo>
                        {
                            PatchPropertyInfo.Create(model, property.Parent.FullName + ".ColorIndexEnabled", colorValue.IsColorIdUsed)
                        });
                }

                command = new UpdateConverterByPatchUndoCommand(Service, new List<PatchInfo> { patchInfo }, GetPatchFactory(), GetConverterInfoForPatchCommand(model.Name, propertyFullName));
            }
            else
            {
                switch (propertyFullName)
                {
                    // These three properties are updated through a backup command built around a
                    // replace patch, not through a patch command.
                    case "ConverterType":
                    case "FromType":
                    case "ToType":
                        var updatePatch = GetPatchFactory().CreatePatch<Converter>(model.UniqueId);
                        updatePatch.Replace(propertyFullName, value);
                        command = GetBackupCommandForUpdate(model, propertyFullName, updatePatch);
                        break;

                    // A category change must carry an int. It also resets FromUnit and ToUnit to
                    // that category's defaults, all inside one patch info, so undo restores them
                    // together.
                    case "Category":
                        var patchInfo = ConstructPatchInfo(model, propertyFullName, value);
                        if (!PrimitiveValueConverter.TryConvert(value, out int categoryIndex))
                        {
                            throw new NotSupportedException("value is not of int type");
                        }

                        patchInfo.PatchPropertyInfos.AddRange(
                            new List<PatchPropertyInfo>
                            {
                                PatchPropertyInfo.Create(model, "FromUnit", ConverterHelper.GetDefaultFromUnitValue(categoryIndex)),
                                PatchPropertyInfo.Create(model, "ToUnit", ConverterHelper.GetDefaultToUnitValue(categoryIndex))
                            });

                        command = new UpdateConverterByPatchUndoCommand(Service, new List<PatchInfo> { patchInfo }, GetPatchFactory(), GetConverterInfoForPatchCommand(model.Name, propertyFullName));
                        break;
                    default:
                        {
                            var defaultPatchInfo = ConstructPatchInfo(model, propertyFullName, value);
                            command = new UpdateConverterByPatchUndoCommand(Service, new List<PatchInfo> { defaultPatchInfo }, GetPatchFactory(), GetConverterInfoForPatchCommand(model.Name, propertyFullName));
                            break;
                        }
                }
            }

            return command;
        }

        /// <summary>
        /// Backs up the single converter by id and passes the patch and the serializer to the
        /// backup update command.
        /// </summary>
        private UpdateConverterByBackupCommand GetBackupCommandForUpdate(PropertyObject model, string propertyName, IPatch<Converter> patch)
        {
            var converterBackupData = new ConverterBackupData(Service, new[] { model.UniqueId });
            return new UpdateConverterByBackupCommand(Service, converterBackupData, patch, _propertyObjectSerializer, GetConverterBackupCommandInfo(model.Name, propertyName, model.UniqueId));
        }

        /// <summary>
        /// Here value is the number of added items, passed from AddListPropertyItem, and it is
        /// stored as the list property's patch value.
        /// </summary>
        private UpdateConverterByPatchUpdateCommand GetConverterAddPatchCommand(PropertyObject model, string propertyFullName, object value, int indexToAdd)
        {
            var patchInfo = ConstructPatchInfo(model, propertyFullName, value);
            return new UpdateConverterByPatchUpdateCommand(Service, new List<PatchInfo> { patchInfo }, GetPatchFactory(), GetConverterInfoForPatchCommand(model.Name, propertyFullName, indexToAdd));
        }

        private UpdateConverterByBackupCommand GetConverterRemovePatchCommand(PropertyObject model, string propertyFullName, object value, int indexToRemove)
        {
            var assetPatch = GetPatchFactory().CreatePatch<Converter>(model.UniqueId);
            // Encodes the start index and the count in the path. For example, list "L" with index
            // 2 and count 2 gives "L.2-2".
            var finalPropertyWithIndex = $"{propertyFullName}.{indexToRemove}-{value}";
            assetPatch.Remove(finalPropertyWithIndex);
            return GetBackupCommandForUpdate(model, finalPropertyWithIndex, assetPatch);
        }
        /// <summary>
        /// An index of -1 marks an edit that does not target a list index.
        /// </summary>
        private static ConverterPatchInfo GetConverterInfoForPatchCommand(string modelName, string propertyName, int indexToModify = -1)
        {
            var converterPatchInfo = new ConverterPatchInfo
            {
                ConverterName = modelName,
                ConverterPropertyName = propertyName,
                IndexToModify = indexToModify
            };
            return converterPatchInfo;
        }

        private static ConverterBackupCommandInfo GetConverterBackupCommandInfo(string modelName, string propertyName, Guid converterGuid)
        {
            var converterBackupCommandInfo = new ConverterBackupCommandInfo
            {
                ConverterName = modelName,
                ConverterPropertyName = propertyName,
                ConverterGuid = converterGuid
            };
            return converterBackupCommandInfo;
        }

        /// <summary>
        /// Wraps one property change in a patch info for this converter.
        /// </summary>
        private static PatchInfo ConstructPatchInfo(PropertyObject model, string propertyFullName, object newValue)
        {
            PatchPropertyInfo propertyInfo = PatchPropertyInfo.Create(model, propertyFullName, newValue);

            return new PatchInfo(
                new ObjectInfo(ObjectType.Converter, model.UniqueId),
                new List<PatchPropertyInfo>() { propertyInfo });
        }

        private IPatchFactory GetPatchFactory()
        {
            // The factory is looked up from the provider on every call.
            return _domainServiceProvider.GetService<IPatchFactory>();
        }

        private void OnValidationDataChanged(ValidationDataChangeEventArgs args)
        {
            // Returns for null args and for inline validation, so only non-inline validation
            // changes refresh the grid. PageSource can still be null before initialization.
            if (args is not { IsInLineValidation: false })
                return;
            PageSource?.RequestRefresh();
        }

        /// <summary>
        /// Edits to these properties are the ones reported to the base class as needing a grid
        /// refresh.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh => new[]
        {
            "ConverterType",
            "Name"
        };

        public Task InitializeViewAsync([NotNull] ExplorerItemBase selectedExplorerItem, [NotNull] NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (selectedExplorerItem == null)
            {
                throw new ArgumentNullException(nameof(selectedExplorerItem));
            }

            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            // Takes the first converter target, if any, and stores it as the pending selection
            // even when it is null.
            var objectInfoToNavigate = arg.ObjectsToNavigate?.FirstOrDefault(x => x.ObjectType == ObjectType.Converter);
            PendingSelectionId = objectInfoToNavigate;
            // After the refresh, a target with a property name selects that row and the column
            // that shows the property. A target without a name gets no row selection.
            PageSource.RequestRefresh(() =>
            {
                if (objectInfoToNavigate == null || objectInfoToNavigate.UniqueId == Guid.Empty)
                {
                    return;
                }

                var propertyName = objectInfoToNavigate.PropertyFullName;
                if (string.IsNullOrEmpty(propertyName))
                {
                    return;
                }

                var columnIndex = BaseGrid.GetColumnIndex(propertyName);
                SelectRowByUniqueId(objectInfoToNavigate.UniqueId, columnIndex, propertyFullName: propertyName);
            });
            return Task.CompletedTask;
        }

        public override void OnApplicationLanguageChanged()
        {
            // Only a single selected range is remembered, because several ranges would not be
            // restored.
            Range? firstRange = null;
            if (SelectedRanges.Count == 1)
            {
                firstRange = SelectedRanges.First();
            }

            // Filters are cleared before the refresh.
            ClearFilterText();
            BaseGrid?.ClearAllFilters();
            PageSource?.RequestRefresh(() =>
            {
                if (!IsFocusedView)
                {
                    return;
                }

                // The selection comes back only while the view is focused and only for a one-row
                // range. For example, 4..4 is restored, while 4..6 is not.
                if (firstRange.HasValue)
                {
                    if (firstRange.Value.StartIndex == firstRange.Value.EndIndex)
                    {
                        SelectedRanges.Clear();
                        SelectedRanges.Add(firstRange.Value);
                    }
                }
            });
            base.OnApplicationLanguageChanged();
        }

        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            var selectedObjectArgs = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);
            // The type name comes from the first selected converter, or is null when none is
            // selected.
            selectedObjectArgs.PropertyDisplayOptions.TypeNameToDisplay = selectedObjects?.OfType<Converter>().FirstOrDefault()?.ConverterTypeDisplayName;
            return selectedObjectArgs;
        }
    }
}
