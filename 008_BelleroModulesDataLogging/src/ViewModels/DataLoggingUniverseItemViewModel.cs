namespace Bellero.Modules.DataLogging.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.Modules.DataLogging.Constants;
    using Bellero.Modules.DataLogging.UndoRedoCommands;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
    using BRASANO.MiviTia.Interfaces.Internal;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;
    using MessageType = Bellero.Infrastructure.Defines.MessageType;

    /// <summary>
    /// Data logging Universe view model implementation
    /// </summary>
    public class DataLoggingUniverseItemViewModel : BindableBase, IDataLoggingUniverseItemViewModel
    {
        #region Private Fields

        /// <summary>
        /// The copy paste group
        /// </summary>
        private ICopyPasteGroup _copyPasteGroup;

        /// <summary>
        /// The delete group
        /// </summary>
        private IDeleteGroup _deleteGroup;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The localization factory
        /// </summary>
        private ILocalizationFactory _localizationFactory;

        /// <summary>
        /// The logging service
        /// </summary>
        private ILoggingService _loggingService;

        /// <summary>
        /// The message service
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// The module data
        /// </summary>
        private ObservableCollection<IUniverseItem> _moduleData = new ObservableCollection<IUniverseItem>();

        /// <summary>
        /// The order identifier
        /// </summary>
        private int _orderId;

        /// <summary>
        /// progress bar service
        /// </summary>
        private IProgressService _progressBarService;

        /// <summary>
        /// The selected items
        /// </summary>
        private ObservableCollection<IUniverseItem> _selectedItems = new ObservableCollection<IUniverseItem>();

        /// <summary>
        /// The subscription tokens
        /// </summary>
        private List<IEventSubscriptionToken> _subscriptionTokens;

        /// <summary>
        /// The undo redo factory
        /// </summary>
        private IUndoRedoFactory _undoRedoFactory;

        /// <summary>
        /// The unity container
        /// </summary>
        private IUnityContainer _unityContainer;

        /// <summary>
        /// The property inspector Metadata factory
        /// </summary>
        private DataLoggingPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        /// <summary>
        /// This receives the property panel target of each selection: the object, its categories
        /// and the matching undo handler.
        /// </summary>
        ISelectedObjectViewModel selectedObject;

        #endregion Private Fields

        #region Events

        /// <summary>
        /// The function is used to subscribe when button update property is enable
        /// </summary>
        public event EventHandler UpdateButtonsEvent;
        #endregion Events

        #region Public Methods

        /// <summary>
        /// Select the group universe Item by respective Group ID
        /// </summary>
        /// <param name="loggingGroupID">Logging Group ID</param>
        public void SelectGroup(int loggingGroupID)
        {
            // An id that matches no group selects the root instead, and the editor is notified in
            // both cases.
            ILoggingGroup loggingGroup = _loggingService.FindLoggingGroupByID(loggingGroupID);
            if (loggingGroup != null)
            {
                var universeItemGroup = GetGroupUniverseItem(loggingGroup.Name);
                if (universeItemGroup != null)
                {
                    universeItemGroup.IsSelected = true;
                    OnSingleClicked(universeItemGroup);
                }
            }
            else
            {
                if (RootUniverseItem != null)
                {
                    RootUniverseItem.IsSelected = true;
                    OnSingleClicked(RootUniverseItem);
                }
            }
        }

        /// <summary>
        /// Selects the group specified by the unique group name.
        /// </summary>
        /// <param name="groupName">The group name.</param>
        /// <param name="isSingleClick">if set to <c>true</c> [publish group event].</param>
        /// <param name="isClearSelected">if set to <c>true</c> [clear selected].</param>
        public void SelectGroup(string groupName, bool isSingleClick = true, bool isClearSelected = true)
        {
            // When the root is part of the selection, or no name is given, the request falls back
            // to the root. The root item's IsSelected flag stays set, and the editor is not told
            // about this.
            if (string.IsNullOrEmpty(groupName) || IsRootSelected())
            {
                RootUniverseItem.IsSelected = true;
                this.SelectedItems.Clear();
                SelectedItems.Add(RootUniverseItem);
                return;
            }

            var universeItemGroup = GetGroupUniverseItem(groupName);
            if (universeItemGroup != null)
            {
                if (isClearSelected)
                {
                    ClearSelectedItems();
                }

                universeItemGroup.IsSelected = true;
                SelectedItems.Add(universeItemGroup);
                // isSingleClick false only marks the item as selected and skips the editor and
                // property panel update; record update events use this.
                if (universeItemGroup != null && isSingleClick)
                {
                    OnSingleClicked(universeItemGroup);
                }
            }
        }


        /// <summary>
        /// Returns the group universe item that has the group name
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        private IUniverseItem GetGroupUniverseItem(string groupName)
        {
            if (_moduleData != null)
            {
                // get the module universe item
                foreach (var moduleItem in _moduleData)
                {
                    // get the group universe items
                    if (moduleItem.Children != null)
                    {
                        foreach (var groupItem in moduleItem.Children)
                        {
                            var universeItem = groupItem as DataLoggingUniverseItem;

                            // The match is on the item name, so if two groups share a name the
                            // first one in the tree wins.
                            if (universeItem?.Name == groupName)
                            {
                                return groupItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance can copy.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can copy; otherwise, <c>false</c>.
        /// </value>
        public bool CanCopy
        {
            get
            {
                // Copy is allowed only when the first selected item sits directly under the root,
                // so a group. The root itself, whose parent is null, cannot be copied.
                return _selectedItems != null && _selectedItems.Count > 0 && _selectedItems.First().UniverseParent == RootUniverseItem;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can create group.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can create group; otherwise, <c>false</c>.
        /// </value>
        public bool CanCreateGroup
        {
            get
            {
                return _loggingService.CanCreateLoggingGroup;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can delete.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can delete; otherwise, <c>false</c>.
        /// </value>
        public bool CanDelete
        {
            get
            {
                return CanRemoveGroup;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can paste.
        /// </summary>
        /// <value>
        /// <c>true</c> if this paste operation is available; otherwise, <c>false</c>.
        /// </value>
        public bool CanPaste
        {
            get
            {
                // Paste is enabled only when a group can be created and the clipboard holds
                // project data marked DataLoggingGroup.
                IDataObject dataObject = Infrastructure.Helpers.Clipboard.GetDataObject();

                if (!_loggingService.CanCreateLoggingGroup)
                {
                    return false;
                }

                if (dataObject != null && dataObject.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    CopyProjectInformation clipboardData = dataObject.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                    if (clipboardData != null && clipboardData.CopiedModelType == CopyModelType.DataLoggingGroup)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Can Enable for Remove Event
        /// </summary>
        public bool CanRemoveGroup
        {
            get
            {
                // Delete is allowed when at least one selected item has a parent, so a lone
                // selected root cannot be deleted.
                if (_selectedItems == null || !SelectedItems.Any())
                {
                    return false;
                }

                foreach (var item in _selectedItems)
                {
                    if (item.UniverseParent != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string Header
        {
            [CoverageExclude]
            get
            {
                return _localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + "TXT_DATALOGGING_UNIVERSE");
            }
        }


        /// <summary>
        /// Gets the source of for item image.
        /// </summary>
        /// <value>
        /// The source of item image.
        /// </value>
        public string ItemImageSource
        {
            get
            {
                return PackUri.DataLoggingIcon;
            }
        }

        /// <summary>
        /// Gets the module data.
        /// </summary>
        /// <value>
        /// The module data.
        /// </value>
        public ObservableCollection<IUniverseItem> ModuleData
        {
            get { return _moduleData; }
        }

        /// <summary>
        /// Get or sets the orderID.
        /// </summary>
        public int OrderID
        {
            get
            {
                return _orderId;
            }

            set
            {
                if (_orderId != value)
                {
                    _orderId = value;
                }
            }
        }

        /// <summary>
        /// Gets the root universe item.
        /// </summary>
        /// <value>
        /// The root universe item.
        /// </value>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                if (_moduleData == null)
                {
                    return null;
                }

                // This assumes PrepareUniverseData has already added the root; on an empty
                // collection the indexer throws.
                return _moduleData[0];
            }
        }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>
        /// The selected items.
        /// </value>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get { return _selectedItems; }
            set { this.SetProperty(ref _selectedItems, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance supports search.
        /// </summary>
        /// <value>
        /// <c>true</c> if supports search; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsSearch
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the undo redo stack.
        /// </summary>
        /// <value>
        /// The undo redo stack.
        /// </value>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                return _undoRedoFactory.GetUndoRedoStack(Infrastructure.Defines.UndoableModule.DataLogging, Infrastructure.Defines.UndoRedoStackType.Default);
            }
        }


        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Selected items are disposed here too; they are usually the same instances held in
            // the tree, so those get disposed twice.
            if (_selectedItems != null)
            {
                foreach (var item in _selectedItems)
                {
                    (item as IDisposable)?.Dispose();
                }
                _selectedItems.Clear();
            }

            if (_moduleData != null)
            {
                foreach (var moduleItem in _moduleData)
                {
                    (moduleItem as IDisposable)?.Dispose();
                }

                _moduleData.Clear();
            }
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        public void Copy()
        {
            CopyInformation copyInformation = CreateClipboardData();
            if (copyInformation == null)
            {
                return;
            }

            copyInformation.CopyPasteAction = CopyPasteActionType.Copy;
            // The project detail is stored under ICopyProjectInformation so CanPaste can test for
            // it, and the full CopyInformation is stored under its own type so Paste can read it.
            copyInformation.CopyProjectDetail.CanPasteAcrossApplication = true;
            DataObject copyDataObject = new DataObject();
            copyDataObject.SetData(typeof(ICopyProjectInformation), copyInformation.CopyProjectDetail);
            copyDataObject.SetData(typeof(CopyInformation), copyInformation);
            Infrastructure.Helpers.Clipboard.SetDataObject(copyDataObject, true);

            _copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        public void Delete()
        {
            var result = _messageService.ShowMessage(_localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"),
                                                       _localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"),
                                                       MessageType.Question,
                                                       Infrastructure.Defines.DialogButtons.YesNo, Infrastructure.Defines.DefaultMessageActionButton.No);
            if (result.HasValue && result.Value)
            {
                OnRemoveDataLoggingGroup();
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Sends event to show the LoggingGroupCreation
        /// </summary>
        public void OnDataLoggingGroupAdd()
        {
            // The limit is checked for one new group before anything is created; when the limit is
            // reached the service reports it and nothing is pushed to undo.
            if (!_loggingService.DataLoggingApplicationLimit.CanAddLoggingGroup(1))
            {
                _loggingService.DataLoggingApplicationLimit.CreateLoggingGroupMaxLimitInfo();
                return;
            }

            ILoggingGroup groupNew = _loggingService.CreateLoggingGroup();
            SetDefaultValueForExportImportDataLocation();

            // Creation can return null, and then no undo step is recorded.
            if (groupNew == null)
            {
                return;
            }

            var undoCmd = new LoggingUniverseUndoableCommand(new LoggingUniverseUndoRedoCommandArgs(Infrastructure.Defines.UndoableAction.AddItem, _loggingService, new List<int> {groupNew.Id}, _localizationFactory, string.Empty));
            UndoRedoStack.Push(undoCmd);
        }

        /// <summary>
        /// Sends event for selecting the logging group
        /// </summary>
        public void OnDoubleClicked(IUniverseItem item)
        {
            if (SelectedItems.Any())
            {
                this.SelectedItems.Clear();
            }

            if (item != null)
            {
                this.SelectedItems.Add(item);
            }

            // Show the Data Logging editor
            _eventAggregator.GetEvent<ShowDataLoggingEditorEvent>().Publish(false);
            PublishDataLogGroupSelectEvent(item);
        }

        /// <summary>
        /// Called when remove group
        /// </summary>
        public void OnRemoveDataLoggingGroup()
        {
            List<ILoggingGroup> loggingGroups = new List<ILoggingGroup>();
            foreach (IUniverseItem item in SelectedItems)
            {
                // A non-logging item yields a null name, so the lookup below is expected to find
                // nothing.
                string loggingGroupName = (item as DataLoggingUniverseItem)?.Name;

                ILoggingGroup loggingGroup = _loggingService.FindLoggingGroupByName(loggingGroupName);
                if (loggingGroup != null)
                {
                    loggingGroups.Add(loggingGroup);
                }

                (item as IDisposable)?.Dispose();
            }

            // The undo command is pushed before the groups are removed, so it records ids of
            // groups that still exist. Groups not found by name are left out and do not stop the
            // removal of the others.
            var undoCmd = new LoggingUniverseUndoableCommand(new LoggingUniverseUndoRedoCommandArgs(Infrastructure.Defines.UndoableAction.DeleteItem, _loggingService, loggingGroups.Select(x => x.Id).ToList(), _localizationFactory, string.Empty));
            UndoRedoStack.Push(undoCmd);
            _loggingService.RemoveDataLoggingGroups(loggingGroups);
        }

        /// <summary>
        /// sends event for showing editor when selecting an item
        /// </summary>
        public void OnSingleClicked(IUniverseItem item)
        {
            if (SelectedItems.Any())
            {
                this.SelectedItems.Clear();
            }

            if (item != null)
            {
                this.SelectedItems.Add(item);
            }

            // Show the Data Logging editor
            _eventAggregator.GetEvent<ShowDataLoggingEditorEvent>().Publish(true);
            PublishDataLogGroupSelectEvent(item);
        }

        /// <summary>
        /// Calls when event for paste
        /// </summary>
        public void Paste()
        {
            string successfullyPastedMessage = _localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + StringConstants.TITLE_PASTE_PGBAR);
            PasteUniverseItem();
        }

        /// <summary>
        /// Populates the data logging group
        /// </summary>
        public void PrepareUniverseData()
        {
            // Clear disposes the old items first; the rebuilt tree always has exactly one root at
            // index 0, and the groups sit below it in service order.
            Clear();
            ObservableCollection<IUniverseItem> groupUniverseItems = UpdateUniverseItem(_loggingService.GetLoggingGroups());

            // Initialize root universe item, without order-id
            DataLoggingUniverseItem rootItem = new DataLoggingUniverseItem(_localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.DataLoggingLocalizationAssembly + "TXT_UNIVERSEITEM_TITLE"), _loggingService, Infrastructure.Defines.LoggingUniverseItems.Root, groupUniverseItems, null, _loggingService.CreateAllDataLogging()) { UniverseParent = null };
            _moduleData.Add(rootItem);
            _deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Set Default Value For ExportImportDataLocation
        /// </summary>
        public void SetDefaultValueForExportImportDataLocation()
        {
        }

        /// <summary>
        /// Updates the undo redo stack from property inspector for logging group.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public void UpdateUndoRedoStackFromPropertyInspectorForLoggingGroup(IPropertyObject target, string propertyName, object oldValue, object newValue)
        {
            ILoggingGroup loggingGroup = target as ILoggingGroup;
            if (loggingGroup != null)
            {
                LoggingUniverseUndoableCommand undoableCommand = new LoggingUniverseUndoableCommand(
                new LoggingUniverseUndoRedoCommandArgs(
                        Infrastructure.Defines.UndoableAction.ChangeData,
                        _loggingService,
                        new List<int> { loggingGroup.Id },
                        _localizationFactory,
                        propertyName,
                        Infrastructure.Helpers.UndoRedoHelper.GetValueData(oldValue),
                        Infrastructure.Helpers.UndoRedoHelper.GetValueData(newValue)));

                // When the localized format cannot be found, the built-in English format is used,
                // with {0} as the group name and {1} as the property name.
                undoableCommand.Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", loggingGroup.Name, propertyName);
                UndoRedoStack.Push(undoableCommand);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Clears the selected items.
        /// </summary>
        private void ClearSelectedItems()
        {
            if (SelectedItems == null || !SelectedItems.Any())
            {
                return;
            }

            foreach (var item in SelectedItems)
            {
                item.IsSelected = false;
            }

            this.SelectedItems.Clear();
        }

        /// <summary>
        /// Creates the copy paste data.
        /// </summary>
        /// <returns>Copy data</returns>
        private CopyInformation CreateClipboardData()
        {
            // Each selected group is stored as its save dictionary; the list is serialised to JSON
            // and used as the clipboard text.
            List<IDictionary<string, object>> groupDictionary = new List<IDictionary<string, object>>();
            SelectedItems.ForEach(item =>
             {
                 var loggingItem = item as DataLoggingUniverseItem;
                 if (loggingItem != null)
                 {
                     ILoggingGroup loggingGroup = _loggingService.FindLoggingGroupByName(loggingItem.Name);
                     if (loggingGroup != null)
                     {
                         groupDictionary.Add(loggingGroup.GetSaveDictionary());
                     }
                 }
             });

            CopyInformation objectToCopy = null;
            // With no group among the selected items, null is returned and Copy puts nothing on
            // the clipboard.
            if (groupDictionary.Any())
            {
                objectToCopy = new CopyInformation
                {
                    ClipboardData = JsonHelper.Serialize(groupDictionary)
                };

                objectToCopy.CopyProjectDetail.CopiedModelType = CopyModelType.DataLoggingGroup;
            }

            return objectToCopy;
        }


        /// <summary>
        /// Dispose the object
        /// </summary>
        /// <param name="disposing">True: dispose</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The event subscriptions are disposed before the tree is cleared, so no handler
                // runs again and rebuilds the tree after it has been cleared.
                if (_subscriptionTokens != null)
                {
                    foreach (var item in _subscriptionTokens)
                    {
                        item?.Dispose();
                    }
                }

                _subscriptionTokens?.Clear();
                _subscriptionTokens = null;

                Clear();
            }
        }

        /// <summary>
        /// Gets the logging group universe item
        /// </summary>
        /// <returns></returns>
        private List<IUniverseItem> GetLoggingGroupUniverseItems()
        {
            var loggingItem = _moduleData?.First();
            if (loggingItem != null)
            {
                return loggingItem.Children.ToList();
            }
            return new List<IUniverseItem>();
        }

        /// <summary>
        /// Called when progressUpdated received
        /// </summary>
        /// <param name="eventArgs">Progress percentage</param>
        [CoverageExclude]
        private void OnPercentageUpdated(int eventArgs)
        {
            _progressBarService.ChangeProgress(eventArgs);
        }

        /// <summary>
        /// Paste the universe item
        /// </summary>
        private void PasteUniverseItem()
        {
            IDataObject dataObject = Infrastructure.Helpers.Clipboard.GetDataObject();
            CopyInformation clipboardCopyInformation = null;
            string data = string.Empty;

            if (dataObject != null)
            {
                clipboardCopyInformation = dataObject.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                if (clipboardCopyInformation != null)
                {
                    if (clipboardCopyInformation.CopyProjectDetail?.CopiedModelType == CopyModelType.DataLoggingGroup)
                    {
                        data = clipboardCopyInformation.ClipboardData as string;
                    }
                }

                // Nothing is pasted unless the clipboard holds a CopyInformation marked
                // DataLoggingGroup with string data.
                if (string.IsNullOrEmpty(data))
                {
                    return;
                }
                List<object> loggingGroups = JsonHelper.Deserialize(data) as List<object>;

                // The limit is checked against the number of groups on the clipboard before
                // anything is deserialised into the service. For example, three copied groups need
                // room for three more. If the clipboard text is not a JSON list, this check is
                // skipped.
                if (loggingGroups != null && !_loggingService.DataLoggingApplicationLimit.CanAddLoggingGroup(loggingGroups.Count))
                {
                    _loggingService.DataLoggingApplicationLimit.CreateLoggingGroupMaxLimitInfo();
                    return;
                }

                // The service returns the ids of the new groups so the paste can be undone as one
                // step.
                IList<int> outputGroups = _loggingService.JsonDeserializeGroup(new JsonLoggingGroupParameter(data));
                LoggingUniverseUndoableCommand undoCmd = new LoggingUniverseUndoableCommand(new LoggingUniverseUndoRedoCommandArgs(Infrastructure.Defines.UndoableAction.PasteItem, _loggingService, outputGroups, _localizationFactory, string.Empty));
                UndoRedoStack.Push(undoCmd);
                // Pasting changes the group count, so the copy/paste commands have to re-evaluate
                // whether they can run.
                _copyPasteGroup.CanExecuteChanged();
            }
        }

        /// <summary>
        /// Publish Logging Selection changed event
        /// </summary>
        /// <param name="item">selected universe item</param>
        private void PublishDataLogGroupSelectEvent(IUniverseItem item)
        {
            object source = null;
            // The LoggingObjectTypes value picks which categories the property panel shows; it
            // stays Default when no logging item is selected.
            Infrastructure.Defines.LoggingObjectTypes height = Infrastructure.Defines.LoggingObjectTypes.Default;

            if (item != null)
            {
                DataLoggingUniverseItem universeitem;
                if ((universeitem = item as DataLoggingUniverseItem) != null)
                {
                    // A group item carries its ILoggingGroup as Model; the root item has no Model
                    // and carries the AllLogging object instead.
                    if (universeitem.Model != null)
                    {
                        source = universeitem.Model;
                        height = Infrastructure.Defines.LoggingObjectTypes.LoggingGroupItem;
                    }
                    else
                    {
                        source = universeitem.AllLogging;
                        height = Infrastructure.Defines.LoggingObjectTypes.AllLoggingItem;
                    }
                }
            }
            // The panel is reset in a set order: presentation properties and models are cleared,
            // the categories for the new object type are set, then the new model collection is
            // assigned. Keep this order so the panel never shows the new object with the old
            // categories.
            selectedObject.PresentationProperties = null;
            selectedObject.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(height);
            selectedObject.SelectedObjectModels = null;
            // When nothing is selected or the item is not a DataLoggingUniverseItem, source stays
            // null and the panel gets a collection holding one null entry.
            selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject>() { source as IPropertyObject };

            // The AllLogging object gets its own undo command; every other source, null included,
            // goes through the group handler, which ignores anything that is not an ILoggingGroup.
            if(source is IAllDataLogging)
            {
                selectedObject.UpdateUndoStack = new Action<IPropertyObject, string, object, object>(UpdateUndoRedoStackFromPropertyInspectorForAllLogging);
            }
            else
            {
                selectedObject.UpdateUndoStack = new Action<IPropertyObject, string, object, object>(UpdateUndoRedoStackFromPropertyInspectorForLoggingGroup);
            }
            // Subscribers get null when the root or nothing is selected, because the cast to
            // ILoggingGroup fails for AllLogging.
            _eventAggregator.GetEvent<DataLoggingUniverseItemSelectedEvent>().Publish(source as ILoggingGroup);
            UpdateButtonProperty();
        }

        /// <summary>
        /// Selects the next group.
        /// </summary>
        private void SelectNextGroup()
        {
            ClearSelectedItems();
            IUniverseItem moduleItem = _moduleData?.First();
            if (moduleItem != null)
            {
                if (!moduleItem.Children.Any())
                {
                    moduleItem.IsSelected = true;
                    SelectedItems.Add(moduleItem);
                    PublishDataLogGroupSelectEvent(moduleItem);
                    return;
                }

                // The last group in the tree is the one selected after a removal.
                IUniverseItem loggingGroup = moduleItem.Children.Last();
                loggingGroup.IsSelected = true;
                string groupName = (loggingGroup as DataLoggingUniverseItem)?.Name;

                ILoggingGroup loggingGroupObj = _loggingService.FindLoggingGroupByName(groupName);
                _eventAggregator.GetEvent<DataLoggingUniverseItemSelectedEvent>().Publish(loggingGroupObj);

                SelectedItems.Add(loggingGroup);
            }
        }

        /// <summary>
        /// Updates copy paste button property
        /// </summary>
        private void UpdateButtonProperty()
        {
            UpdateButtonsEvent?.Invoke(this, new EventArgs());
            _copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// UpdateLoggingRecordCount
        /// </summary>
        /// <param name="groupName"></param>
        private void UpdateLoggingRecordCount(string groupName)
        {
            if (_moduleData != null)
            {
                foreach (var moduleItem in _moduleData)
                {
                    DataLoggingUniverseItem rootItem = moduleItem as DataLoggingUniverseItem;
                    if (rootItem != null && rootItem.Type == Infrastructure.Defines.LoggingUniverseItems.Root)
                    {
                        rootItem.UpdateDisplayLabel();
                        foreach (var groupItem in rootItem.Children)
                        {
                            var groupLoggingUniverseItems = groupItem as DataLoggingUniverseItem;
                            // Only the group whose model name matches gets its label refreshed;
                            // the root label is refreshed on every record update.
                            if (groupLoggingUniverseItems != null && groupLoggingUniverseItems.Type == Infrastructure.Defines.LoggingUniverseItems.Group
                                && groupLoggingUniverseItems.Model.Name == groupName)
                            {
                                groupLoggingUniverseItems.UpdateDisplayLabel();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the undo redo stack from property inspector for all logging.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private void UpdateUndoRedoStackFromPropertyInspectorForAllLogging(IPropertyObject target, string propertyName, object oldValue, object newValue)
        {
            IAllDataLogging allLogging = target as IAllDataLogging;
            if (allLogging != null)
            {
                AllLoggingUpdateUndoableCommand undoableCommand = new AllLoggingUpdateUndoableCommand(
                    propertyName,
                    Infrastructure.Helpers.UndoRedoHelper.GetValueData(oldValue),
                    Infrastructure.Helpers.UndoRedoHelper.GetValueData(newValue),
                    this._loggingService);

                // The same fallback format applies here, with {0} taking the AllLogging name.
                undoableCommand.Description = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", allLogging.Name, propertyName);
                UndoRedoStack.Push(undoableCommand);
            }
        }

        /// <summary>
        /// Updates the data logging group list items
        /// </summary>
        /// <param name="loggingGroups">logging groups to be updated</param>
        private ObservableCollection<IUniverseItem> UpdateUniverseItem(IEnumerable<ILoggingGroup> loggingGroups)
        {
            ObservableCollection<IUniverseItem> universeitemcollection = new ObservableCollection<IUniverseItem>();
            if (loggingGroups != null)
            {
                foreach (ILoggingGroup loggroup in loggingGroups)
                {
                    DataLoggingUniverseItem loggingGroupItem = new DataLoggingUniverseItem(loggroup.Name, _loggingService, Infrastructure.Defines.LoggingUniverseItems.Group, null, loggroup);
                    universeitemcollection.Add(loggingGroupItem);
                }
            }
            return universeitemcollection;
        }
        #endregion Private Methods

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLoggingUniverseItemViewModel" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="undoRedoFactory">The undo redo factory.</param>
        /// <param name="localizationFactory">The localization factory.</param>

        public DataLoggingUniverseItemViewModel(IEventAggregator eventAggregator, IUnityContainer unityContainer, IUndoRedoFactory undoRedoFactory, ILocalizationFactory localizationFactory, ISelectedObjectViewModel selectedObj)
        {
            _localizationFactory = localizationFactory;
            _eventAggregator = eventAggregator;
            _undoRedoFactory = undoRedoFactory;
            _unityContainer = unityContainer;
            _deleteGroup = unityContainer.Resolve<IDeleteGroup>();
            _copyPasteGroup = unityContainer.Resolve<ICopyPasteGroup>();
            _messageService = unityContainer.Resolve<IMessageBoxService>();
            _progressBarService = _unityContainer?.Resolve<IProgressService>();
            _subscriptionTokens = new List<IEventSubscriptionToken>();
            this.propertyInspectorMetadataFactory = _unityContainer?.Resolve<IPropertyInspectorMetadataFactory>("DataLoggingPropertyInspectorMetadataFactory") as DataLoggingPropertyInspectorMetadataFactory;

            // SubscribeEvents runs before _loggingService is resolved below. The handlers only run
            // later, when events arrive, so they use the service after it has been set.
            SubscribeEvents();
            _eventAggregator.GetEvent<DataLoggingRecordUpdate>()?.Subscribe(groupName =>
            {
                // A record update reselects the group without opening the editor.
                SelectGroup(groupName, false);
            });

            this.selectedObject = selectedObj;

            // When the setting is missing or not a number, TryParse leaves the order id at 0.
            int.TryParse(ConfigurationManager.AppSettings["LoggingsUniverseOrder"], out _orderId);
            _loggingService = unityContainer.Resolve<ILoggingService>();
            // The root title and group labels depend on the current UI culture, so they are
            // refreshed whenever the language changes.
            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;

            _eventAggregator.GetEvent<DomainLayerEventArgs<TargetChangedEvent>>()?.Subscribe(e =>
            {
                this.SetDefaultValueForExportImportDataLocation();
            });
        }

        #endregion Constructor

        #region IUniverse Methods


        /// <summary>
        /// Is universe item handled by this instance
        /// </summary>
        /// <param name="item">The universe item</param>
        /// <returns>True- Handled by this instance; False- Not handled by this instance</returns>
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            return item is DataLoggingUniverseItem;
        }

        /// <summary>
        /// Clear the search result
        /// </summary>
        public void ClearSearch()
        {
        }


        /// <summary>
        /// Called when the locale is changed
        /// </summary>
        public void OnLocaleChanged()
        {
            // Changing the locale rebuilds the tree so the root title is localized again, and this
            // drops the current selection.
            PrepareUniverseData();
            this.OnPropertyChanged("Header");
        }


        /// <summary>
        /// Search the item with the given text
        /// </summary>
        /// <param name="searchText">Text to be searched</param>
        public void Search(string searchText)
        {
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Highlights the universe item.
        /// </summary>
        /// <param name="groupName">Name of the selected group.</param>
        /// <param name="addToSelected"></param>
        private void HeighlightUniverseItem(string groupName, bool addToSelected = false)
        {
            // This is the same root fallback as SelectGroup, except that the previously selected
            // items are also unhighlighted.
            if (string.IsNullOrEmpty(groupName) || IsRootSelected())
            {
                RootUniverseItem.IsSelected = true;
                ClearSelectedItems();
                SelectedItems.Add(RootUniverseItem);
                return;
            }

            var loggingGroupUniverseItems = GetLoggingGroupUniverseItems();
            foreach (var item in loggingGroupUniverseItems)
            {
                var universeItem = item as DataLoggingUniverseItem;
                if (universeItem != null && universeItem.Name.Equals(groupName))
                {
                    item.IsSelected = true;
                    // With addToSelected false the item is only highlighted and SelectedItems is
                    // left untouched.
                    if (!addToSelected)
                    {
                        break;
                    }

                    SelectedItems.Add(item);
                    return;
                }
            }
        }

        /// <summary>
        /// Determines whether [is root selected].
        /// </summary>
        /// <returns>true when root is selected</returns>
        private bool IsRootSelected()
        {
            // Only the root has a null UniverseParent.
            return SelectedItems.Where(x => x.UniverseParent == null).Any();
        }

        /// <summary>
        /// Subscribes all the events this unity will handle
        /// </summary>
        private void SubscribeEvents()
        {
            // Handlers are added only when the target service and its event handler exist;
            // otherwise this view model receives no domain events.
            var targetService = _unityContainer.Resolve<ITargetService>();
            if (targetService != null && targetService.EventHandler != null)
            {
                _subscriptionTokens.Add(targetService.EventHandler.Subscribe<DataLoggingGroupRecordUpdateEvent>(param =>
                {
                    if (param != null && param.EventArgs != null)
                    {
                        UpdateLoggingRecordCount(param.EventArgs.Item1);
                    }
                }));

                _subscriptionTokens.Add(targetService.EventHandler.Subscribe<DataLoggingUniverseRefreshEvent>(param =>
                {
                    // The tree is rebuilt before highlighting, because PrepareUniverseData
                    // disposes and replaces every item.
                    PrepareUniverseData();
                    if (param != null && param.EventArgs != null)
                    {
                        HeighlightUniverseItem(param.EventArgs, false);
                    }
                }));

                _subscriptionTokens.Add((targetService.EventHandler.Subscribe<LoggingGroupChangedArgs>(param =>
                {
                    // A change event carries one tuple per group. If the first tuple's Item3 is
                    // true the whole event is ignored and the tree is left as it is.
                    if (param.EventArgs != null && param.EventArgs.Any())
                    {
                        if (param.EventArgs.First().Item3)
                        {
                            return;
                        }
                        // The tree is rebuilt first, so the highlight and select calls below work
                        // on the new items and not on the ones disposed by Clear.
                        PrepareUniverseData();
                        ClearSelectedItems();
                        // Every changed group is highlighted and added to the selection; the last
                        // one is then selected again so that the editor and property panel show
                        // it.
                        param.EventArgs.ForEach(groupName => { HeighlightUniverseItem(groupName.Item1, true); });

                        var eventArg = param.EventArgs.Last();
                        // SelectGroup clears the selection again by default, so after this call
                        // only the last changed group remains in SelectedItems even though the
                        // others stay highlighted.
                        SelectGroup(eventArg.Item1);
                        UpdateButtonProperty();
                    }
                })));

                _subscriptionTokens.Add(targetService.EventHandler.Subscribe<LoggingGroupsRemovedEvent>(param =>
                {
                    // After a removal the tree is rebuilt and the last remaining group is
                    // selected, or the root when no groups are left.
                    PrepareUniverseData();
                    SelectNextGroup();
                }));

                _subscriptionTokens.Add(targetService.EventHandler.Subscribe<CopyPasteProgressUpdated>(param =>
                {
                    OnPercentageUpdated(param.EventArgs);
                }));

                _subscriptionTokens.Add(targetService.EventHandler.Subscribe<DataLoggingUniverseItemSelectedEventArgs>(param =>
                {
                    if (param == null || param.EventArgs == null)
                    {
                        return;
                    }

                    // The models are set to null before the new collection is assigned so that the
                    // property panel sees a change even when the same object is selected again;
                    // CategoryInfo is assigned between the two so the new categories are in place
                    // before the new object arrives.
                    selectedObject.SelectedObjectModels = null;
                    selectedObject.CategoryInfo = propertyInspectorMetadataFactory.CreateCategorizationMetadata(Infrastructure.Defines.LoggingObjectTypes.LoggingGroupItem);
                    selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject>() { param.EventArgs };
                }));
            }
        }

        /// <summary>
        /// Called when [locale changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UILocalization_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Update universe text here
            foreach (IUniverseItem item in _moduleData)
            {
                item.UpdateDisplayLabel();
            }

            this.OnPropertyChanged("Header");
        }

        #endregion Private Methods
    }
}
