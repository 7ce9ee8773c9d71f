/*
 * Builds and maintains the variables part of the universe tree: three top-level nodes for all
 * variables, symbol links and user-defined types, with structure and array nodes under the UDT
 * node. The folder nodes come from the variable service's folders, and the counts come from the
 * variable and variable type services. Events from the variable service and the event aggregator
 * either rebuild the whole tree through PrepareUniverseData or, when a folder name is given, patch
 * that one folder node in place. The selection lives in SelectedItems and is passed on to the
 * property inspector, the editor view events and the button states. Copy, paste, new folder and
 * delete act through the variable service and push undoable commands onto the variable undo stack.
 * Many members rely on the position of the top-level nodes: index 0 is all variables, 1 is symbols
 * and 2 is UDT.
 */
using Bellero.Utilities;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.Modules.Variables.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.Infrastructure.Interfaces.Variables;
    using Bellero.Infrastructure.Universe;
    using Bellero.Modules.Variables.Constants;
    using Bellero.Modules.Variables.VariableUndoableCommands;
    using Bellero.SharedInterfaces.Interfaces;
    using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
    using Bellero.DomainLayer;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Services.Device;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.Utilities;

    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;

    using BRASANO.MiviTia.Interfaces.Internal;

    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.DomainLayer.Interface.Models.Variable;

    using WPFLocalizeExtension.Extensions;

    using Binding = System.Windows.Data.Binding;
    using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;
    using Localization = Bellero.Infrastructure.Constants.Localization;
    #endregion

    /// <summary>
    /// Represents variable universe item view model
    /// </summary>
    public class VariableUniverseItemViewModel : BindableBase, IUniverseItemViewModel, IUndoable, IDisposable
    {
        #region Constants

        /// <summary>
        /// Invalid ID.
        /// </summary>
        public const int InvalidID = -1;

        #endregion Constants

        #region Fields

        /// <summary>
        /// The variable Universe item collection.
        /// </summary>
        private readonly ObservableCollection<IUniverseItem> moduleData = new ObservableCollection<IUniverseItem>();
        
        /// <summary>
        /// The driver service
        /// </summary>
        private IDriverService _driverService;

        /// <summary>
        /// The localization factory
        /// </summary>
        private ILocalizationFactory _localizationFactory;

        /// <summary>
        /// The message service
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// The progress bar service
        /// </summary>
        private IProgressService _progressBarService;

        /// <summary>
        /// The symbol import subscriptions
        /// </summary>
        private List<IEventSubscriptionToken> _symbolServiceSubscriptions;

        // The variable service.
        /// <summary>
        /// The variable service
        /// </summary>
        private IVariableService _variableService;

        // Service to fetch variable types.
        /// <summary>
        /// The variable type service
        /// </summary>
        private IVariableTypeService _variableTypeService;

        /// <summary>
        /// The _container
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// The copy paste group of the module
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;

        /// <summary>
        /// The event aggregator.
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// The localization factory
        /// </summary>
        private ILocalizationFactory localizationFactory;

        /// <summary>
        /// The order id of the universe group.
        /// </summary>
        private int orderId;

        /// <summary>
        /// The selected items.
        /// </summary>
        private ObservableCollection<IUniverseItem> selectedItems;

        /// <summary>
        /// The selected object view model.
        /// </summary>
        private ISelectedObjectViewModel selectedObjectViewModel;

        /// <summary>
        /// The UndoRedo Factory
        /// </summary>
        private IUndoRedoFactory undoRedoFactory;

        /// <summary>
        /// The subscription event args.
        /// </summary>
        private List<IEventSubscriptionToken> variableServiceSubscriptions;

        // Variable item to represent all variables.
        /// <summary>
        /// The all variable item
        /// </summary>
        private VariableUniverseItem allVariableItem;

        // Variable item for array type.
        /// <summary>
        /// The array items
        /// </summary>
        private VariableUniverseItem arrayItems;

        // Variable item for structure type.
        /// <summary>
        /// The structure items
        /// </summary>
        private VariableUniverseItem structureItems;

        // Variable item for symbol item
        /// <summary>
        /// The symbol item
        /// </summary>
        private VariableUniverseItem symbolItem;

        // Variable item for user defined type.
        /// <summary>
        /// The udt item
        /// </summary>
        private VariableUniverseItem udtItem;

        /// <summary>
        /// The token of the refresh universe item subscription
        /// </summary>
        private SubscriptionToken refreshUniverseItemToken;

        /// <summary>
        /// The token of the update count subscription
        /// </summary>
        private SubscriptionToken updateCountToken;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableUniverseItemViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">
        /// The event aggregator.
        /// </param>
        /// <param name="container">
        /// The container.
        /// </param>
        public VariableUniverseItemViewModel(IEventAggregator eventAggregator, IUnityContainer container, IUndoRedoFactory undoRedoFactory, ISelectedObjectViewModel selectedObjViewModel, ILocalizationFactory localizationFactory, IProgressService progressBarService = null)
        {
            // Stores the aggregator, container and selected-object view model first. The
            // localizationFactory parameter, not the resolved _localizationFactory, is the one the
            // labels and undo descriptions in this class read.
            this.eventAggregator = eventAggregator;
            this.container = container;
            selectedObjectViewModel = selectedObjViewModel;
            // Services are resolved only when a container is given. Without one they stay null,
            // and the two subscription helpers store null tokens. Members that call the services
            // without a null check need a container.
            if (container != null)
            {
                this.copyPasteGroup = this.container.Resolve<ICopyPasteGroup>();
                this._messageService = this.container.Resolve<IMessageBoxService>();
                this._variableService = this.container.Resolve<IVariableService>();
                this._driverService = this.container.Resolve<IDriverService>();
                this._variableTypeService = this.container.Resolve<IVariableTypeService>();
                this._progressBarService = this.container.Resolve<IProgressService>();
                this._localizationFactory = this.container.Resolve<ILocalizationFactory>();
            }
            // Must run after the services are resolved. Both subscription helpers go through the
            // variable service's EventHandler and skip it when it is null.
            SubscribeEvents();
            SubscribeSymbolImportEvents();
            // SymbolLinkAdded and SymbolLinkImportedEvent are subscribed with method groups, so
            // Dispose can remove them by passing the same methods back.
            this.eventAggregator.GetEvent<SymbolLinkAdded>().Subscribe(this.RefreshUniverseItem);

            this.eventAggregator.GetEvent<SymbolLinkImportedEvent>().Subscribe(this.RefreshUniverseItemAfterSymbolsAdded);
            // These two subscriptions use lambdas, which cannot be matched later by reference.
            // Their tokens are kept, and Dispose unsubscribes with the tokens. A
            // RefreshUniverseItem event always rebuilds the tree and selects the first top-level
            // node.
            this.refreshUniverseItemToken = this.eventAggregator.GetEvent<RefreshUniverseItem>().Subscribe(x => this.RefreshUniverseItem(true));
            this.updateCountToken = this.eventAggregator.GetEvent<UpdateUniverseItemCount>().Subscribe(
              x =>
              {
                  this.UpdateCount();
              });

            // Set through the property so bindings are notified. OnSingleClicked and
            // ClearSelectedItems use this collection without a null check.
            this.SelectedItems = new ObservableCollection<IUniverseItem>();
            this.undoRedoFactory = undoRedoFactory;
            // A missing or non-numeric VariablesUniverseOrder setting leaves orderId at 0, which
            // OrderID then reports.
            int.TryParse(ConfigurationManager.AppSettings["VariablesUniverseOrder"], out this.orderId);
            this.localizationFactory = localizationFactory;
            // The static localization dictionary holds this handler, and with it this instance,
            // until Dispose detaches it. Each language switch relabels the tree through
            // UILocalization_Changed.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.PropertyChanged += this.UILocalization_Changed;
        }

        /// <summary>
        /// on renameing the variable folder
        /// </summary>
        /// <param name="eventArgs">variable folder</param>
        /// <param name="oldName">old name of the folder</param>
        private void OnRenameVariableFolder(IVariableFolder eventArgs, string oldName)
        {
            // Symbol folders do not sit under the all-variables node, so they are renamed by label
            // matching in SymbolFolderRenamed, and nothing else in this method runs for them.
            if (eventArgs.IsSymbolFolder)
            {
                this.SymbolFolderRenamed(oldName, eventArgs.Name);
                return;
            }

            if (this.moduleData != null && this.moduleData.Count > 0 && this.moduleData[0].Children != null && this.moduleData[0].Children.Count > 0 && eventArgs != null)
            {
                // Only the direct children of the all-variables node (moduleData[0]) are searched.
                // A node matches on the ID of the folder behind it, not on its label.
                var variableUniverseitem = this.moduleData[0].Children.Where(x => (x as VariableUniverseItem)?.Parent?.ID == eventArgs.ID);
                // Nothing changes unless exactly one node points at the renamed folder.
                if (variableUniverseitem != null && variableUniverseitem.Count() == 1)
                {
                    VariableUniverseItem uniItem = variableUniverseitem.FirstOrDefault() as VariableUniverseItem;
                    // The old name is escaped, so characters such as '(' or '.' are taken
                    // literally, and Replace with count 1 changes only the first occurrence.
                    // Example: renaming Motor to Drive turns "Motor (3)" into "Drive (3)".
                    var regex = new Regex(Regex.Escape(oldName));
                    if (uniItem != null)
                    {
                        uniItem.DisplayLabel = regex.Replace(uniItem.DisplayLabel, eventArgs.Name, 1);
                    }

                    // Raises the selection change again so the published selected folder and the
                    // button states are refreshed, then marks the variable data as modified.
                    this.RaiseSelectedItemsChanged(this.selectedItems);
                    if (this._variableService != null)
                    {
                        this._variableService.IsModified = true;
                    }
                }
            }
        }

        /// <summary>
        /// go the view after the view model has been updated.
        /// </summary>
        private void RefreshUniverseItem(bool selectDefault)
        {
            // An empty folder name and no type name make PrepareUniverseData do a full rebuild.
            // The rebuild empties SelectedItems, so the optional selection of the first top-level
            // node (all variables) is the only reselection done here.
            this.PrepareUniverseData();
            if(selectDefault)
            this.OnSingleClicked(this.moduleData.FirstOrDefault());
        }

        /// <summary>
        /// refresh the universe item when the event is raised from variable importer
        /// </summary>
        /// <param name="objEventArgs">sender subscribed event args</param>
        private void RefreshUniverseItem(object objEventArgs)
        {
            // The tree is always rebuilt. The first node is reselected only for a
            // VariableUniverseRefreshEvent whose EventArgs is null; any other payload leaves the
            // selection empty after the rebuild.
            var selectDefault = false;
            if (objEventArgs is VariableUniverseRefreshEvent && ((VariableUniverseRefreshEvent)objEventArgs).EventArgs == null)
            {
                selectDefault = true;
            }
            this.RefreshUniverseItem(selectDefault);
        }

        /// <summary>
        /// Refreshes the universe item after symbols added.
        /// </summary>
        /// <param name="objEventArgs">The object event arguments.</param>
        private void RefreshUniverseItemAfterSymbolsAdded(object objEventArgs)
        {
            // After a symbol import the tree is rebuilt and the Symbol group node is selected
            // instead of the all-variables node. Cast needs every top-level node to be a
            // VariableUniverseItem, which holds for the nodes CreateUniverseItemTree adds.
            this.PrepareUniverseData();
            if (this.moduleData != null)
            {
                var clickedItem = this.moduleData.Cast<VariableUniverseItem>()?.FirstOrDefault(i => i.ItemType == VariableUniverseItems.Symbol);
                this.OnSingleClicked(clickedItem);
            }
        }

        /// <summary>
        /// The select udt univerise item.
        /// </summary>
        /// <param name="typeName">
        /// The type name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool SelectUdtUniverseItem(string typeName)
        {
            // Works on the first selected item, whichever node it is. It returns true whenever a
            // VariableUniverseItem is selected and the type service exists, even when typeName
            // matches neither Array nor Structure, and that true makes PrepareUniverseData skip
            // the full rebuild.
            var currentItem = this.selectedItems?.FirstOrDefault() as VariableUniverseItem;
            if (currentItem != null && this._variableTypeService != null)
            {
                // Example: with 3 structures and 2 arrays, typeName "Array" sets the selected
                // label to the ARRAY text followed by " (2)".
                if (typeName == UdtTypes.Array.ToString())
                {
                    currentItem.DisplayLabel = this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "ARRAY")
                                               + " ("
                                               + this._variableTypeService.GetUserDefinedVariableTypes().Count(a => a.VarTypeName == UdtTypes.Array)
                                               + ")";
                }

                if (typeName == UdtTypes.Structure.ToString())
                {
                    currentItem.DisplayLabel = this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "STRUCTURE")
                                               + " ("
                                               + this._variableTypeService.GetUserDefinedVariableTypes().Count(a => a.VarTypeName == UdtTypes.Structure)
                                               + ")";
                }

                // The UDT group label is refreshed in every case that returns true. It counts all
                // user-defined types, so 3 structures and 2 arrays and nothing else give " (5)".
                // This needs moduleData[2] to be the UDT node.
                this.moduleData[2].DisplayLabel = this.localizationFactory.GetLocalizedValue<string>(
                                                      Localization.VariableLocalizationAssembly + "ALL_UDT_ITEM")
                                                  + " (" + this._variableTypeService.GetUserDefinedVariableTypes().Count() + ")";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a new token list on each call, because the method runs again from the
        /// VariableImportComplete handler after UnsubscribeVariableEvents has emptied the old list.
        /// When the service or its EventHandler is null, null is added instead of a token.
        /// </summary>
        private void SubscribeEvents()
        {
            this.variableServiceSubscriptions = new List<IEventSubscriptionToken>();
            // Added folders are patched in by name in AddVariableFolders. Folder removals rebuild
            // the tree, and type additions and removals only update the counts.
            this.variableServiceSubscriptions.Add(
                this._variableService?.EventHandler?.Subscribe<VariableFolderAddedEvent>(e => this.AddVariableFolders(e.EventArgs)));

            this.variableServiceSubscriptions.Add(
                this._variableService?.EventHandler?.Subscribe<VariableFolderRemovedEvent>(this.VariableFolderUniverseItemRemoved));

            this.variableServiceSubscriptions.Add(
                this._variableService?.EventHandler?.Subscribe<VariableTypeAddedEvent>(e => this.UpdateCount()));

            this.variableServiceSubscriptions.Add(
                this._variableService?.EventHandler?.Subscribe<VariableFolderRenamedEvent>(e => this.OnRenameVariableFolder(e.EventArgs, e.OldName)));

            this.variableServiceSubscriptions.Add(
                this._variableService?.EventHandler?.Subscribe<VariableTypeRemovedEvent>(e => this.UpdateCount()));

            // The object overload of RefreshUniverseItem receives the whole event, so it can
            // inspect its EventArgs.
            this.variableServiceSubscriptions.Add(this._variableService?.EventHandler?.Subscribe<VariableUniverseRefreshEvent>(this.RefreshUniverseItem));
        }


        /// <summary>
        /// Subscribe the events.
        /// </summary>
        private void SubscribeSymbolImportEvents()
        {
            // Kept in a list of its own, so the import begin and end handlers stay subscribed
            // while UnsubscribeVariableEvents empties variableServiceSubscriptions.
            this._symbolServiceSubscriptions = new List<IEventSubscriptionToken>();

            // While an import runs, folder, type, rename and refresh events from the service are
            // not handled by this view model.
            this._symbolServiceSubscriptions.Add(this._variableService?.EventHandler?.Subscribe<VariableImportBegin>(e =>
            {
                this.UnsubscribeVariableEvents();
            }));

            // Subscribes again with a new token list once the import completes.
            this._symbolServiceSubscriptions.Add(this._variableService?.EventHandler?.Subscribe<VariableImportComplete>(e =>
            {
                this.SubscribeEvents();
            }));
        }

        /// <summary>
        /// sets the name of the renamed symbol folder.
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        private void SymbolFolderRenamed(string oldName, string newName)
        {
            if (this.moduleData != null && this.moduleData.Count > 0)
            {
                const string strWithSpace = "(";
                // The symbol group is found here by ItemType instead of by index 1. A non-empty
                // moduleData means CreateUniverseItemTree added the Symbol node, so First finds
                // it.
                var symbolparent = this.moduleData.First(m => (m as VariableUniverseItem)?.ItemType == VariableUniverseItems.Symbol);
                if (symbolparent != null)
                {
                    // Symbol nodes are matched by the folder name shown in their label.
                    var variableUniverseitem = symbolparent.Children.Where(lst => lst.DisplayLabel != null && this.GetActualFolderName(lst.DisplayLabel) == oldName);

                    // Several symbol nodes can carry the same folder name, and each of them is
                    // relabelled.
                    foreach (var iuniverse in variableUniverseitem)
                    {
                        var displaylabel = iuniverse.DisplayLabel;
                        if (variableUniverseitem != null)
                        {
                            // The old name is replaced and the count suffix is kept. For example,
                            // renaming "A" to "B" turns "A (2)" into "B (2)".
                            iuniverse.DisplayLabel = newName + displaylabel.Substring(oldName.Length);
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// language settings Changed
        /// </summary>
        /// <param name="sender">event raised object</param>
        /// <param name="e">property changed event argument</param>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Each top-level node, and recursively its children, recomputes its label through
            // UpdateDisplayLabel. Header is announced again because its getter looks the text up
            // on every read.
            foreach (IUniverseItem item in this.moduleData)
            {
                this.UpdateUniverseItemDisplayText(item);
            }

            this.OnPropertyChanged("Header");
        }

        /// <summary>
        /// Unsubscribe the variable events
        /// </summary>
        private void UnsubscribeVariableEvents()
        {
            // Tokens are returned to the service's EventHandler one by one. The list is then
            // emptied, so a later Dispose does not unsubscribe the same tokens again.
            foreach (IEventSubscriptionToken eventArgs in this.variableServiceSubscriptions)
            {
                this._variableService?.EventHandler?.Unsubscribe(eventArgs);
            }

            this.variableServiceSubscriptions.Clear();
        }

        /// <summary>
        /// updates the universe item display text
        /// </summary>
        /// <param name="universeItem">universe item</param>
        private void UpdateUniverseItemDisplayText(IUniverseItem universeItem)
        {
            // Depth first: each child is relabelled before its parent. A null item is skipped
            // entirely.
            if (universeItem != null && universeItem.Children != null)
            {
                universeItem.Children.ForEach(i => this.UpdateUniverseItemDisplayText(i));
            }

            universeItem?.UpdateDisplayLabel();
        }

        /// <summary>
        /// Refesh the universe item for removed folders.
        /// </summary>
        /// <param name="objEventArgs">sender subscribed event args</param>
        private void VariableFolderUniverseItemRemoved(object objEventArgs)
        {
            // A removed folder causes a full rebuild. The rebuild empties SelectedItems, so
            // RootUniverseItem falls back to GetSelectedUniverseItem and then to moduleData[0],
            // and that node is selected.
            this.PrepareUniverseData();
            this.OnSingleClicked(this.RootUniverseItem);
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether can have the can add folder property.
        /// </summary>
        public bool CanAddFolder
        {
            get
            {
                // Always true, and CanPaste depends on it, so folder pasting is limited only by
                // the clipboard content and the limits checked in Paste.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether can the buttons add link property.
        /// </summary>
        public bool CanAddLink
        {
            get
            {
                // Only a selected Symbol group node can add a link. A driver qualifies when one of
                // its equipments has a key from GetEquipmentKey listed in appSettings or in the
                // SupportedSystemMode section. That section may be absent, which leaves equipments
                // null.
                if (this.SelectedItems != null && this.SelectedItems.Any())
                {
                    var equipments = (NameValueCollection)ConfigurationManager.GetSection("SupportedSystemMode");
                    var variableItem = this.SelectedItems.FirstOrDefault() as VariableUniverseItem;
                    if (variableItem != null
                        && variableItem.ItemType == VariableUniverseItems.Symbol
                        && this._driverService.Drivers != null
                        && this._driverService.Drivers.Any(a => a.Equipments.Any() && a.Equipments.Any(x => ConfigurationManager.AppSettings.AllKeys.Contains(this.GetEquipmentKey(x)) || (equipments != null && equipments.AllKeys.Contains(this.GetEquipmentKey(x))))))
                    {
                        // CheckEquipments then looks at every equipment of every driver, not only
                        // the qualifying ones. It allows the link only if one of them has no
                        // symbol folder of the same name yet.
                        return this.CheckEquipments();
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this item can copy.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                if (this.selectedItems != null && this.selectedItems.Count > 0)
                {
                    // At least one selected node must be something other than a symbol folder node
                    // (AllSymbol), and the first selected node must sit directly under
                    // RootUniverseItem. Example: a selection made only of symbol folders gives
                    // false.
                    var folderSelected = this.selectedItems.Any(x => !((x as VariableUniverseItem)?.ItemType == VariableUniverseItems.AllSymbol));
                    return this.selectedItems.FirstOrDefault()?.UniverseParent == this.RootUniverseItem && folderSelected;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this module can delete items.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (this.selectedItems != null && this.selectedItems.Count > 0)
                {
                    // When the first selected node stands for a symbol folder (CanRemoveLink),
                    // deleting is allowed at once. Otherwise the first selected node must be a
                    // direct child of RootUniverseItem.
                    if (this.CanRemoveLink)
                    {
                        return true;
                    }

                    return this.selectedItems.FirstOrDefault()?.UniverseParent == this.RootUniverseItem;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can paste.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                // Reads the ICopyProjectInformation format that Copy writes next to the full
                // CopyInformation. Only variable-folder copies enable pasting.
                var sourceData = Clipboard.GetDataObject();

                if (sourceData != null && sourceData.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    var copyData = sourceData.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                    if (copyData != null && copyData.CopiedModelType == CopyModelType.VariableFolder && this.CanAddFolder)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can remove folders.
        /// </summary>
        public bool CanRemoveFolders
        {
            get
            {
                if (this.selectedItems != null)
                {
                    // An empty selection cannot be removed. Nodes without a folder, such as the
                    // symbol and UDT group nodes, never block removal. Any node whose folder has
                    // InvalidID, or ID 0, which IsAllVariablesSelected checks for, blocks it.
                    if (this.selectedItems.Count < 1)
                    {
                        return false;
                    }

                    foreach (var selectedItem in this.selectedItems)
                    {
                        if ((selectedItem as VariableUniverseItem)?.Parent != null)
                        {
                            VariableUniverseItem var = (selectedItem as VariableUniverseItem);
                            if (var.Parent.ID == VariableUniverseItemViewModel.InvalidID || var.Parent.ID == 0)
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this can remove link.
        /// </summary>
        public bool CanRemoveLink
        {
            get
            {
                // True when the first selected node stands for a symbol folder; only that first
                // node is checked.
                if (this.SelectedItems != null && this.SelectedItems.Any())
                {
                    var variableItem = this.SelectedItems.FirstOrDefault() as VariableUniverseItem;
                    if (variableItem?.Parent != null && variableItem.Parent.IsSymbolFolder)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the variable module Universe item header.
        /// </summary>
        public string Header
        {                        
            [CoverageExclude]
            get
            {                
                // Looked up on every read so it follows the current UI language.
                // UILocalization_Changed raises a change for this property.
                return this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "TXT_VARIABLES_UNIVERSE");
            }
        }

        /// <summary>
        /// Gets the variable Universe item image source.
        /// </summary>
        public string ItemImageSource => PackUri.VariableIcon;

        /// <summary>
        /// Gets the variable Universe item collection.
        /// </summary>
        public ObservableCollection<IUniverseItem> ModuleData => this.moduleData;

        /// <summary>
        /// Gets or sets the order id of the universe group.
        /// </summary>
        public int OrderID
        {
            get
            {
                // Taken from the VariablesUniverseOrder app setting in the constructor.
                return this.orderId;
            }

            set
            {
                this.orderId = value;
            }
        }

        /// <summary>
        /// Gets the root item based on the top item selected.
        /// </summary>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                // A selected group node decides the root directly: a symbol node maps to
                // moduleData[1], and a UDT, structure or array node maps to moduleData[2].
                if (this.SelectedItems != null && this.SelectedItems.Count > 0)
                {
                    var variableUniverseItem = this.SelectedItems.FirstOrDefault() as VariableUniverseItem;
                    if (variableUniverseItem != null)
                    {
                        if (variableUniverseItem.ItemType == VariableUniverseItems.Symbol
                            || variableUniverseItem.ItemType == VariableUniverseItems.AllSymbol)
                        {
                            return this.moduleData[1];
                        }

                        if (variableUniverseItem.ItemType == VariableUniverseItems.Udt
                            || variableUniverseItem.ItemType == VariableUniverseItems.Structure
                            || variableUniverseItem.ItemType == VariableUniverseItems.Array)
                        {
                            return this.moduleData[2];
                        }
                    }
                }

                // Otherwise the first top-level node that is selected, or has a selected direct
                // child, is returned, with moduleData[0] as the fallback. Example: a folder node
                // clicked under all variables has IsSelected set, so GetSelectedUniverseItem
                // returns moduleData[0].
                return this.GetSelectedUniverseItem() ?? this.moduleData?[0];
            }
        }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get
            {
                return this.selectedItems;
            }

            set
            {
                this.selectedItems = value;
                this.OnPropertyChanged(() => this.SelectedItems);
            }
        }

        /// <summary>
        /// Gets the undo redo stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // Fetched from the factory on every access. Each undoable command pushed in this
                // class goes onto the variable module's undo stack.
                return this.undoRedoFactory.GetUndoRedoStack(UndoableModule.Variable, UndoRedoStackType.UndoStack);
            }
        }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Method to check whether an equipment exists that has no symbol folder yet.
        /// </summary>
        /// <returns>True if such an equipment is found else False.</returns>
        private bool CheckEquipments()
        {
            // An equipment counts as covered when some folder with the same name is a symbol
            // folder. Example: equipments E1 and E2 with only a symbol folder E1 give true,
            // because E2 has none.
            var symbolParents =
                this._variableService.Folders.ToList();

            if (this._driverService?.Drivers != null)
            {
                foreach (var Drv in this._driverService?.Drivers)
                {
                    foreach (var equipment in Drv.Equipments)
                    {
                        if (!symbolParents.Any(a => a.Name == equipment.Name && a.IsSymbolFolder))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private IUniverseItem GetSelectedUniverseItem()
        {
            // Checks only the top-level nodes and their direct children. It returns the first
            // match in moduleData order, or null.
            if (this.moduleData != null)
            {
                foreach (var item in this.moduleData)
                {
                    if (!item.IsSelected
                        && (item.Children == null
                            || !item.Children.Any(x => x.IsSelected)))
                    {
                        continue;
                    }

                    return item;
                }
            }

            return null;
        }
        #endregion Methods

        #region IUniverseItemViewModel

        /// <summary>
        /// Event handler to dispatch the button states.
        /// </summary>
        public event EventHandler UpdateButtonsEvent;

        /// <summary>
        /// Gets a value indicating whether this item supports search.
        /// </summary>
        public bool SupportsSearch
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the localized text for all the user defined types.
        /// </summary>
        private string AllUdtText
        {
            get
            {
                // Looked up on every read, so labels built from it follow the current UI language.
                // The four text properties below work the same way.
                return this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "ALL_UDT_ITEM");
            }
        }

        /// <summary>
        /// Gets the localized text for all the variables.
        /// </summary>
        private string AllVariablesText
        {
            get
            {
                return this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "TXT_VARIABLES_ALLFOLDERS");
            }
        }

        /// <summary>
        /// Gets the localized text for array.
        /// </summary>
        private string ArrayText
        {
            get
            {
                return this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly+"ARRAY");
            }
        }

        /// <summary>
        /// Gets the localized text for structure.
        /// </summary>
        private string StructureText
        {
            get
            {
                return this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "STRUCTURE");
            }
        }

        /// <summary>
        /// Gets the localized text for symbol link.
        /// </summary>
        private string SymbolLinkText
        {
            get
            {
                return this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "SYMBOL_LINK");
            }
        }

        /// <summary>
        /// The get can handle universe item.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            // Lets the host send this module only its own node type.
            return item is VariableUniverseItem;
        }

        /// <summary>
        /// Clears the universe item collection.
        /// </summary>
        public void Clear()
        {
            // The selected items are disposed and the list emptied before the top-level nodes are
            // disposed and removed. After this SelectedItems is empty, and callers have to
            // reselect.
            if (this.selectedItems != null)
            {
                foreach (var i in this.selectedItems)
                {
                    (i as VariableUniverseItem)?.Dispose();
                }

                this.selectedItems.Clear();
            }

            if (this.moduleData != null)
            {
                foreach (var item in this.moduleData)
                {
                    (item as IDisposable)?.Dispose();
                }

                this.moduleData.Clear();
            }
        }

        /// <summary>
        /// Clear the search context.
        /// </summary>
        public void ClearSearch()
        {
            // Ignored because the feature is out of scope for variables.
        }

        /// <summary>
        /// Clear the variable UndoRedo stack
        /// </summary>
        public void ClearVariableUndoRedoStack()
        {
            // Clears both the undo and the redo stack of the variable module, then makes the
            // undo/redo group use this module's undo stack again.
            this.undoRedoFactory.ClearUndoRedoStack(UndoableModule.Variable, UndoRedoStackType.Both);
            this.container.Resolve<IUndoRedoGroup>()?.SetActive(this.UndoRedoStack);
        }

        /// <summary>
        /// The copy.
        /// </summary>
        public void Copy()
        {
            // Nothing is put on the clipboard when no selected node stands for a folder, because
            // CreateClipboardData then returns null.
            var copyInformation = this.CreateClipboardData();
            if (copyInformation == null)
            {
                return;
            }

            copyInformation.CopyPasteAction = CopyPasteActionType.Copy;
            copyInformation.CopyProjectDetail.CanPasteAcrossApplication = true;
            var dataObj = new DataObject();
            // Two formats are stored. ICopyProjectInformation holds only the detail that CanPaste
            // checks, and CopyInformation holds the JSON that Paste reads.
            dataObj.SetData(typeof(ICopyProjectInformation), copyInformation.CopyProjectDetail);
            dataObj.SetData(typeof(CopyInformation), copyInformation);
            Clipboard.SetDataObject(dataObj, true);
            // Lets the copy/paste commands evaluate CanPaste again now that the clipboard has
            // changed.
            this.copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// The Delete.
        /// </summary>
        [CoverageExclude("Cannot test dialog, the underlying method RemoveSelectedVariableFolders is already tested.")]
        public void Delete()
        {
                // Nothing happens without a selection. Only an explicit yes, a result that has a
                // value and is true, removes the folders.
                if (this.SelectedItems != null && this.SelectedItems.Count > 0)
                {
                var result = this._messageService.ShowMessage(this.localizationFactory.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"),
                                                              this.localizationFactory.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"),
                                                              MessageType.Confirmation,
                                                              DialogButtons.YesNo,
                                                              DefaultMessageActionButton.Close);

                if (result.HasValue && result.Value)
                 {
                    this.RemoveSelectedVariableFolders();
                 }   
             }
            
        }

        /// <summary>
        /// Dispose the universe item
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.PropertyChanged -= this.UILocalization_Changed;
        }

        /// <summary>
        /// Sets details for the double clicked item.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        public void OnDoubleClicked(IUniverseItem item)
        {
            // Unlike OnSingleClicked, this leaves the selection list unchanged and sends false as
            // the first value of the editor event. Udt, Structure, Array and symbol folder nodes
            // leave the view name null.
            var variableArgs = item as VariableUniverseItem;
            if (variableArgs != null)
            {
                string viewName = null;
                if (variableArgs.ItemType.Equals(VariableUniverseItems.AllVariables) ||
                    variableArgs.ItemType.Equals(VariableUniverseItems.VariableFolder))
                {
                    viewName = typeof(VariableFolderViewModel).Name;
                }
                else if (variableArgs.ItemType.Equals(VariableUniverseItems.Symbol))
                {
                    viewName = typeof(SymbolLinkViewModel).Name;
                }

                this.eventAggregator.GetEvent<ShowVariableEditorViewEvent>().Publish(new Tuple<bool, string>(false, viewName));
            }

            // Published even when item is not a VariableUniverseItem; listeners then receive null.
            this.eventAggregator.GetEvent<VariableChangedEvent>().Publish(item as VariableUniverseItem);
            this.RaiseSelectedItemsChanged(item != null ? new List<IUniverseItem> { item } : null);
            this.SetSelectedObjectModels(item);
        }

        /// <summary>
        /// Adds new folder.
        /// </summary>
        public void OnNewVariableFolderClicked()
        {
            // The limit is checked for one folder. At the limit an info message is created and no
            // folder is made.
            if (!this._variableService.VariableApplicationLimit.CanAddFolder(1))
            {
                this._variableService.VariableApplicationLimit.CreateVariableFolderMaxLimitInfo();
                return;
            }

            // The folder is created at once; the undo command only records it, with a list holding
            // one empty string for the new folder ID. The description looks the folder up by that
            // ID to show its name.
            var newFolderId = this._variableService.CreateFolder();
            var args = new VariableUndoableCommandArgs(UndoableAction.Add, this._variableService, new Dictionary<int, List<string>> { { newFolderId, new List<string> { string.Empty } } }, this.container) { IsFolder = true };
            var cmd = new VariableUndoableCommand(args);
            cmd.Description = this.localizationFactory.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.AddFolder) + " " + (this._variableService.FindFolderById(newFolderId))?.Name;
            // The tree itself is not changed here; only the button states are refreshed.
            this.UndoRedoStack?.Push(cmd, false, false);
            this.UpdateButtonsProperty();
        }

        /// <summary>
        /// Sets details for the selected single clicked item.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        public void OnSingleClicked(IUniverseItem item)
        {
            // Replaces the selection with the single clicked node. A null item, or an item of
            // another type, leaves the selection empty.
            if (this.SelectedItems.Any())
            {
                this.SelectedItems.Clear();
            }

            var variableArgs = item as VariableUniverseItem;
            if (variableArgs != null)
            {
                variableArgs.IsSelected = true;
                this.SelectedItems.Add(variableArgs);
                string viewName = null;
                if (variableArgs.ItemType.Equals(VariableUniverseItems.AllVariables) ||
                    variableArgs.ItemType.Equals(VariableUniverseItems.VariableFolder))
                {
                    viewName = typeof(VariableFolderViewModel).Name;
                }
                else if (variableArgs.ItemType.Equals(VariableUniverseItems.Symbol))
                {
                    viewName = typeof(SymbolLinkViewModel).Name;
                }

                // The first tuple value is true here and false in OnDoubleClicked. The second
                // names the editor view, and it is null for node types other than all variables,
                // variable folders and the symbol group.
                this.eventAggregator.GetEvent<ShowVariableEditorViewEvent>().Publish(new Tuple<bool, string>(true, viewName));
            }

            this.eventAggregator.GetEvent<VariableChangedEvent>().Publish(item as VariableUniverseItem);
            // Publishes the clicked node's folder as the selected folder, or null for the
            // all-variables case, then hands the node to the property inspector.
            this.RaiseSelectedItemsChanged(item != null ? new List<IUniverseItem> { item } : null);
            this.SetSelectedObjectModels(item);
        }

        /// <summary>
        /// Paste the selected variables
        /// </summary>
        public void Paste()
        {
            // Only a CopyInformation entry from a variable-folder copy is read. Anything else, or
            // an empty payload, ends the paste without a message.
            string actualData = string.Empty;
            var dataObj = Clipboard.GetDataObject();
            CopyInformation copyInformation = null;
            if (dataObj != null)
            {
                copyInformation = dataObj.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                if (copyInformation?.CopyProjectDetail?.CopiedModelType == CopyModelType.VariableFolder)
                {
                    actualData = copyInformation.ClipboardData as string;
                }

                if (string.IsNullOrEmpty(actualData))
                {
                    return;
                }

                // To check pasting the variable folders.
                var dict = JsonHelper.Deserialize(actualData) as Dictionary<string, object>;

                // To check the limitation count of variable and folders.
                object folders;
                // The JSON uses the keys written by CreateClipboardData. Example: a payload whose
                // Folders list has 3 entries needs room for 3 more folders; otherwise the limit
                // info is shown and nothing is pasted.
                if (dict != null && dict.TryGetValue("Folders", out folders))
                {
                    var folderCount = (folders as IList<object>)?.Count;
                    if (folderCount.HasValue && !this._variableService.VariableApplicationLimit.CanAddFolder(folderCount.Value))
                    {
                        this._variableService.VariableApplicationLimit.CreateVariableFolderMaxLimitInfo();
                        return;
                    }
                }

                // The variable limit is checked against the count that CommonHelper reads from the
                // same JSON, again before anything is pasted.
                var variableCount = CommonHelper.GetPasteDataCount(actualData);
                if (!this._variableService.VariableApplicationLimit.CanAdd(variableCount))
                {
                    this._variableService.VariableApplicationLimit.CreateVariableMaxLimitInfo();
                    return;
                }

                var pastedValues = new List<string>();
                // Paste returns the IDs of the created folders and adds the entries it could not
                // paste to pastedValues. Those entries are reported as one failure info.
                List<int> pasteIds = this._variableService.Paste(actualData, CopyModelType.VariableFolder, ref pastedValues);
                if (pastedValues.Any())
                {
                    this._variableService.CreateImportVariableFailureInformation("INFO_VARIABLES_NOTPASTED", pastedValues);
                }

                // Builds the map from ID to names that the undo command takes; a repeated ID gets
                // its name added again. Example: IDs 7 and 9 give {7: [name of 7], 9: [name of
                // 9]}.
                var idsDictionary = new Dictionary<int, List<string>>();
                foreach (var id in pasteIds)
                {
                    var folder = this._variableService.FindFolderById(id);
                    if (!idsDictionary.ContainsKey(id))
                    {
                        var childList = new List<string>();
                        childList.Add(folder.Name);
                        idsDictionary.Add(id, childList);
                    }
                    else
                    {
                        idsDictionary[id].Add(folder.Name);
                    }
                }

                var args = new VariableUndoableCommandArgs(UndoableAction.Add, this._variableService, idsDictionary, this.container) { IsFolder = true };
                var cmd = new VariableUndoableCommand(args);

                // Example: a single pasted folder named Motor yields the paste label, the folder
                // text and Motor. Two folders yield the paste label, 2 and the folders text.
                if (pasteIds.Count == 1)
                {
                    cmd.Description = this.localizationFactory.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.Paste_Label) + "  " + this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.FolderText) + " " + this._variableService.FindFolderById(pasteIds.First()).Name;
                }
                else
                {
                    cmd.Description = this.localizationFactory.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.Paste_Label) + " " + pasteIds.Count + " " + this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.FoldersText);
                }

                // The folders already exist at this point; pushing the command records the paste
                // on the variable undo stack.
                this.UndoRedoStack.Push(cmd, false, false);
            }
        }

        /// <summary>
        /// Prepares the universe data.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        /// <param name="typeName"></param>
        public void PrepareUniverseData(string args = "", string typeName = null)
        {
            // When the tree already exists, a non-empty folder name always takes the on-demand
            // path, even if nothing is found. A type name takes it when a selected item can be
            // relabelled. Otherwise the tree is rebuilt from scratch.
            if (this.OnDemandPrepareUniverseData(args, typeName))
            {
                return;
            }

            // Disposes and drops every current node and the selection before the new nodes are
            // created.
            this.Clear();
            ObservableCollection<IUniverseItem> variableModuleItem = new ObservableCollection<IUniverseItem>();
            ObservableCollection<IUniverseItem> UdtModuleItem = new ObservableCollection<IUniverseItem>();
            ObservableCollection<IUniverseItem> structureItem = new ObservableCollection<IUniverseItem>();
            ObservableCollection<IUniverseItem> arrayItem = new ObservableCollection<IUniverseItem>();
            ObservableCollection<IUniverseItem> symbolvariableModuleItem = new ObservableCollection<IUniverseItem>();
            // The three UDT collections stay empty here. CreateUniverseItemTree attaches the
            // structure and array nodes below the UDT node.
            if (this._variableService?.Folders != null)
            {
                // Folders are grouped by Name and only the first of each name is kept; of those,
                // only top-level folders (ParentId 0) are shown. Example: if a normal folder and a
                // symbol folder are both named Motor, only the one that comes first in Folders
                // appears.
                foreach (var variableFolder in this._variableService.Folders.GroupBy(a => a.Name).Select(b => b.FirstOrDefault()).ToList())
                {
                    if (variableFolder.ParentId == 0)
                    {
                        if (variableFolder.IsSymbolFolder)
                        {
                            // updateText is false, so these nodes start with an empty label.
                            // UpdateSymbolDisplay and UpdateAllVarableDisplay fill in name and
                            // count once the group nodes exist.
                            symbolvariableModuleItem.Add(
                                this.CreateVariableFolder(variableFolder, VariableUniverseItems.AllSymbol, false));
                        }
                        else
                        {
                            variableModuleItem.Add(
                               this.CreateVariableFolder(variableFolder, updateText: false));
                        }
                    }
                }
            }

            this.CreateUniverseItemTree(variableModuleItem, UdtModuleItem, structureItem, arrayItem, symbolvariableModuleItem);
        }

        /// <summary>
        /// Removes the selected variable folders
        /// </summary>
        public void RemoveSelectedVariableFolders()
        {
            // The progress bar is ended in the finally block, so it closes even if a removal step
            // throws.
            string progressLabel = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "BTN_DELETE_LABEL");
            this._progressBarService.StartProgress(progressLabel, true);
            try
            {
                // Found before removal, while the selected nodes are still in the tree, so the
                // neighbour to select next can still be located.
                var parentFolder = this.GetNextSelectedVariableFolder();

                List<int> folderList = new List<int>();
                List<string> folderNames = new List<string>();
                List<int> variableChildIds = new List<int>();
                bool isSymbolFolders = false;
                IDictionary<int, List<string>> idsDictionary = new Dictionary<int, List<string>>();

                // For each selected node its folder ID is collected, then each folder whose parent
                // is already in folderList, together with that folder's further descendants from
                // GetFolderIds. Example: removing folder 3 with a single child 4 gives folderList
                // [3, 4] and dictionary keys 3 and 4.
                foreach (var currentItem in this.selectedItems)
                {
                    var currentFolder = this.ConvertToVariableFolder(currentItem);
                    // One symbol folder in the selection is enough to skip the undo command for
                    // the whole removal.
                    isSymbolFolders |= currentFolder.IsSymbolFolder;
                    folderList.Add(currentFolder.ID);
                    folderNames.Add(currentFolder.Name);
                    AddToDictionary(idsDictionary, currentFolder);
                    foreach (var m in this._variableService.Folders)
                    {
                        if (folderList.Contains(m.ParentId))
                        {
                            variableChildIds.Add(m.ID);
                            GetFolderIds(m.ID, ref variableChildIds);
                            AddToDictionary(idsDictionary, m);
                        }
                    }

                    folderList.AddRange(variableChildIds);
                }

                VariableUndoableCommand cmd = null;
                // The description is built before RemoveFolders, while FindFolderById can still
                // find the folder.
                if (!isSymbolFolders)
                {
                    var args = new VariableUndoableCommandArgs(UndoableAction.Remove, this._variableService, idsDictionary, this.container) { IsFolder = true };
                    cmd = new VariableUndoableCommand(args);

                    if (folderList.Count == 1)
                    {
                        cmd.Description = this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.Button_RemoveLabel)
                            + " "
                            + this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.FolderText)
                            + " "
                            + this._variableService.FindFolderById(folderList.First()).Name;
                    }
                    else
                    {
                        cmd.Description = this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.Button_RemoveLabel)
                            + " " + folderList.Count
                            + " " + this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.FoldersText);
                    }
                }

                // Removes every collected ID, children included, in one call.
                this._variableService.RemoveFolders(folderList);

                foreach (var folderName in folderNames)
                {
                    // Variable type folders with the same name as a removed variable folder are
                    // removed as well.
                    this.RemoveVariableTypeFolder(folderName);
                }

                if (!isSymbolFolders)
                {
                    this.UndoRedoStack.Push(cmd, false, false);
                }

                // The neighbour found earlier is selected under all variables; without one, an
                // empty name is passed. UpdateVariableFolder first patches each removed name.
                var currentParentName = parentFolder != null ? parentFolder.Name : string.Empty;
                var variableFolders = new Tuple<IEnumerable<string>, string>(folderNames, currentParentName);
                this.UpdateVariableFolder(variableFolders);
                // The final full rebuild replaces every node, including those patched and selected
                // just above.
                this.PrepareUniverseData();
            }
            finally
            {
                this._progressBarService.EndProgress();
            }
        }

        /// <summary>
        /// Search the symbol items based on the input text.
        /// </summary>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        public void Search(string searchText)
        {
            // Ignored because the feature is out of scope for variables.
        }

        /// <summary>
        /// Updates the variables, symbols, UDT and its items count textual representation.
        /// </summary>
        public void UpdateCount()
        {
            // Each step uses a group node field, so CreateUniverseItemTree must have built the
            // tree with a type service first.
            this.UpdateAllVarableDisplay();
            this.UpdateSymbolDisplay();
            this.UpdateUdtDisplay();
            this.UpdateStructureDisplay();
            this.UpdateArrayDisplay();
        }

        /// <summary>
        /// Adds to dictionary.
        /// </summary>
        /// <param name="idsDictionary">The ids dictionary.</param>
        /// <param name="variableFolder">The variable folder.</param>
        private static void AddToDictionary(
            IDictionary<int, List<string>> idsDictionary,           
            IVariableFolder variableFolder)
        {
            // Keyed by folder ID; a folder added twice gets its name listed twice. Example: adding
            // folder 4 named Sub twice gives {4: [Sub, Sub]}.
            if (!idsDictionary.ContainsKey(variableFolder.ID))
            {
                var childList = new List<string>();
                childList.Add(variableFolder.Name);
                idsDictionary.Add(variableFolder.ID, childList);
            }
            else
            {
                idsDictionary[variableFolder.ID].Add(variableFolder.Name);
            }
        }

        /// <summary>
        /// Add the new variable folder to universe item collection
        /// </summary>
        /// <param name="newFolders">new variable folders</param>
        private void AddVariableFolders(IEnumerable<IVariableFolder> newFolders)
        {
            // Each non-null folder is first patched in by name and selected on its own. The whole
            // tree is then rebuilt anyway, which empties that selection, and the new folders are
            // selected again by name.
            List<string> folders = new List<string>();
            if (newFolders != null)
            {
                foreach (IVariableFolder folder in newFolders)
                {
                    if (folder != null)
                    {
                        this.PrepareUniverseData(folder.Name);
                        folders.Add(folder.Name);
                    }
                }
            }

            this.PrepareUniverseData();
            if (this.moduleData != null)
            {
                var allFolders = this.moduleData?[0];
                // The names are matched only among the children of the all-variables node.
                this.SelectNextUniverseItem(allFolders, folders);
            }
        }

        /// <summary>
        /// Clears the selected items and add a new item
        /// </summary>
        /// <param name="selectedItem">
        /// The selected item.
        /// </param>
        private void ClearAndAddToSelectedItems(IUniverseItem selectedItem)
        {
            // Used after an on-demand patch so the new node becomes the only selection.
            // selectedItem must not be null.
            this.ClearSelectedItems();
            selectedItem.IsSelected = true;
            this.selectedItems.Add(selectedItem);
            this.OnPropertyChanged(() => this.SelectedItems);
        }

        /// <summary>
        /// Clears the selected items.
        /// </summary>
        private void ClearSelectedItems()
        {
            // IsSelected is reset on each item before the list is emptied, so the tree no longer
            // marks them as selected.
            foreach (var s in this.selectedItems)
            {
                s.IsSelected = false;
            }

            this.selectedItems.Clear();
        }

        /// <summary>
        /// Converts the universe item into variable foldder.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The <see cref="IVariableFolder"/>.
        /// </returns>
        private IVariableFolder ConvertToVariableFolder(IUniverseItem item)
        {
            // Null for group nodes without a folder, such as the symbol and UDT nodes, and for
            // items of other types.
            var variableItem = item as VariableUniverseItem;
            return variableItem?.Parent;
        }

        /// <summary>
        /// Function used to create a copy json data.
        /// </summary>
        /// <returns>Returns the copy data</returns>
        private CopyInformation CreateClipboardData()
        {
            #region Variable Clipboard

            // Builds one JSON document with the keys Folders, Variables and VariableTypeList;
            // Paste reads the Folders count back from it.
            var clipBoardData = new Dictionary<string, object>();
            var folderList = new List<IDictionary<string, object>>();
            var variablesList = new List<IDictionary<string, object>>();
            var variableTypesList = new Dictionary<string, object>();
            // Nodes without a folder, such as the group nodes, are skipped.
            this.SelectedItems.ForEach(item =>
            {
                var folder = (item as VariableUniverseItem)?.Parent;
                if (folder != null)
                {
                    // The folder saved is the one the service holds under that ID, not the node's
                    // own reference.
                    var copiedFolder = this._variableService.FindFolderById(folder.ID);

                    // method used to serialize the variable definition to save it in json format.
                    folderList.Add(copiedFolder.GetSaveDictionary());
                    // Only variables whose FolderId is this folder and that have no VariableParent
                    // are saved. Variables in subfolders are not collected here.
                    this._variableService.Variables
                        .Where(x => x.FolderId == folder.ID && x.VariableParent == null)
                        .ForEach(x => variablesList.Add(x.GetSaveDictionary()));
                    // Type information for UDT-typed variables is merged into one shared
                    // dictionary through the ref parameter.
                    this._variableService.Variables
                        .Where(x => x.FolderId == folder.ID && x.VariableParent == null && x.UdtType != null)
                        .ForEach(x =>
                            this._variableTypeService.GetVariableTypeInfo(
                                ref variableTypesList,
                                this._variableTypeService.GetVariableTypeByName(x.UdtType.FullName)));
                }
            });

            clipBoardData.Add("Folders", folderList);
            clipBoardData.Add("Variables", variablesList);
            clipBoardData.Add("VariableTypeList", variableTypesList);
            CopyInformation copyInformation = null;
            // Returns null when no selected node had a folder, and Copy then leaves the clipboard
            // untouched.
            if (folderList.Any())
            {
                copyInformation = new CopyInformation { ClipboardData = JsonHelper.Serialize(clipBoardData, false) };
                copyInformation.CopyProjectDetail.CopiedModelType = CopyModelType.VariableFolder;
            }

            return copyInformation;

            #endregion
        }

        /// <summary>
        /// Function used to create the universe tree.
        /// </summary>
        /// <param name="variableModuleItem">variable module item</param>
        /// <param name="UdtModuleItem">UDT module item</param>
        /// <param name="structureItem">structure module item</param>
        /// <param name="arrayItem">array module item</param>
        private void CreateUniverseItemTree(ObservableCollection<IUniverseItem> variableModuleItem, ObservableCollection<IUniverseItem> UdtModuleItem, ObservableCollection<IUniverseItem> structureItem, ObservableCollection<IUniverseItem> arrayItem, ObservableCollection<IUniverseItem> symbolvariableModuleItem)
        {
            // Nothing is built without a variable service, and nothing is added to moduleData
            // without a type service, so in either case the tree stays empty.
            if (this.moduleData != null && this._variableService != null)
            {
                this.allVariableItem = new VariableUniverseItem(string.Empty, variableModuleItem, VariableUniverseItems.AllVariables);
                this.UpdateAllVarableDisplay();
                this.symbolItem = new VariableUniverseItem(string.Empty, symbolvariableModuleItem, VariableUniverseItems.Symbol);
                this.UpdateSymbolDisplay();

                if (this._variableTypeService != null)
                {
                    this.udtItem = new VariableUniverseItem(string.Empty, UdtModuleItem, VariableUniverseItems.Udt);
                    this.UpdateUdtDisplay();
                    this.structureItems = new VariableUniverseItem(string.Empty, structureItem, VariableUniverseItems.Structure);
                    this.UpdateStructureDisplay();
                    this.arrayItems = new VariableUniverseItem(string.Empty, arrayItem, VariableUniverseItems.Array);
                    this.UpdateArrayDisplay();

                    // Linking the all-variables node to the service's root folder lets
                    // IsAllVariablesSelected and CanRemoveFolders recognise it. The symbol and UDT
                    // nodes have no folder.
                    this.allVariableItem.Parent = this._variableService?.Root;
                    this.symbolItem.Parent = null;
                    this.udtItem.Parent = null;

                    // The add order fixes the indexes used elsewhere: 0 is all variables, 1 is
                    // symbols and 2 is UDT.
                    this.moduleData.Add(this.allVariableItem);
                    this.moduleData.Add(this.symbolItem);
                    this.moduleData.Add(this.udtItem);
                    // The structure and array nodes are children of the UDT node, not top-level
                    // nodes.
                    this.udtItem.Children.Add(this.structureItems);
                    this.udtItem.Children.Add(this.arrayItems);
                }
            }
        }

        /// <summary>
        /// Create a new Universe item for the variable folder
        /// </summary>
        /// <param name="variableFolder">variable folder</param>
        /// <param name="ItemType">variable universe item type</param>
        /// <param name="updateText">if yes then update the count and folder name</param>
        /// <returns>variable Universe item</returns>
        private IUniverseItem CreateVariableFolder(IVariableFolder variableFolder, VariableUniverseItems ItemType = VariableUniverseItems.VariableFolder, bool updateText = true)
        {
            if (variableFolder != null)
            {
                string displayText = string.Empty;
                if (updateText)
                {
                    // Example: folder Motor with a count of 4 from GetCountFromParentFolderId gets
                    // the label "Motor (4)". With updateText false the label stays empty.
                    var count = this._variableService.GetCountFromParentFolderId(variableFolder.ID);
                    displayText = variableFolder.Name + " (" + count + ")";
                }

                return new VariableUniverseItem(displayText, null, ItemType) { Parent = variableFolder };
            }

            // A null folder yields a placeholder node with a null label and no folder.
            return new VariableUniverseItem(null, null, VariableUniverseItems.VariableFolder);
        }

        /// <summary>
        /// Disposes the universe item
        /// </summary>
        /// <param name="disposing">yes or not</param>
        private void Dispose(bool disposing)
        {
            // Only the disposing path does any work. Top-level nodes are disposed first, then the
            // service and aggregator subscriptions are removed, then the group node fields are
            // disposed and cleared.
            if (disposing)
            {
                if (this.moduleData != null)
                {
                    foreach (var item in this.moduleData.OfType<IDisposable>())
                    {
                        item.Dispose();
                    }

                    this.moduleData.Clear();
                }

                foreach (var arg in this.variableServiceSubscriptions)
                {
                    this._variableService?.EventHandler?.Unsubscribe(arg);
                }

                // The import begin and end subscriptions are released here as well.
                this._symbolServiceSubscriptions.ForEach(t =>
                {
                    this._variableService?.EventHandler?.Unsubscribe(t);
                });

                this.variableServiceSubscriptions.Clear();

                // The method groups and tokens match exactly what the constructor subscribed.
                this.eventAggregator.GetEvent<SymbolLinkAdded>().Unsubscribe(this.RefreshUniverseItem);
                this.eventAggregator.GetEvent<SymbolLinkImportedEvent>().Unsubscribe(this.RefreshUniverseItemAfterSymbolsAdded);
                this.eventAggregator.GetEvent<RefreshUniverseItem>().Unsubscribe(this.refreshUniverseItemToken);
                this.eventAggregator.GetEvent<UpdateUniverseItemCount>().Unsubscribe(this.updateCountToken);

                this.selectedItems?.Clear();
                this.allVariableItem?.Dispose();
                this.udtItem?.Dispose();
                this.structureItems?.Dispose();
                this.arrayItems?.Dispose();
                this.symbolItem?.Dispose();

                // Set to null after disposal, so the instance keeps no references to the old
                // nodes.
                this.allVariableItem = null;
                this.udtItem = null;
                this.structureItems = null;
                this.arrayItems = null;
                this.symbolItem = null;
            }
        }

        /// <summary>
        /// Gets the actual folder name.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <returns>Actual Folder Name.</returns>
        private string GetActualFolderName(string displayName)
        {
            // Cuts the count suffix at the last " (". Example: "Motor (3)" gives Motor, and "A (B)
            // (2)" gives "A (B)". A label without " (" is returned unchanged.
            if (displayName.Contains(" ("))
            {
                return displayName.Substring(0, displayName.LastIndexOf(" (", StringComparison.CurrentCulture));
            }

            return displayName;
        }

        private string GetEquipmentKey(IEquipment equipment)
        {
            // Builds the key that CanAddLink looks up in the configuration. Example: a
            // PacDriveEquipment whose device type property is X yields PacDriveEquipmentX; any
            // other equipment yields its internal name.
            switch (equipment.InternalName)
            {
                case "PacDriveEquipment":

                            return $"{equipment.InternalName}{equipment.Properties["Equipment Settings;DeviceType"]}";

                default:

                            return equipment.InternalName;
            }
        }

        /// <summary>
        /// Get the folder Ids from the folder list
        /// </summary>
        /// <param name="parentId">parent id of the folder</param>
        /// <param name="folderList">list of folder</param>
        private void GetFolderIds(int parentId, ref List<int> folderList)
        {
            // Depth first, scanning the whole folder list at each level. An ID already in the list
            // is neither added nor descended into again, which also stops a cycle of parent IDs.
            foreach (var childs in this._variableService.Folders)
            {
                if (childs.ParentId == parentId && !folderList.Contains(childs.ID))
                {
                    folderList.Add(childs.ID);
                    this.GetFolderIds(childs.ID, ref folderList);
                }
            }
        }

        /// <summary>
        /// Gets the next selected variable folder.
        /// </summary>
        /// <returns>The variable folder.</returns>
        private IVariableFolder GetNextSelectedVariableFolder()
        {
            // For each selected node it takes the next sibling under RootUniverseItem, else the
            // previous one, else the first child, else the root's own folder. The last selected
            // node decides the result.
            IVariableFolder variableFolder = null;
            foreach (var iUniverseItem in this.selectedItems)
            {
                if (iUniverseItem != null)
                {
                    // A node not found among the root's children gives index -1, and
                    // ElementAtOrDefault(0) then picks the first child. Example: with children [A,
                    // B, C], selecting B gives C's folder and selecting C gives B's folder.
                    var currentIndex = this.RootUniverseItem.Children.IndexOf(iUniverseItem);
                    var nextItem = this.RootUniverseItem.Children.ElementAtOrDefault(currentIndex + 1) as
                                       VariableUniverseItem;
                    if (nextItem == null)
                    {
                        var previousItem = this.RootUniverseItem.Children.ElementAtOrDefault(currentIndex - 1) as
                                               VariableUniverseItem;
                        if (previousItem == null)
                        {
                            if (this.RootUniverseItem.Children?.Count > 0
                                && this.RootUniverseItem.Children?.First() != null
                                && this.RootUniverseItem.Children?.First() is VariableUniverseItem)
                            {
                                variableFolder = (this.RootUniverseItem.Children?.First() as VariableUniverseItem)?.Parent;
                            }
                            else
                            {
                                // When the root has no usable first child, the root node's own
                                // folder is used; for the all-variables node that is the service's
                                // root folder.
                                variableFolder = (this.RootUniverseItem as VariableUniverseItem)?.Parent;
                            }
                        }
                        else
                        {
                            variableFolder = previousItem?.Parent;
                        }
                    }
                    else
                    {
                        variableFolder = nextItem?.Parent;
                    }
                }
            }

            return variableFolder;
        }

        /// <summary>
        /// Check whether the variables folder is selected.
        /// </summary>
        /// <returns>True if the variables folder is selected.</returns>
        private bool IsAllVariablesSelected()
        {
            // True for exactly one selected node whose folder has ID 0 and an empty name.
            // RaiseSelectedItemsChanged then publishes null.
            if (this.selectedItems.Count == 1)
            {
                var selectedItem = this.selectedItems.First() as VariableUniverseItem;
                return selectedItem != null &&
                       selectedItem.Parent != null && selectedItem.Parent.ID == 0 &&
                       string.IsNullOrEmpty(selectedItem.Parent.Name);
            }

            return false;
        }

        /// <summary>
        /// It check if need on demand prepare universe data, if is on demand then sets folder case otherwise UDT.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        /// <param name="typeName"></param>
        /// <returns>True if need on demand. False otherwise.</returns>
        private bool OnDemandPrepareUniverseData(string folderName, string typeName = null)
        {
            // Needs a folder name and an existing tree. The folder is looked up by its stripped
            // label among the children of all variables and of symbols, and by name in the
            // service.
            if (!string.IsNullOrEmpty(folderName) && this.moduleData != null && this.moduleData.Count > 0)
            {
                var allFolders = this.moduleData?[0];
                var allVariablesFolderUniverseItem = allFolders?.Children.FirstOrDefault(x => x.DisplayLabel != null && this.GetActualFolderName(x.DisplayLabel) == folderName);
                if (allFolders != null)
                {
                    var allVariablesFolderIndex = allFolders.Children.IndexOf(allVariablesFolderUniverseItem);

                    var symbolFolders = this.moduleData?[1];
                    var symbolVariablesFolderUniverseItem = symbolFolders?.Children.FirstOrDefault(x => x.DisplayLabel != null && this.GetActualFolderName(x.DisplayLabel) == folderName);
                    if (symbolFolders != null)
                    {
                        var symbolVariablesFolderIndex = symbolFolders.Children.IndexOf(symbolVariablesFolderUniverseItem);
                        // The first folder with that name in the service decides, in line with the
                        // first-of-each-name rule of the full rebuild.
                        var variableFolder = this._variableService.Folders.FirstOrDefault(x => x.Name == folderName);
                        // When the service no longer has such a folder and a node with that name
                        // is under all variables, the nodes found are removed and disposed.
                        // PrepareUniverseforSymbol then does nothing for the null folder.
                        if (variableFolder == null)
                        {
                            if (allVariablesFolderIndex != -1)
                            {
                                if (allVariablesFolderUniverseItem != null)
                                {
                                    allFolders.Children.RemoveAt(allVariablesFolderIndex);
                                    (allVariablesFolderUniverseItem as IDisposable)?.Dispose();
                                }

                                if (symbolVariablesFolderUniverseItem != null)
                                {
                                    symbolFolders.Children.RemoveAt(symbolVariablesFolderIndex);
                                    (symbolVariablesFolderUniverseItem as IDisposable)?.Dispose();
                                }
                            }
                        }

                        // A folder that still exists replaces its node in place, or is appended
                        // when no node was found (index -1).
                        this.PrepareUniverseforSymbol(variableFolder, symbolFolders, symbolVariablesFolderIndex, allFolders, allVariablesFolderIndex);
                    }
                }

                // Returns true even when nothing changed, so while the tree exists
                // PrepareUniverseData skips the full rebuild for any non-empty folder name.
                return true;
            }

            if (!string.IsNullOrEmpty(typeName) && this.SelectUdtUniverseItem(typeName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// On variable added the prepare the variable in shared memory
        /// </summary>
        /// <param name="variables">new variable</param>
        private void OnVariableAdded(IEnumerable<IVariable> variables)
        {
            // A variable in a top-level folder only patches that folder's node by name. The first
            // variable in a nested or unknown folder causes one full rebuild and ends the loop.
            // Example: variables in Motor (top-level) and then Sub (nested) patch Motor, then
            // rebuild everything.
            foreach (IVariable variable in variables)
            {
                var variableFolder = this._variableService.Folders.Where(x => x.ID == variable.FolderId).FirstOrDefault();
                if (variableFolder != null && variableFolder.ParentId == 0)
                {
                    this.PrepareUniverseData(variableFolder.Name);
                }
                else
                {
                    this.PrepareUniverseData();
                    break;
                }
            }
        }

        /// <summary>
        /// Call back the variable removed.
        /// </summary>
        /// <param name="variables">The variable.</param>
        private void OnVariableRemoved(IEnumerable<int> variables)
        {
            // Rebuilds everything, then compares each folder's count in its label with the service
            // and patches every folder whose count differs.
            this.PrepareUniverseData();

            var allVariableFolders = this.moduleData != null && this.moduleData.Count > 0 ? this.moduleData?[0].Children : null;
            var variableFolder = this._variableService.Folders;
            if (allVariableFolders == null || allVariableFolders.Count < 1 || variableFolder == null || variableFolder.Count() < 1)
            {
                return;
            }

            // Update switched between folders when initial and final folder different.
            foreach (var folder in variableFolder)
            {
                var uiFolder =
                    allVariableFolders.FirstOrDefault(
                        x => x.DisplayLabel != null && x.DisplayLabel.StartsWith(folder.Name, StringComparison.OrdinalIgnoreCase));
                if (uiFolder != null && uiFolder.DisplayLabel != null)
                {
                    // The count is read between the first '(' and the first ')'. Example: "Motor
                    // (3)" yields 3.
                    var startIndex = uiFolder.DisplayLabel.IndexOf('(');
                    var endIndex = uiFolder.DisplayLabel.IndexOf(')');
                    var totalCount = int.Parse(uiFolder.DisplayLabel.Substring(startIndex + 1, endIndex - startIndex - 1), System.Globalization.CultureInfo.InvariantCulture);
                    // Counts the variables directly in the folder (FolderId), while the label
                    // count comes from GetCountFromParentFolderId.
                    if (this._variableService.Variables.Count(x => x.FolderId == folder.ID) != totalCount)
                    {
                        this.PrepareUniverseData(folder.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the universe data for symbol folders.
        /// </summary>
        /// <param name="newvariableFolder">The new variable folder.</param>
        private void PrepareUniverseforSymbol(IVariableFolder newvariableFolder, IUniverseItem symbolFolders, int symbolindex, IUniverseItem allFolders, int index)
        {
            // A null folder changes nothing. New nodes get a label with name and count, because
            // CreateVariableFolder is called with updateText true.
            if (newvariableFolder != null)
            {
                // A top-level symbol folder is appended under the symbol group when no node was
                // found, or replaces the old node at its index. Either way it becomes the only
                // selected node.
                if (newvariableFolder.IsSymbolFolder && newvariableFolder.ParentId == 0)
                {
                    var newUniverseItem = this.CreateVariableFolder(newvariableFolder, VariableUniverseItems.AllSymbol);
                    newUniverseItem.UniverseParent = symbolFolders;
                    if (symbolindex == -1)
                    {
                        symbolFolders.Children.Add(newUniverseItem);
                        this.ClearAndAddToSelectedItems(newUniverseItem);
                    }
                    else
                    {
                        symbolFolders.Children[symbolindex] = newUniverseItem;
                        this.ClearAndAddToSelectedItems(newUniverseItem);
                    }
                }
                else if (newvariableFolder.IsSymbolFolder && newvariableFolder.ParentId != 0)
                {
                    // For a nested symbol folder, the first top-level folder of the same name is
                    // shown in its place at symbolindex.
                    var rootNode = this._variableService.Folders.FirstOrDefault(a => a.Name == newvariableFolder.Name);
                    if (rootNode != null && rootNode.ParentId == 0)
                    {
                        var newvariabletempFolder = this.CreateVariableFolder(rootNode, VariableUniverseItems.AllSymbol);
                        newvariabletempFolder.UniverseParent = symbolFolders;
                        symbolFolders.Children[symbolindex] = newvariabletempFolder;
                        this.ClearAndAddToSelectedItems(newvariabletempFolder);
                    }
                }
                else if (!newvariableFolder.IsSymbolFolder)
                {
                    // A normal folder goes under all variables, appended or replacing the node at
                    // index, and becomes the only selected node.
                    var newUniverseItem = this.CreateVariableFolder(newvariableFolder, updateText: true);
                    newUniverseItem.UniverseParent = allFolders;

                    if (index == -1)
                    {
                        allFolders.Children.Add(newUniverseItem);
                        this.ClearAndAddToSelectedItems(newUniverseItem);
                    }
                    else
                    {
                        allFolders.Children[index] = newUniverseItem;
                        this.ClearAndAddToSelectedItems(newUniverseItem);
                    }
                }

                var folders = allFolders as VariableUniverseItem;
                if (folders != null)
                {
                    // The all-variables total is refreshed after any change made above, using the
                    // query provider's count.
                    folders.DisplayLabel = this.localizationFactory.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + "TXT_VARIABLES_ALLFOLDERS") + " (" + this._variableService?.QueryProvider.GetAllVariableItemsCount() + ")";
                }
            }
        }

        /// <summary>
        /// Raises the selected items changed event.
        /// </summary>
        /// <param name="items">The selected items.</param>
        private void RaiseSelectedItemsChanged(IEnumerable<IUniverseItem> items)
        {
            // Notifies bindings and button listeners first. The folder published is that of the
            // last item. The all-variables case, group nodes without a folder and a null or empty
            // list publish null.
            this.OnPropertyChanged(() => this.SelectedItems);
            this.UpdateButtonsProperty();
            if (items != null && items.Any() && !this.IsAllVariablesSelected())
            {
                this.eventAggregator.GetEvent<SelectedVariableFolderChanged>().Publish((items.Last() as VariableUniverseItem)?.Parent);
            }
            else
            {
                this.eventAggregator.GetEvent<SelectedVariableFolderChanged>().Publish(null);
            }
        }

        /// <summary>
        /// Method to remove UDT folder(Structure/ Array).
        /// </summary>
        /// <param name="folderName">Name of the current folder.</param>
        private void RemoveVariableTypeFolder(string folderName)
        {
            // Removes a variable type folder only when one with exactly this name exists.
            if (this._variableTypeService.GetFolderByName(folderName) != null)
            {
                this._variableTypeService.RemoveFolderByName(folderName);
            }
        }

        /// <summary>
        /// Selects the next universe item.
        /// </summary>
        /// <param name="allFolders">All folders.</param>
        /// <param name="nextFolderNames">The next folder names.</param>
        private void SelectNextUniverseItem(IUniverseItem allFolders, IEnumerable<string> nextFolderNames)
        {
            // Existing selection flags are reset first. Names with no matching node under
            // allFolders are skipped.
            this.ClearSelectedItems();

            foreach (var nextFolderName in nextFolderNames)
            {
                var variableUniverseItem = allFolders.Children.FirstOrDefault(x => x.DisplayLabel != null && this.GetActualFolderName(x.DisplayLabel) == nextFolderName);
                if (variableUniverseItem != null)
                {
                    variableUniverseItem.IsSelected = true;
                    this.selectedItems.Add(variableUniverseItem);
                }
            }

            // Raised even when nothing matched; the property inspector is updated only when
            // something was selected.
            this.RaiseSelectedItemsChanged(this.selectedItems);
            if (this.selectedItems != null && this.selectedItems.Any())
            {
                this.SetSelectedObjectModels(this.selectedItems.FirstOrDefault());
            }
        }

        /// <summary>
        /// Sets the selected object models.
        /// </summary>
        /// <param name="item">The item.</param>
        private void SetSelectedObjectModels(IUniverseItem item)
        {
            // Name editing is enabled again on every call and switched off only for symbol
            // folders.
            this.selectedObjectViewModel.IsNameEditEnabled = true;
            // Only nodes without a child collection and with a folder are shown.
            // CreateVariableFolder builds nodes with null children, while the group nodes receive
            // a collection.
            if (item != null && item.Children == null)
            {
                var universeItem = item as VariableUniverseItem;
                if (universeItem?.Parent != null)
                {
                    var folder = universeItem.Parent;
                    if (folder != null)
                    {
                        // Type is set on the folder object itself. The inspector's presentation
                        // and category data are cleared before the folder is handed over.
                        folder.Type = "Folder";
                        this.selectedObjectViewModel.PresentationProperties = null;
                        this.selectedObjectViewModel.CategoryInfo = null;
                        if (folder.IsSymbolFolder)
                        {
                            this.selectedObjectViewModel.IsNameEditEnabled = false;
                        }

                        this.selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { folder };
                    }

                    // Edits made in the inspector come back through
                    // UpdateUndoStackFromPropertyInspector, which records them as undoable folder
                    // commands.
                    this.selectedObjectViewModel.UpdateUndoStack = this.UpdateUndoStackFromPropertyInspector;
                    return;
                }
            }

            // Group nodes, nodes without a folder and null all clear the inspector.
            this.selectedObjectViewModel.SelectedObjectModels = null;
        }

        /// <summary>
        /// update the all varibale universe item counf
        /// </summary>
        private void UpdateAllVarableDisplay()
        {
            // The total uses the query provider's count. Each child label is rebuilt from its
            // folder's Name and GetCountFromParentFolderId, which overwrites any label text set by
            // renames. Example: folder Motor with 4 gives "Motor (4)".
            this.allVariableItem.DisplayLabel = this.AllVariablesText + " (" + this._variableService?.QueryProvider.GetAllVariableItemsCount() + ")";
            foreach (var childVariableUit in this.allVariableItem.Children.OfType<VariableUniverseItem>())
            {
                if (this._variableService != null)
                {
                    // Each child needs a folder (Parent), which holds for nodes made by
                    // CreateVariableFolder from a non-null folder.
                    var variableCount = this._variableService.GetCountFromParentFolderId(childVariableUit.Parent.ID);
                    childVariableUit.DisplayLabel = childVariableUit.Parent.Name + " (" + variableCount + ")";
                }
            }
        }

        /// <summary>
        /// updates the array item display count
        /// </summary>
        private void UpdateArrayDisplay()
        {
            // Counts types whose VarTypeName is Array. Without a type service the count text is
            // empty, so the label ends in " ()".
            this.arrayItems.DisplayLabel = this.ArrayText + " (" + this._variableTypeService?.GetUserDefinedVariableTypes().Count(x => x.VarTypeName == UdtTypes.Array) + ")";
        }

        /// <summary>
        /// updates the variable universe item buttons
        /// </summary>
        private void UpdateButtonsProperty()
        {
            // Lets listeners read the Can* properties again after the selection or the content has
            // changed.
            this.UpdateButtonsEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// updates the structure item display count
        /// </summary>
        private void UpdateStructureDisplay()
        {
            this.structureItems.DisplayLabel = this.StructureText + " (" + this._variableTypeService?.GetUserDefinedVariableTypes().Count(x => x.VarTypeName == UdtTypes.Structure) + ")";
        }

        /// <summary>
        /// update the symbol item diplay count
        /// </summary>
        private void UpdateSymbolDisplay()
        {
            // Unlike the other group nodes, the symbol group label has no count; each symbol
            // folder child gets its name and count.
            this.symbolItem.DisplayLabel = this.SymbolLinkText;
            foreach (var childVariableUit in this.symbolItem.Children.OfType<VariableUniverseItem>())
            {
                var variableCount = this._variableService.GetCountFromParentFolderId(childVariableUit.Parent.ID);
                childVariableUit.DisplayLabel = childVariableUit.Parent.Name + " (" + variableCount + ")";
            }
        }

        /// <summary>
        /// updates the udt item diaply count
        /// </summary>
        private void UpdateUdtDisplay()
        {
            // Counts every user-defined type, so the figure is the sum over structures, arrays and
            // any other kinds.
            this.udtItem.DisplayLabel = this.AllUdtText + " (" + this._variableTypeService?.GetUserDefinedVariableTypes().Count() + ")";
        }

        /// <summary>
        /// An undo stack wrapper method
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName, object oldValue, object newValue)
        {
            // Only variable folders are recorded; any other target is ignored.
            var variableFolder = target as IVariableFolder;
            if (variableFolder == null)
            {
                return;
            }

            // The command holds the folder ID, the property name and both values. Example: without
            // a localized format, changing Name on folder Motor gives the description "Change
            // Value Motor [Name]".
            VariableFolderUndoableCommand cmd = new VariableFolderUndoableCommand(variableFolder.ID, propertyName, oldValue, newValue, this._variableService)
            {
                Description = string.Format(
                    CultureInfo.InvariantCulture,
                    this.localizationFactory.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]",
                    target.Name,
                    propertyName)
            };

            this.UndoRedoStack.Push(cmd, false, false);
        }

        /// <summary>
        /// append the newly added variable folder to universe item collection
        /// </summary>
        /// <param name="variableFolderTuple">removed folder names and the folder to select next</param>
        private void UpdateVariableFolder(Tuple<IEnumerable<string>, string> variableFolderTuple)
        {
            // Each removed folder name goes through the on-demand path, which drops nodes whose
            // folder no longer exists. The folder named in Item2 is then selected under all
            // variables.
            if (this._variableService != null)
            {
                foreach (var folder in variableFolderTuple.Item1)
                {
                    this.PrepareUniverseData(folder);
                }

                if (this.moduleData != null)
                {
                    var allFolders = this.moduleData?[0];
                    this.SelectNextUniverseItem(allFolders, new List<string> { variableFolderTuple.Item2 });
                }
            }
        }

        #endregion
        
    }
}
