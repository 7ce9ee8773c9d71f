/*
 * Runs the Events tool pane of the screen designer. For the single selected graphic object, it
 * lists the gesture triggers the current target supports and counts how many script sections
 * already react to each one. Selection-change events rebuild the rows through UpdateEventsAsync,
 * which filters the static trigger table against the target's unsupported list and then counts
 * matching connected trigger blocks, plus erroneous text sections in text script mode. The Add,
 * Delete and Navigate commands go to either the block editor or the text script editor, depending
 * on ScriptModeConfiguration.IsTextScriptMode, and each finds the owning screen through the
 * object's parent chain. The _isRenaming and _isDeleting flags pass state between the event
 * handlers and the counting code.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.Modules.ScreenDesign.TextScripting.ViewModels;
using Bellero.Shared.Extensions;
using Bellero.TextScriptAgent.Common;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Scripting;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using Domain.Core.TextScripting;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DeleteSectionsCommand = Bellero.Modules.ScreenDesign.Scripting.ViewModels.DeleteSectionsCommand;
using GestureTypes = Bellero.DomainLayer.Interface.GestureTypes;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed class EventsViewModel : GlobalToolViewModelBase
    {
        /// <summary>
        /// Key of the input property that holds the object binding, both on the block created by
        /// Add and on the ScreenObject block read by IsConnectedToSelectedScreenObject.
        /// </summary>
        const string Value = "Value";
        /// <summary>
        /// Key of the script block property holding the delay flag, written by Add and compared as
        /// a string by IsSelectedTriggerType.
        /// </summary>
        private const string EnableDelay = "EnableDelay";
        private const string TouchType = "TouchType";
        private const string Touch = "Touch";
        private const string ClickType = "ClickType";
        private const string MouseRightClick = "MouseRightClick";
        private const string MouseOverType = "MouseOverType";
        private const string MouseOver = "MouseOver";

        /// <summary>
        /// Object subtypes for which UpdateEventsAsync builds no rows at all; the list is checked
        /// against GraphicObject.SubType.
        /// </summary>
        private static readonly IList<string> UnsupportedTouchTriggerObjectList;

        /// <summary>
        /// Trigger names the current target cannot run, compared against each trigger's BlockName
        /// when rows are built. It starts empty, so nothing is filtered until the target has been
        /// read.
        /// </summary>
        private IList<string> _unSupportedTriggersByTargetList;
        private readonly ITargetService _targetService;
        private readonly IScriptDefinitionStore _scriptDefinitionStore;

        /// <summary>
        /// Static table of every trigger row the pane can show, in display order; UpdateEventsAsync
        /// creates one EventObjectModel per entry that survives the target filter.
        /// </summary>
        private static readonly IList<GestureTriggerObject> GestureTriggerObjectList;

        static EventsViewModel()
        {
            // The names are compared by exact, case-sensitive string equality with SubType through
            // List.Contains.
            UnsupportedTouchTriggerObjectList = new List<string>
            {
                "AlarmSummary",
                "IngredientViewer",
                "PictureDisplay",
                "WebBrowser",
                "HardwareConfiguration",
                "GroupObject",
                "FileManager",
                "ContentDisplay",
                "SlideContentDisplay",
                "Canvas",
                "ScrollCanvas",
                "ZoomCanvas",
                "Grid",
                "ScrollGrid",
                "DockPanel",
                "StackPanel",
                "UniformGrid",
                "Screen",
                "Content",
                "MasterScreen"
            };

            // Twenty entries. Each press, release, hold, right press, right release, right hold,
            // mouse enter and mouse leave gesture appears twice, once with the delay flag false
            // and once true, while click, double click, right click and right double click appear
            // once. The last argument is the text that opens the trigger in text script, used to
            // find sections in that mode.
            GestureTriggerObjectList = new List<GestureTriggerObject>
            {
                new GestureTriggerObject(GestureTypes.Click, TriggerEventTypes.Click, TouchType, Touch, "TAB_EVENTS_ONCLICK", false, "onClick"),
                new GestureTriggerObject(GestureTypes.Press, TriggerEventTypes.RightPress, TouchType, Touch, "TAB_EVENTS_ONPRESS", false, "onPress"),
                new GestureTriggerObject(GestureTypes.Press, TriggerEventTypes.RightPressWithDelay, TouchType, Touch, "TAB_EVENTS_ONPRESSWITHDELAY", true, "onPressWithDelay"),
                new GestureTriggerObject(GestureTypes.Release, TriggerEventTypes.RightRelease, TouchType, Touch, "TAB_EVENTS_ONRELEASE", false, "onRelease"),
                new GestureTriggerObject(GestureTypes.Release, TriggerEventTypes.RightReleaseWithDelay, TouchType, Touch, "TAB_EVENTS_ONRELEASEWITHDELAY", true, "onReleaseWithDelay"),
                new GestureTriggerObject(GestureTypes.Hold, TriggerEventTypes.RightHold, TouchType, Touch, "TAB_EVENTS_ONHOLD", false, "onHold"),
                new GestureTriggerObject(GestureTypes.Hold, TriggerEventTypes.RightHoldWithDelay, TouchType, Touch, "TAB_EVENTS_ONHOLDWITHDELAY", true, "onHoldWithDelay"),
                new GestureTriggerObject(GestureTypes.DoubleClick, TriggerEventTypes.RightDoubleClick, TouchType, Touch, "TAB_EVENTS_ONDOUBLECLICK", false, "onDoubleClick"),
                new GestureTriggerObject(GestureTypes.RightClick, TriggerEventTypes.MouseRightClick, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTCLICK", false, "onRightClick"),
                new GestureTriggerObject(GestureTypes.RightPress, TriggerEventTypes.MouseRightPress, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTPRESS", false, "onRightPress"),
                new GestureTriggerObject(GestureTypes.RightPress, TriggerEventTypes.MouseRightPressWithDelay, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTPRESSWITHDELAY", true, "onRightPressWithDelay"),
                new GestureTriggerObject(GestureTypes.RightRelease, TriggerEventTypes.MouseRightRelease, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTRELEASE", false, "onRightRelease"),
                new GestureTriggerObject(GestureTypes.RightRelease, TriggerEventTypes.MouseRightReleaseWithDelay, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTRELEASEWITHDELAY", true, "onRightReleaseWithDelay"),
                new GestureTriggerObject(GestureTypes.RightHold, TriggerEventTypes.MouseRightHold, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTHOLD", false, "onRightHold"),
                new GestureTriggerObject(GestureTypes.RightHold, TriggerEventTypes.MouseRightHoldWithDelay, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTHOLDWITHDELAY", true, "onRightHoldWithDelay"),
                new GestureTriggerObject(GestureTypes.RightDoubleClick, TriggerEventTypes.MouseRightDoubleClick, ClickType, MouseRightClick, "TAB_EVENTS_ONRIGHTDOUBLECLICK", false, "onRightDoubleClick"),
                new GestureTriggerObject(GestureTypes.MouseEnter, TriggerEventTypes.MouseEnter, MouseOverType, MouseOver, "TAB_EVENTS_ONMOUSEENTER", false, "onMouseEnter"),
                new GestureTriggerObject(GestureTypes.MouseEnter, TriggerEventTypes.MouseEnterWithDelay, MouseOverType, MouseOver, "TAB_EVENTS_ONMOUSEENTERWITHDELAY", true, "onMouseEnterWithDelay"),
                new GestureTriggerObject(GestureTypes.MouseLeave, TriggerEventTypes.MouseLeave, MouseOverType, MouseOver, "TAB_EVENTS_ONMOUSELEAVE", false, "onMouseLeave"),
                new GestureTriggerObject(GestureTypes.MouseLeave, TriggerEventTypes.MouseLeaveWithDelay, MouseOverType, MouseOver, "TAB_EVENTS_ONMOUSELEAVEWITHDELAY", true, "onMouseLeaveWithDelay")
            };
        }

        /// <summary>
        /// True only while RemoveTextScriptsSectionsAsync runs the text editor's delete action;
        /// UpdateCountAsync returns without touching counts while it is set.
        /// </summary>
        private bool _isDeleting;
        /// <summary>
        /// Set when the selected object was modified, so the next UpdateEventsAsync for the same
        /// UniqueId only swaps in the new object reference instead of rebuilding rows and counts.
        /// </summary>
        private bool _isRenaming;

        public override GlobalView ToolViewType
        {
            get
            {
                return GlobalView.Events;
            }
        }

        private readonly IServiceClientFactory _serviceClientFactory;

        public override string Id
        {
            get
            {
                // The tool id is the enum member name of ToolViewType.
                return ToolViewType.ToString();
            }
        }

        public override string DisplayName
        {
            get
            {
                // Read on every access, so OnApplicationLanguageChanged only has to raise a change
                // notification for the title to follow the new language.
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TAB_EVENTS_TITLE");
            }
        }

        public ObservableCollection<EventObjectModel> EventCollection { get; }

        /// <summary>
        /// Set by IsSupportedGraphicObjectSelected, ValidateMultiSelection and the rename shortcut
        /// in UpdateEventsAsync; the Add, Delete and Navigate handlers do nothing while it is null.
        /// </summary>
        public GraphicObject SelectedGraphicObject { get; private set; }

        public DelegateCommand<EventObjectModel> AddCommand { get; }

        public DelegateCommand<EventObjectModel> DeleteCommand { get; }

        public DelegateCommand<EventObjectModel> NavigateCommand { get; }

        /// <summary>
        /// Derived from SelectedGraphicObject, so every place that changes the selection raises
        /// "IsEnabled" by hand.
        /// </summary>
        public bool IsEnabled
        {
            get { return SelectedGraphicObject != null; }
        }

        public EventsViewModel(
            [NotNull]IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
            // The base constructor has already received the provider by this point, so this check
            // only protects the Resolve calls below.
            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException("uiServiceProvider");
            }

            IDomainServiceProvider domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _scriptDefinitionStore = _serviceClientFactory.GetInstance<IScriptDefinitionStore>();
            _targetService = domainServiceProvider.GetService<ITargetService>();

            IEventManager eventManager = uiServiceProvider.Resolve<IEventManager>();
            // Modifications can change the target, which refreshes the unsupported list, or rename
            // the selected object, which sets _isRenaming.
            eventManager.Subscribe<ObjectModifiedEventArgs>(OnObjectsModified);

            AddCommand = new DelegateCommand<EventObjectModel>(Add);
            DeleteCommand = new DelegateCommand<EventObjectModel>(Delete);
            NavigateCommand = new DelegateCommand<EventObjectModel>(Navigate);

            EventCollection = new ObservableCollection<EventObjectModel>();
            // Must be assigned before UpdateNonSupportedTriggers is called on the last line, whose
            // continuation replaces it with the real list.
            _unSupportedTriggersByTargetList = new List<string>();

            eventManager.Subscribe<SelectionContextChangedEventArgs>(OnObjectSelectionChanged);
            // The returned task is not awaited, so the constructor finishes before the target has
            // been read and the empty list applies until then.
            UpdateNonSupportedTriggers();
        }


        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Docks the pane on the left when it is first shown.
            PreferredLocation = ToolPaneLocation.Left;
        }

        private async void OnObjectsModified([NotNull]ObjectModifiedEventArgs e)
        {
            // A target change only refreshes the unsupported-trigger list, at ContextIdle priority
            // on the UI dispatcher. Rows already shown are not rebuilt here; the new list takes
            // effect the next time UpdateEventsAsync runs.
            if (ScreenHelper.IsTargetChange(e))
            {
                await Application.Current.Dispatcher.InvokeAsync(UpdateNonSupportedTriggers, DispatcherPriority.ContextIdle);
                return;
            }

            if ((AppContextProvider.CurrentContext.CurrentEditor as ScreenDesignContainerViewModel) is not { } containerViewModel)
            {
                return;
            }

            // Modifications from any screen other than the one in the active screen editor are
            // ignored.
            if (containerViewModel.ScreenUniqueId != e.ScreenUniqueId)
            {
                return;
            }

            // The null-conditional plus "== true" treats a missing Modified change list as no
            // match. When the selected object is among the modified ones, the flag tells
            // UpdateEventsAsync to keep the current rows.
            if (SelectedGraphicObject != null && e.ChangeInfo.GetChanges(ChangeType.Modified)?.Any(x => x.ObjectId == SelectedGraphicObject.UniqueId) == true)
            {
                _isRenaming = true;
            }
        }
        private async Task UpdateNonSupportedTriggers()
        {
            // ConfigureAwait(true) returns to the captured context, so the list is replaced on the
            // UI thread that later reads it.
            var targetInfo = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
            var targetDeviceInfo = targetInfo.TargetDeviceInfo;
            // The helper works from the target's OS and type together with the script definition
            // store, and its result is matched against trigger BlockName values.
            _unSupportedTriggersByTargetList = TextScriptEditorInitMessageHelper.GetNonTargetSupportedItems(targetDeviceInfo.TargetOS, targetDeviceInfo.TargetType, _scriptDefinitionStore);
        }

        /// <summary>
        /// Returns true when there is an object whose subtype is not in
        /// UnsupportedTouchTriggerObjectList, and stores it as the selection. An unsupported
        /// subtype clears the rows and returns false without changing SelectedGraphicObject, while
        /// null clears the selection and disables the pane.
        /// </summary>
        private bool IsSupportedGraphicObjectSelected([CanBeNull]GraphicObject propertyObject)
        {
            if (propertyObject != null)
            {
                if (UnsupportedTouchTriggerObjectList.Contains(propertyObject.SubType))
                {
                    EventCollection.Clear();
                    return false;
                }

                SelectedGraphicObject = propertyObject;
                OnPropertyChanged("SelectedGraphicObject");
                OnPropertyChanged("IsEnabled");
                return true;
            }

            SelectedGraphicObject = null;
            OnPropertyChanged("SelectedGraphicObject");
            OnPropertyChanged("IsEnabled");
            return false;

        }

        /// <summary>
        /// Zero or one selected object passes. With two or more, the pane empties and disables
        /// itself, because events are only edited for a single object.
        /// </summary>
        private bool ValidateMultiSelection()
        {
            if (AppContextProvider.SelectionContext.SelectedObjects.Count <= 1)
            {
                return true;
            }

            EventCollection.Clear();
            SelectedGraphicObject = null;
            OnPropertyChanged("IsEnabled");
            return false;
        }

        /// <summary>
        /// Counting needs an active screen editor, a navigation object for its screen id and a
        /// script service for that screen; if any of these is missing, the counts keep their
        /// current values.
        /// </summary>
        private async Task UpdateCountForTriggerEventsAsync()
        {
            if ((AppContextProvider.CurrentContext.CurrentEditor as ScreenDesignContainerViewModel) is not { } containerViewModel)
            {
                return;
            }

            var service = ScreenDesignContext.Instance.ServiceClientFactory.GetInstance<IScreenDesignService>();
            if (service.GetNavigationObject(containerViewModel.ScreenId) == null)
            {
                return;
            }

            var scriptService = ScreenDesignContext.Instance.ServiceClientFactory.GetInstance<IScriptBlockServiceFactory>().GetService(containerViewModel.ScreenId, containerViewModel.StoreInfo);
            if (scriptService == null)
            {
                return;
            }

            await UpdateCountAsync(scriptService).ConfigureAwait(true);
        }

        /// <summary>
        /// Sets every row's count to the number of connected trigger blocks that match the row's
        /// trigger type and are bound to the selected object. In text script mode it then adds the
        /// erroneous text sections that mention the trigger for that object.
        /// </summary>
        private async Task UpdateCountAsync(IScriptService scriptService)
        {
            if (_isDeleting)
            {
                return;
            }

            var sections = await scriptService.GetSectionsAsync(CancellationToken.None).ConfigureAwait(true);
            // Only trigger blocks with at least one connection can be bound to an object, so
            // blocks without connections are dropped before the per-row search.
            var triggerBlocks = sections.EnumerateBlocks().Where(b => b.ScriptObjectType == ScriptBlockType.TriggerBlock && b.Connections.Any()).ToList();

            // Iterates over a snapshot, because each row's check awaits the script service and the
            // collection can be rebuilt by a selection change in the meantime.
            foreach (var eventObject in EventCollection.ToList())
            {
                var count = 0;
                var selectedEventObjects = triggerBlocks.Where(b => IsSelectedTriggerType(b, eventObject.TriggerObject));
                foreach (var block in selectedEventObjects)
                {
                    if (await IsConnectedToSelectedScreenObject(block, scriptService).ConfigureAwait(true))
                    {
                        count++;
                    }
                }

                eventObject.SetCount(count);
            }

            //Text script editor
            if (!ScriptModeConfiguration.IsTextScriptMode)
            {
                return;
            }

            // Sections flagged as errors have their text stripped of spaces, so "onPress(
            // $GraphicObject.Pump1" and "onPress($GraphicObject.Pump1" give the same string for
            // the match below.
            var scripts = sections.Where(x => x.ExtraInfo?.HasError ?? false).Select(section => section.ExtraInfo.TextScript.Replace(" ", string.Empty)).ToList();
            if (scripts.Count == 0)
            {
                return;
            }

            foreach (var eventObject in EventCollection)
            {
                // The key is the trigger text, "($GraphicObject." and the object name, for example
                // "onPress($GraphicObject.Pump1". A name character after it means a longer name,
                // such as "Pump10", which does not match.
                var triggerString = eventObject.TriggerObject.TextScriptTriggerText + "($GraphicObject." + SelectedGraphicObject.Name;
                // Regex.Escape is needed because "(", "$" and "." in the key are regex
                // metacharacters. Each error section adds at most one to a row, however often the
                // trigger appears in it.
                var count = scripts.Count(x => Regex.IsMatch(x, Regex.Escape(triggerString) + @"(?!\w)"));
                eventObject.SetCount(eventObject.Count + count);
            }
        }

        /// <summary>
        /// Rebuilds the rows for the current selection in order: single-selection check, rename
        /// shortcut, supported-object check, filtered row creation, then counting.
        /// </summary>
        internal async Task UpdateEventsAsync()
        {
            if (!ValidateMultiSelection())
            {
                return;
            }

            var graphicObject = AppContextProvider.SelectionContext.GetSelectedObject() as GraphicObject;
            // During a rename the selection still has the same UniqueId, so only the reference and
            // its bound name are refreshed; the rows and counts are kept and the flag is consumed.
            if (graphicObject != null && _isRenaming && graphicObject.UniqueId == SelectedGraphicObject?.UniqueId)
            {
                SelectedGraphicObject = graphicObject;
                _isRenaming = false;
                OnPropertyChanged("SelectedGraphicObject");
                return;
            }

            // Any other selection clears a pending rename, so the flag cannot survive into a
            // later, unrelated selection.
            _isRenaming = false;
            if (!IsSupportedGraphicObjectSelected(graphicObject))
            {
                return;
            }

            // Rows are recreated from the static table each time, which resets their counts before
            // UpdateCountForTriggerEventsAsync fills them.
            EventCollection.Clear();

            foreach (var triggerObj in GestureTriggerObjectList)
            {
                if (_unSupportedTriggersByTargetList.Contains(triggerObj.BlockName))
                {
                    continue;
                }

                EventCollection.Add(new EventObjectModel(triggerObj));
            }

            await UpdateCountForTriggerEventsAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Subscribed in the constructor, so every selection change rebuilds the pane.
        /// </summary>
        private async void OnObjectSelectionChanged(SelectionContextChangedEventArgs arg)
        {
            await UpdateEventsAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Adds a handler for the clicked trigger to the selected object's screen. In block mode it
        /// creates and connects a trigger block; in text script mode it asks the text editor to
        /// insert the event. The name and subtype are copied first, so later selection changes
        /// cannot alter them.
        /// </summary>
        private async void Add([CanBeNull]EventObjectModel eventObject)
        {
            if (eventObject == null)
            {
                return;
            }

            if (SelectedGraphicObject == null)
            {
                return;
            }

            var graphicObjectName = SelectedGraphicObject.Name;
            var graphicObjectSubType = SelectedGraphicObject.SubType;

            // The container comes from the screen that owns the object, found by walking its
            // parents, rather than from the active editor.
            if (GetScreenViewModel(SelectedGraphicObject)?.ParentContainerViewModel is not ScreenDesignContainerViewModel containerViewModel)
            {
                return;
            }

            if (!ScriptModeConfiguration.IsTextScriptMode)
            {
                // This binding expression is the same text that IsConnectedToSelectedScreenObject
                // compares against, so the new block is counted for this object.
                var bindingText = BindingConstants.GraphicObjectKey + graphicObjectName;
                var bindingValue = new BindingValue(BindingType.Expression, bindingText);

                // The Blocks component is selected before CurrentBlockEditorContext is read, and
                // the creation is skipped if no block editor view model is available.
                containerViewModel.SelectedComponent = ScreenDesignComponent.Blocks;

                if (ScreenDesignContext.Instance.CurrentBlockEditorContext?.ViewModel is { } blockEditor)
                {
                    // The row's property name maps to its gesture type and EnableDelay to its
                    // flag, the two values IsSelectedTriggerType later reads back to recognise the
                    // block.
                    var blockProperties = new Dictionary<string, object>
                    {
                        { eventObject.TriggerObject.PropertyName, eventObject.TriggerObject.GestureTypes },
                        { EnableDelay, eventObject.TriggerObject.EnableDelay }
                    };

                    var inputProperties = new Dictionary<string, object>
                    {
                        { Value, bindingValue }
                    };

                    await blockEditor.CreateAndConnectTriggerBlockToScreenObjectAsync(eventObject.TriggerObject.BlockName, blockProperties, inputProperties).ConfigureAwait(true);
                }
            }
            else
            {
                containerViewModel.SelectedComponent = ScreenDesignComponent.Script;
                if (ScreenDesignContext.Instance.CurrentTextScriptEditorContext?.ViewModel is { } textScriptEditor)
                {
                    var eventTextScriptInfo = new EventInfo
                    {
                        Action = eventObject.TriggerObject.BlockName,
                        EventType = eventObject.TriggerObject.TriggerEvent.ToString(),
                        SelectedObjectName = graphicObjectName,
                        SelectedObjectType = graphicObjectSubType
                    };

                    // The false argument asks for the event to be added; Delete passes true to the
                    // same method to remove it.
                    await textScriptEditor.PerformEventActionAsync(eventTextScriptInfo, false).ConfigureAwait(true);
                }
            }
            eventObject.UpdateCount();
        }

        /// <summary>
        /// Walks up the parent chain to the nearest Screen, PopupScreen or MasterScreen and returns
        /// that screen's editor view model. It returns null when no such ancestor exists, which
        /// makes every command handler stop.
        /// </summary>
        private static ScreenViewModel GetScreenViewModel(GraphicObject graphicObject)
        {
            Guid? screenUniqueId = null;
            for (var parent = graphicObject.Parent; parent != null; parent = parent.Parent)
            {
                var objectType = parent.Type;
                if (objectType == ObjectType.Screen || objectType == ObjectType.PopupScreen || objectType == ObjectType.MasterScreen)
                {
                    screenUniqueId = parent.UniqueId;
                    break;
                }
            }

            if (screenUniqueId.HasValue)
            {
                return ScreenDesignContext.Instance.GetScreenEditorViewModel(screenUniqueId.Value);
            }

            return null;
        }


        /// <summary>
        /// Removes every section handling the clicked trigger for the selected object. In block
        /// mode the row count is left unchanged when nothing was found to remove; in text mode the
        /// count is always cleared after the editor action.
        /// </summary>
        internal async void Delete([CanBeNull]EventObjectModel eventObject)
        {
            if (eventObject == null || SelectedGraphicObject == null)
            {
                return;

            }

            var graphicObjectName = SelectedGraphicObject.Name;
            var graphicObjectSubType = SelectedGraphicObject.SubType;

            if (GetScreenViewModel(SelectedGraphicObject)?.ParentContainerViewModel is not ScreenDesignContainerViewModel containerViewModel)
            {
                return;
            }

            if (!ScriptModeConfiguration.IsTextScriptMode)
            {
                var scriptService = ScreenDesignContext.Instance.ServiceClientFactory.GetInstance<IScriptBlockServiceFactory>().GetService(containerViewModel.ScreenId, containerViewModel.StoreInfo);
                if (scriptService == null)
                {
                    return;
                }

                if (!await RemoveBlockSectionsAsync(eventObject, scriptService, containerViewModel).ConfigureAwait(true))
                {
                    return;
                }
            }
            else
            {
                await RemoveTextScriptsSectionsAsync(containerViewModel, eventObject, graphicObjectName, graphicObjectSubType).ConfigureAwait(true);
            }
            eventObject.ClearCount();
        }
        /// <summary>
        /// Collects the position of every section whose first matching trigger block is bound to
        /// the selected object. Positions follow the enumeration order of the sections, and each
        /// section contributes at most one. Example: sections [onPress for Pump1, unrelated,
        /// onPress for Pump1] give {0, 2}.
        /// </summary>
        private async Task<bool> RemoveBlockSectionsAsync(EventObjectModel eventObject,IScriptService scriptService,ScreenDesignContainerViewModel containerVm)
        {
           
            var scriptSections = await scriptService.GetSectionsAsync(CancellationToken.None).ConfigureAwait(true);
            if (!scriptSections.Any())
            {
                return false;
            }

            var sectionIndexes = new HashSet<int>();
            var triggerIndex = 0;
            foreach (var section in scriptSections)
            {
                // The search covers all blocks of the section, so a section counts as soon as any
                // of its blocks has the row's trigger type.
                var scriptBlock = section.FirstOrDefault(s => IsSelectedTriggerType(s,eventObject.TriggerObject));
                if (scriptBlock == null)
                {
                    triggerIndex++;
                    continue;
                }

                if (await IsConnectedToSelectedScreenObject(scriptBlock, scriptService).ConfigureAwait(true))
                {
                    sectionIndexes.Add(triggerIndex);
                }
                triggerIndex++;
            }

            if (sectionIndexes.Count == 0)
            {
                return false;
            }

            // All collected sections go into one command on the undo stack, so a single undo
            // restores them together. Returning true lets Delete clear the row count.
            var deleteSectionsItemCommand = new DeleteSectionsCommand(containerVm.ScreenId,_serviceClientFactory, scriptService, sectionIndexes,eventObject.TriggerObject.BlockName);
            await AppContextProvider.CurrentContext.AddToUndoStack(deleteSectionsItemCommand).ConfigureAwait(true);
            return true;
        }

        private async Task RemoveTextScriptsSectionsAsync(ScreenDesignContainerViewModel containerVm,EventObjectModel eventObject, string selectedObjectName, string selectedObjectType)
        {
            TextScriptEditorViewModel textEditorViewModel;
            // An existing text editor view is reused. Otherwise the Script component is selected
            // first, so that the current text editor context can provide a view model.
            var textEditorView = containerVm.GetViewIfAvailable(ScreenDesignScreenController.TextScriptDynamicViewCompositionKey);

            if (textEditorView == null)
            {
                containerVm.SelectedComponent = ScreenDesignComponent.Script;
                textEditorViewModel = ScreenDesignContext.Instance.CurrentTextScriptEditorContext?.ViewModel;
            }
            else
            {
                textEditorViewModel = textEditorView.ViewModel as TextScriptEditorViewModel;
            }

            if (textEditorViewModel != null)
            {
                var eventTextScriptInfo = new EventInfo
                {
                    Action = eventObject.TriggerObject.BlockName,
                    EventType = eventObject.TriggerObject.TriggerEvent.ToString(),
                    SelectedObjectName = selectedObjectName,
                    SelectedObjectType = selectedObjectType
                };

                try
                {
                    // Set before the editor action and cleared in finally, so counting stays
                    // suppressed during the removal and resumes even if the action throws.
                    _isDeleting = true;
                    await textEditorViewModel.PerformEventActionAsync(eventTextScriptInfo, true).ConfigureAwait(true);

                    // If the removal left the script view selected, the designer returns to the
                    // Screen component.
                    if (containerVm.SelectedComponent == ScreenDesignComponent.Script)
                    {
                        containerVm.SelectedComponent = ScreenDesignComponent.Screen;
                    }
                }
                finally
                {
                    _isDeleting = false;
                }
            }
        }

        /// <summary>
        /// Checks whether the given script block contains all the trigger characteristics from GestureTriggerObject
        /// </summary>
        /// <param name="block">block of TriggerType</param>
        /// <param name="trigObj">Gesture trigger object data with trigger characteristics</param>
        private static bool IsSelectedTriggerType(ScriptBlock block, GestureTriggerObject trigObj)
        {
            // The block type must equal the row's BlockName before its properties are read.
            if (block.ScriptTypeName != trigObj.BlockName)
            {
                return false;
            }

            var properties = block.GetValue(trigObj.PropertyName)?.ToString();
            var enableDelayValue = block.GetValue(EnableDelay)?.ToString();
            // Both values are compared as strings. Example: an onPressWithDelay row needs its
            // property to print as "Press" and EnableDelay to print as "True". A missing property
            // gives null, which never equals either string.
            return properties == trigObj.GestureTypes.ToString()  && enableDelayValue == trigObj.EnableDelay.ToString();
        }

        /// <summary>
        /// Task to check whether the given script block is connected with the target object
        /// </summary>
        /// <param name="triggerBlock">block with the TriggerBlock type</param>
        private async Task<bool> IsConnectedToSelectedScreenObject(ScriptBlock triggerBlock, IScriptService scriptService)
        {
            // Only connections whose Part is "Source" are followed. Each one is loaded by its
            // target id, and missing or non-ScreenObject blocks are skipped.
            foreach (var connection in triggerBlock.Connections)
            {
                if (connection.Part != "Source")
                {
                    continue;
                }

                var triggerSourceBlock = await scriptService.GetByIdAsync(connection.Target, CancellationToken.None).ConfigureAwait(true);
                if (triggerSourceBlock == null || triggerSourceBlock.ScriptTypeName != "ScreenObject")
                {
                    continue;
                }

                var valueProperty = triggerSourceBlock.GetProperty(Value)?.GetValue() as BindingValue;
                // The binding must be an expression whose text is GraphicObjectKey plus the name of
                // the selected object.
                return valueProperty != null && valueProperty.BindingType == BindingType.Expression && valueProperty.BindingText == BindingConstants.GraphicObjectKey + SelectedGraphicObject.Name;
            }

            // Reached when no "Source" connection leads to a ScreenObject block.
            return false;

        }

        /// <summary>
        /// Opens the editor at the first section handling the clicked trigger. The row must allow
        /// deletion, and a screen container and script service must be available.
        /// </summary>
        internal async void Navigate([CanBeNull]EventObjectModel eventObject)
        {
            if (eventObject == null || !eventObject.EnableDelete ||SelectedGraphicObject == null)
            {
                return;
            }

            if (GetScreenViewModel(SelectedGraphicObject)?.ParentContainerViewModel is not ScreenDesignContainerViewModel containerViewModel)
            {
                return;
            }

            var scriptService = ScreenDesignContext.Instance.ServiceClientFactory.GetInstance<IScriptBlockServiceFactory>().GetService(containerViewModel.ScreenId, containerViewModel.StoreInfo);
            if (scriptService == null)
            {
                return;
            }

            var sections = await scriptService.GetSectionsAsync(CancellationToken.None).ConfigureAwait(true);

            //Text Script Editor
            if (ScriptModeConfiguration.IsTextScriptMode)
            {
                var objectName = SelectedGraphicObject.Name;
                if (string.IsNullOrEmpty(objectName))
                {
                    return;

                }

                // Switches to the Script component before reading the text editor context, and
                // stops if that context has no view model.
                containerViewModel.SelectedComponent = ScreenDesignComponent.Script;

                if (!(ScreenDesignContext.Instance.CurrentTextScriptEditorContext?.ViewModel is { } textEditor))
                {
                    return;
                }

                var navigationInfo = new TextScriptNavigationInfo
                {

                    SectionId = GetSelectedIndexForTextEditor(sections, eventObject, objectName),
                    StartColumn = 1, StartLineNumber = 1,
                    EndLineNumber = 1,
                    EndColumn = 1
                };
                await textEditor.PerformEventNavigation(navigationInfo).ConfigureAwait(true);
            }
            else
            {
                if (SelectedGraphicObject == null)
                {
                    return;
                }
                var sectionIndex = await GetNavigationIndexForBlockEditorAsync(sections, eventObject,scriptService).ConfigureAwait(true);

                containerViewModel.SelectedComponent = ScreenDesignComponent.Blocks;

                if (ScreenDesignContext.Instance.CurrentBlockEditorContext?.ViewModel is not { } blockEditor)
                {
                    return;
                }

                // When no section matched, the index equals the section count, and this check
                // stops anything from being selected if it is out of range. Otherwise the section
                // is selected and its first element becomes the current element.
                if (blockEditor.Items.Count > sectionIndex)
                {
                    blockEditor.SelectedSectionIndex = sectionIndex;
                    var block = blockEditor.Items[blockEditor.SelectedSectionIndex][0].Block;
                    if (block != null)
                    {
                        blockEditor.CurrentElementInfo = new CurrentElementInfo(blockEditor.SelectedSectionIndex, block.UniqueId);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the position of the first section whose trigger block matches the row's type and
        /// is bound to the selected object. When none matches, it returns the number of sections.
        /// </summary>
        private async Task<int> GetNavigationIndexForBlockEditorAsync(IScriptSectionCollection sections, EventObjectModel eventObject,IScriptService service)
        {
            var index = 0;
            foreach (var section in sections)
            {
                if (section.Trigger == null || !IsSelectedTriggerType(section.Trigger,eventObject.TriggerObject))
                {
                    index++;
                    continue;
                }

                var isConnectedToPanel = await IsConnectedToSelectedScreenObject(section.Trigger, service).ConfigureAwait(true);
               
                if (!isConnectedToPanel)
                {
                    index++;
                    continue;
                }

                return index;
            }

            return index;
        }

        /// <summary>
        /// Returns the first matching section's position, or the section count when none matches. A
        /// section with a trigger block matches on trigger type alone. A section with blocks but no
        /// trigger matches only when flagged as an error and its text names the trigger for this
        /// object. An empty section matches when its text names the trigger.
        /// </summary>
        private static int GetSelectedIndexForTextEditor(IScriptSectionCollection sections, EventObjectModel eventObjectModel, string objectName)
        {
            var index = 0;
            foreach (var section in sections)
            {
                if (section.Any())
                {
                    if (section.Trigger != null)
                    {
                        // skip the section if it's not a trigger type of the Selected Event
                        if (!IsSelectedTriggerType(section.Trigger, eventObjectModel.TriggerObject))
                        {
                            index++;
                            continue;
                        }

                        return index;
                    }
                    else // SCRIPT sections
                    {
                        //check for sections with only disabled scripts
                        var isExpressionDisabled = section.ExtraInfo?.HasError == true && IsTextScriptContainsTrigger(eventObjectModel, section.ExtraInfo, objectName);
                        if (!isExpressionDisabled)
                        {
                            index++;
                            continue;
                        }

                        return index;
                    }
                }

                // This is a script error section
                if (section.ExtraInfo != null && IsTextScriptContainsTrigger(eventObjectModel, section.ExtraInfo, objectName))
                {
                    return index;
                }

                index++;
            }

            return index;
        }

        private static bool IsTextScriptContainsTrigger(EventObjectModel eventObjectModel, ScriptExtraInfo sectionExtraInfo, string objectName)
        {
            // Builds the same key as UpdateCountAsync: trigger text, "($GraphicObject." and the
            // object name, compared against the section text with spaces removed.
            var triggerString = eventObjectModel.TriggerObject.TextScriptTriggerText + "($GraphicObject." + objectName;
            var replacedString = sectionExtraInfo.TextScript.Replace(" ", string.Empty);
            // The negative lookahead rejects a match that continues with a word character.
            // Example: the key ending in "Pump1" does not match "Pump10", but it does match
            // "Pump1)".
            return Regex.IsMatch(replacedString, Regex.Escape(triggerString) + @"(?!\w)");
        }

        public override void OnApplicationLanguageChanged()
        {
            // Makes bindings re-read DisplayName, which looks up the localized title again.
            OnPropertyChanged("DisplayName");

            if (EventCollection != null && EventCollection.Any())
            {
                // Each row refreshes its own localized texts; the rows themselves and their counts
                // are kept.
                EventCollection.ForEach(e =>
                {
                    e.LocalizeTexts();
                });
            }
        }
    }
}
