/*
 * Copies, pastes and duplicates graphic objects on a screen design surface. Copy turns each
 * selected object, in its order within its parent, into a save dictionary plus a "CopyPasteInfo"
 * entry holding the parent base type and geometry. It puts the list on the clipboard and records
 * the copy and its source parent. Paste reads that list back, checks the screen's object limits,
 * builds models through the graphic object factory, positions them through the active container's
 * paste info, and pushes one undoable command. Duplicate builds the same dictionaries straight
 * from the selection, creates each one several times, rewrites matching bindings per copy, and
 * finishes through the same undo and selection step.
 */
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Modules.ScreenDesign.Events;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.GalbeNor.Defines;
using BRASANO.GalbeNor.Interfaces.Models;
using BRASANO.GalbeNor.ViewModels;
using System.Windows;
using WPFLocalizeExtension.Extensions;
using Bellero.SharedInterfaces.Extensions;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.Infrastructure.Extensions;
using Bellero.DomainLayer.Services.Variable;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.SharedInterfaces;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using VariableHelper = Bellero.DomainLayer.Services.Variable.VariableHelper;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Interface.Models;


namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenCopyPasteExecutor : ICopyPaste, IDuplicate
    {
        private readonly IEventAggregator eventAggregator;
        private IScreenFocusManager focusManager;
        private bool isSameProcess;
        private IScreenOperation screenOperation;

        private readonly IMessageBoxService _messageBoxService;
        private readonly IProgressService _progressBarService;
        private readonly ITargetService _targetService;
        private readonly IUnityContainer _unityContainer;
        private readonly IScreenService dataAccessService;

        /// <summary>
        /// Services are resolved only when a container is passed; with a null container every
        /// service field stays null, and only the screen operation and focus manager are set.
        /// </summary>
        public ScreenCopyPasteExecutor(IScreenOperation screenOperation, IUnityContainer unityContainer, IScreenFocusManager screenFocusManager = null)
        {
            if (unityContainer != null)
            {
                _unityContainer = unityContainer;
                this.eventAggregator = unityContainer.Resolve<IEventAggregator>();
                this.dataAccessService = unityContainer.Resolve<IScreenService>();
                this._progressBarService = unityContainer.Resolve<IProgressService>();
                this._messageBoxService = unityContainer.Resolve<IMessageBoxService>();
                this._targetService = unityContainer.Resolve<ITargetService>();
            }

            this.screenOperation = screenOperation;
            this.focusManager = screenFocusManager;
        }

        #region properties

        /// <summary>
        /// Copy is allowed only when every selected object is movable or is a direct child of a
        /// non-master screen, and at least one of them is movable. For example, a selection holding
        /// only a fixed root layout object passes the third check but fails the last one.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                if (screenOperation.ScreenInformation.SelectedObjects == null)
                    return false;

                if (screenOperation.ScreenInformation.SelectedObjects.Any() == false)
                    return false;

                // Rejects any object that is neither movable nor at root layout level, so fixed
                // objects nested inside containers block the whole copy.
                if (screenOperation.ScreenInformation.SelectedObjects.Any(x => !x.IsMovable && !IsRootLayoutObject(x)))
                    return false;

                //viewbox cannot be copied
                if (screenOperation.ScreenInformation.SelectedObjects.Any(x => x.Model.Type == "ViewBox" && IsRootLayoutObject(x)))
                    return false;

                if (!screenOperation.ScreenInformation.SelectedObjects.Any(x => x.IsMovable))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Cut is never offered, which matches the empty Cut method.
        /// </summary>
        public bool CanCut => false;

        /// <summary>
        /// Paste needs graphic-object data on the clipboard. When the active container is a
        /// ContainerViewModel, that container must also accept the data's group objects and must
        /// allow user children.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                if (screenOperation.ScreenInformation.ActiveContainer is ContainerViewModel activeContainerViewModel)
                {
                    //check if can paste group object
                    if (!CanPasteGroupObject(activeContainerViewModel.Model))
                        return false;

                    // Because of operator precedence this blocks only when CanUserAddChildren is
                    // actually false. A model that is not ISystemProperties yields null, null is
                    // not equal to true, and the check passes.
                    if (!(activeContainerViewModel.Model as ISystemProperties)?.CanUserAddChildren == true)
                        return false;
                }

                // This checks the ICopyProjectInformation format, while Paste reads the
                // CopyInformation format; Copy writes both, so either one signals the same copy.
                IDataObject iData = Clipboard.GetDataObject();

                if (iData != null && iData.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    var copyDetails = iData.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                    if (copyDetails?.CopiedModelType == CopyModelType.GraphicObject)
                        return true;
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns false only when the container's settings lack a true "CanvasType" and a
        /// top-level clipboard item has type "GroupObject". Group objects nested as children are
        /// not looked at.
        /// </summary>
        private bool CanPasteGroupObject(IPropertyObject container)
        {
            //Exception: GroupObject can copy/paste in canvas graphic
            var settingDictionary = container.GetSettings();
            // A missing key leaves isCommonCanvas false, so a container without this setting is
            // treated as not a common canvas.
            settingDictionary.TryGetValue("CanvasType", out bool isCommonCanvas);
            if (!isCommonCanvas)
            {
                var clipboardData = GetClipboardData();
                if (clipboardData != null)
                {
                    if (clipboardData.Any(x => x["Type"] as string == "GroupObject"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True when the object's parent model has base type "Screen" and is not a "MasterScreen".
        /// Objects with no parent or no parent model count as not root.
        /// </summary>
        private bool IsRootLayoutObject(IGraphicObjectViewModel obj)
        {
            IPropertyObject parentModel = obj?.Parent?.Model;
            if (parentModel == null)
                return false;

            return parentModel.BaseType == "Screen" && parentModel.Type != "MasterScreen";
        }

        /// <summary>
        /// Holds the parent container of the copied objects
        /// </summary>
        private IGraphicObjectViewModel CopySourceParentContainer { get; set; }

        /// <summary>
        /// Compared in SetCopyPasteInfo with the copy a container last pasted, so a fresh copy
        /// resets that container's paste offset counter.
        /// </summary>
        private ICopyInformation LastCopyInformation { get; set; }

        #region methods

        #region copy paste

        /// <summary>
        /// Produces a CopyInformation whose ClipboardData holds one dictionary per selected object.
        /// Its project detail is stored under a second key so that CanPaste can test the type
        /// without reading the full data.
        /// </summary>
        public void Copy()
        {
            // Sorting by index in the model parent keeps the pasted objects in the same stacking
            // order as the source. Every selected model needs a non-null Parent here.
            var objectsToCopy = screenOperation.ScreenInformation.SelectedObjects.OrderBy(x => x.Model.Parent.PropertyObjects.IndexOf(x.Model)).ToList();
            int count = objectsToCopy.Count();
            if (count == 0)
                return;

            var copyDetails = new CopyInformation();
            copyDetails.CopyProjectDetail.CopiedModelType = CopyModelType.GraphicObject;
            copyDetails.CopyPasteAction = CopyPasteActionType.Copy;
            copyDetails.CopyProjectDetail.CanPasteAcrossApplication = true;
            List<IDictionary<string, object>> clipboardData = new List<IDictionary<string, object>>();
            int progress = 1;
            foreach (IGraphicObjectViewModel viewModel in objectsToCopy)
            {
                // Reports progress after each object. For example, four objects publish 25, 50, 75
                // and 100.
                double percent = progress / (double)count * 100;
                progress++;
                PublishValueUpdatedEvent((int)percent);
                clipboardData.Add(CopyPropertyObjectWithCopyPasteInfo(viewModel));
            }
            copyDetails.ClipboardData = clipboardData;

            DataObject dataObject = new DataObject();
            if (dataObject != null)
            {
                dataObject.SetData(typeof(ICopyProjectInformation), copyDetails.CopyProjectDetail);
                dataObject.SetData(typeof(CopyInformation), copyDetails);
                Clipboard.SetDataObject(dataObject, true);
            }

            this.LastCopyInformation = copyDetails;
            // This uses the parent of the first object in the unsorted selection. SetCopyPasteInfo
            // compares it with the target container.
            this.CopySourceParentContainer = screenOperation.ScreenInformation.SelectedObjects.First().Parent;
        }

        public void Cut() { }

        /// <summary>
        /// The order matters. Paste info must be set on the target container before positioning,
        /// and positioning uses that info and then raises its CopyCount. The undo command and
        /// selection come last.
        /// </summary>
        public void Paste()
        {
            var clipboardData = GetClipboardData();
            if (clipboardData == null)
                return;

            if (!(screenOperation.ScreenInformation.ActiveContainer is ContainerViewModel container))
                return;

            SetCopyPasteInfo(container);

            // Null here means the object limit check failed; the limit handling has already run in
            // CanAddObjects.
            var pasteds = PasteImpl(clipboardData);
            if (pasteds == null || pasteds.Count == 0)
                return;

            SetPasteObjectsPosition(pasteds, clipboardData);
            PerformEndPaste(pasteds, container);
        }

        #endregion

        #region duplicate

        /// <summary>
        /// Duplicate adds one rule to CanCopy: no selected object may sit directly inside a group
        /// object.
        /// </summary>
        public bool CanDuplicate => CanCopy && !screenOperation.ScreenInformation.SelectedObjects.Any(x => x.Parent != null && x.Parent.IsGroupObject);
        /// <summary>
        /// Every exit path, including the early returns, reaches the finally block that ends the
        /// progress bar. Any exception, including the argument checks below, is shown as a
        /// localized "duplicate failed" error message.
        /// </summary>
        public void Duplicate(object duplicateInfo)
        {
            try
            {
                StartProgressBar();
                if (duplicateInfo == null)
                {
                    throw new ArgumentNullException(nameof(duplicateInfo));
                }
                // A non-null argument of the wrong type is reported with the same
                // ArgumentNullException as a null one.
                var dupInfo = duplicateInfo as IScreenObjectDuplicateWizardViewModel;
                if (dupInfo == null)
                {
                    throw new ArgumentNullException(nameof(duplicateInfo));
                }

                if (!(screenOperation.ScreenInformation.ActiveContainer is ContainerViewModel container))
                    return;
                var objectPositionInfo = dupInfo.GraphicObjectDuplicateViewModel.ObjectPositionInfo;
                // GetActualDuplicateCount gives how many copies to create; zero or less stops
                // here.
                int duplicateCount = objectPositionInfo.GetActualDuplicateCount();

                if (duplicateCount < 1)
                    return;

                if (screenOperation.ScreenInformation.SelectedObjects.Count == 0)
                    return;

                // If the active container is itself part of the selection, its copies go into its
                // parent container. If that parent is not a ContainerViewModel, the container
                // stays the target.
                if (screenOperation.ScreenInformation.SelectedObjects.Contains(container))
                {
                    // If the container itself is selected, it is duplicated into its parent container
                    if (container.Parent is ContainerViewModel parent)
                    {
                        container = parent;
                    }
                }
                var selection = screenOperation.ScreenInformation.SelectedObjects.OrderBy(x => x.Model.Parent.PropertyObjects.IndexOf(x.Model));
                // Unlike Paste, this builds the dictionaries directly and never touches the
                // clipboard. Building them also updates the grid extent in objectPositionInfo.
                var clipboardData = CreateCopyInformation(objectPositionInfo, selection, screenOperation.ScreenInformation.SelectedObjects.Count);
                var duplicatedObjects = DuplicateImpl(clipboardData, objectPositionInfo, container, duplicateCount, dupInfo);
                if (duplicatedObjects == null || duplicatedObjects.Count == 0)
                    return;

                PerformEndPaste(duplicatedObjects, container, false);

            }
            catch (Exception)
            {
                var caption = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "TXT_DUPLICATE");
                var content = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "DUPLICATE_FAILED");
                _progressBarService?.EndProgress();
                _messageBoxService.ShowMessage(content, caption, MessageType.Error, DialogButtons.Ok, DefaultMessageActionButton.IsOkButton);
            }
            finally
            {
                _progressBarService?.EndProgress();
            }
        }
        /// <summary>
        /// Starts the progress bar with a localized caption and message; the meaning of the last
        /// argument is set by the progress service.
        /// </summary>
        private void StartProgressBar()
        {
            var caption = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "TXT_DUPLICATE");
            var content = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "TXT_DUPLICATE_PROGRESS");
            _progressBarService?.StartProgress(caption, content, true);
        }

        /// <summary>
        /// Walks the dictionaries recursively through their "Children" entries and counts every
        /// dictionary once in objectCount, nested ones included. It also counts popup and file
        /// manager types. For example, one group holding two children, one of them a popup, gives
        /// objectCount 3 and popupCount 1.
        /// </summary>
        public void GetCountOf(IEnumerable<object> copiedObject, ref int objectCount, ref int popupCount, ref int fileManagerCount)
        {
            foreach (var control in copiedObject)
            {
                var controlData = control as IDictionary<string, object>;
                IEnumerable<object> children;

                if (controlData.TryGetValue("Type", out string type))
                {
                    if (dataAccessService.ScreenApplicationLimit.IsPopup(type))
                    {
                        popupCount++;
                    }
                }
                if (controlData.TryGetValue("Children", out children))
                {
                    GetCountOf(children, ref objectCount, ref popupCount, ref fileManagerCount);
                }
                if (controlData.TryGetValue("Type", out type))
                {
                    if (dataAccessService.ScreenApplicationLimit.IsFileManagerType(type))
                    {
                        fileManagerCount++;
                    }
                }
                objectCount++;
            }
        }
        #endregion

        #region methods implementation

        /// <summary>
        /// The event aggregator and the event are both null-guarded, so progress is quietly skipped
        /// when the constructor had no container.
        /// </summary>
        private void PublishValueUpdatedEvent(int progress)
        {
            var copyPasteProgressValueUpdated = eventAggregator?.GetEvent<CopyPasteProgressValueUpdated>();
            copyPasteProgressValueUpdated?.Publish(progress);
        }

        /// <summary>
        /// Makes sure the container's paste info belongs to the current copy. When the copy
        /// changes, a new info object replaces the old one, with CopyCount set to 1 if the target
        /// is the copy's source parent and left at its default otherwise.
        /// </summary>
        private void SetCopyPasteInfo(ContainerViewModel container)
        {
            ICopyInformation lastCopyInformation = this.LastCopyInformation;
            // A different or null LastCopyInformation means a new copy since this container last
            // pasted, so any earlier paste count is discarded.
            if (container.CopyPasteInfo?.LastUsedCopyInformation != lastCopyInformation)
            {
                container.CopyPasteInfo = null;
            }

            if (container.CopyPasteInfo == null)
            {
                var copyPasteInfo = new CopyPastePositionInfo();
                if (this.CopySourceParentContainer == container)
                {
                    copyPasteInfo.CopyCount = 1;
                }
                copyPasteInfo.LastUsedCopyInformation = lastCopyInformation;
                container.CopyPasteInfo = copyPasteInfo;
            }
        }

        /// <summary>
        /// Returns null when the clipboard has no CopyInformation, when the copied model type is
        /// not GraphicObject, or when ClipboardData is not a List of dictionaries.
        /// </summary>
        private List<IDictionary<string, object>> GetClipboardData()
        {
            List<IDictionary<string, object>> clipboardData = null;
            IDataObject iData = Clipboard.GetDataObject();
            if (iData != null && iData.GetDataPresent(typeof(CopyInformation)))
            {
                var copyDetails = iData.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                if (copyDetails?.CopyProjectDetail?.CopiedModelType == CopyModelType.GraphicObject)
                {
                    clipboardData = copyDetails.ClipboardData as List<IDictionary<string, object>>;
                    // Records whether the copy came from this process by comparing the stored
                    // application ID with the current process ID.
                    this.isSameProcess = copyDetails.CopyProjectDetail?.ApplicationID == Process.GetCurrentProcess().Id;
                }
            }
            return clipboardData;
        }

        /// <summary>
        /// On any limit result other than None, the progress bar ends before the limit info is
        /// created, and the caller is told to abort.
        /// </summary>
        private bool CanAddObjects(IEnumerable<IDictionary<string, object>> clipboardData, IScreen screen)
        {
            int objectCount = 0;
            int popupCount = 0;
            int fileManagerCount = 0;
            GetCountOf(clipboardData, ref objectCount, ref popupCount, ref fileManagerCount);

            var result = dataAccessService.ScreenApplicationLimit.CanAddObject(objectCount, popupCount, screen, fileManagerCount);
            if (result != ScreenObjectLimitResult.None)
            {
                _progressBarService?.EndProgress();
                dataAccessService.ScreenApplicationLimit.CreateScreenObjectMaxInfo(result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates one model per clipboard dictionary in clipboard order, publishing progress from
        /// 100/n up to 100. The whole paste is refused if the limit check fails.
        /// </summary>
        private ObservableCollection<IPropertyObject> PasteImpl(List<IDictionary<string, object>> clipboardData)
        {
            int progress = 1;

            IScreen screen = screenOperation.ScreenInformation.SelectedScreenViewModel.Screen;

            if (!CanAddObjects(clipboardData, screen))
                return null;

            var pasteds = new ObservableCollection<IPropertyObject>();
            foreach (var item in clipboardData)
            {
                double percent = progress++ / (double)clipboardData.Count * 100;
                PublishValueUpdatedEvent((int)percent);
                // CreateObject is called with duplicate number 1, so each clipboard dictionary
                // gains "PanelId" and "ScreenDesignItemType" entries for the current screen.
                pasteds.Add(CreateObject(item, screen));
            }

            return pasteds;
        }

        /// <summary>
        /// Loops over copy numbers on the outside and clipboard items on the inside, so two items A
        /// and B with three copies give A1, B1, A2, B2, A3, B3. Each object is positioned as soon
        /// as it is created.
        /// </summary>
        private ObservableCollection<IPropertyObject> DuplicateImpl
            (IList<IDictionary<string, object>> clipboardData,
            Dialogs.ObjectPositionInfo objectDuplicateInfo,
            ContainerViewModel container,
            int duplicateCount,
            IScreenObjectDuplicateWizardViewModel wizardInfo)
        {
            var selectedScreen = screenOperation.ScreenInformation.SelectedScreenViewModel.Screen;
            List<IPropertyObject> pasteds = new List<IPropertyObject>(clipboardData.Count * duplicateCount);
            var variablesCreated = new List<IVariable>();

            for (int duplicateNum = 1; duplicateNum <= duplicateCount; duplicateNum++)
            {
                foreach (var item in clipboardData)
                {
                    var createdObject = CreateObject(item, selectedScreen, duplicateNum, wizardInfo.GraphicObjectDuplicateViewModel.BindingInfo, wizardInfo.DuplicateDeviceAddressViewModel?.Variables, variablesCreated);
                    pasteds.Add(createdObject);
                    SetDuplicateObjectsPosition(createdObject, item, objectDuplicateInfo, container, duplicateNum);
                }

                // Progress moves once per finished round. For example, three copies report 33, 66
                // and 100.
                int percent = (int)(((double)(duplicateNum)) / duplicateCount * 100);
                _progressBarService?.ChangeProgress(percent);
            }

            // Variables created while rebinding are synchronized, then announced in one event; the
            // universe item count update follows only when at least one was made.
            if (variablesCreated.Count > 0)
            {
                variablesCreated.ForEach(x => VariableHelper.Flatten(x).Synchronize());
                eventAggregator.GetEvent<VariableAddedFromSelectorEvent>().Publish(variablesCreated);
                eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
            }
            return new ObservableCollection<IPropertyObject>(pasteds);
        }

        /// <summary>
        /// Builds one copy dictionary per selected object, in selection order. While doing so it
        /// fills the grid extent of the selection into objectPositionInfo, using the first object
        /// to seed the minimum row and column.
        /// </summary>
        private List<IDictionary<string, object>> CreateCopyInformation(
            Dialogs.ObjectPositionInfo objectPositionInfo,
            IEnumerable<IGraphicObjectViewModel> selection, int initialCapacity)
        {
            var result = new List<IDictionary<string, object>>(initialCapacity);
            bool isFirst = true;
            int minRow = 0, minColumn = 0;
            foreach (var selected in selection)
            {
                var data = CopyPropertyObjectWithCopyPasteInfo(selected);

                // When descriptions are not to be duplicated, an existing description is blanked
                // rather than removed.
                if (!objectPositionInfo.ShouldDuplicateDescription && data.ContainsKey("Description"))
                {
                    data["Description"] = string.Empty;
                }

                SetGridSelectedArea(selected, objectPositionInfo, isFirst, ref minRow, ref minColumn);
                isFirst = false;

                result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// For grid containers, this tracks how many columns and rows the selection spans, measured
        /// from its top-left cell. For example, an object at column 2 with span 3 and minimum
        /// column 2 gives a width of 3. The minimum is updated as objects are visited, and the
        /// extent gathered so far grows by the amount the minimum moves.
        /// </summary>
        private void SetGridSelectedArea(IGraphicObjectViewModel selected, Dialogs.ObjectPositionInfo objectPositionInfo, bool isFirst, ref int minRow, ref int minColumn)
        {
            if (objectPositionInfo.ContainerType == ContainerTypes.Grid)
            {
                object rowObj = selected.Properties["Location;Row"];
                object columnObj = selected.Properties["Location;Column"];
                object columnSpanObj = selected.Properties["Location;ColumnSpan"];
                object rowSpanObj = selected.Properties["Location;RowSpan"];
                if (rowObj is int row &&
                    columnObj is int column &&
                    columnSpanObj is int columnSpan &&
                    rowSpanObj is int rowSpan)
                {
                    // All four location values must be ints, or this object is left out of the
                    // extent.
                    if (isFirst)
                    {
                        minRow = row;
                        minColumn = column;
                    }
                    else
                    {
                        // When a new object lies above or left of the current minimum, the extent
                        // already gathered is pushed out by the difference. For example, an extent
                        // of 1 from an object at row 3 becomes 3 when an object at row 1 arrives,
                        // covering rows 1 to 3.
                        if (row < minRow)
                            objectPositionInfo.LastYPosition += minRow - row;
                        if (column < minColumn)
                            objectPositionInfo.LastXPosition += minColumn - column;
                        minRow = Math.Min(minRow, row);
                        minColumn = Math.Min(minColumn, column);
                    }

                    // The extent is the largest far edge relative to the minimum. It never
                    // shrinks, because Max keeps any larger earlier value.
                    objectPositionInfo.LastXPosition = Math.Max(objectPositionInfo.LastXPosition, column + columnSpan - minColumn);
                    objectPositionInfo.LastYPosition = Math.Max(objectPositionInfo.LastYPosition, row + rowSpan - minRow);
                }
            }
        }

        /// <summary>
        /// Pairs each pasted object with the clipboard dictionary it was built from. It exposes
        /// that dictionary through PastedObjectData while the container places the object, then
        /// clears it.
        /// </summary>
        private void SetPasteObjectsPosition(ObservableCollection<IPropertyObject> pasteds, IEnumerable<IDictionary<string, object>> clipboardData)
        {
            if (!(screenOperation.ScreenInformation.ActiveContainer is ContainerViewModel container))
                return;

            if (container.CopyPasteInfo == null)
                return;

            var pastedTuples = pasteds.Zip(clipboardData, (obj, data) => new { obj, data });
            foreach (var pastedPair in pastedTuples)
            {
                container.CopyPasteInfo.PastedObjectData = pastedPair.data;
                container.SetPasteObjectLocation(pastedPair.obj, container.CopyPasteInfo);
            }
            // CopyCount goes up once per paste, not once per object, so repeated pastes of the
            // same copy into one container see an increasing count.
            container.CopyPasteInfo.CopyCount++;
            container.CopyPasteInfo.PastedObjectData = null;
        }

        /// <summary>
        /// Places one duplicated object using the position that the wizard info gives for this copy
        /// number. Items with no CopyPasteInfo dictionary are left where the factory put them.
        /// </summary>
        private void SetDuplicateObjectsPosition(IPropertyObject po, IDictionary<string, object> item, Dialogs.ObjectPositionInfo objectDuplicateInfo, ContainerViewModel container, int currentDuplicate)
        {
            if (item["CopyPasteInfo"] is Dictionary<string, object> copyPasteInfo)
            {
                var duplicatePositionInfo = objectDuplicateInfo.GetNewPositionInfo(currentDuplicate);
                duplicatePositionInfo.ParentBaseType = copyPasteInfo["ParentBaseType"].ToString();
                container.SetDuplicateObjectLocation(po, duplicatePositionInfo);
            }
        }

        /// <summary>
        /// Returns null when the data has no string "Type"; otherwise the factory builds the model
        /// from the whole dictionary.
        /// </summary>
        private static IPropertyObject CreatePropertyObject(IDictionary<string, object> data, IGraphicObjectModelFactory factory)
        {
            if (!data.TryGetValue("Type", out string type))
                return null;

            return factory.CreateModelFromData(type, data);
        }

        /// <summary>
        /// Rewrites one bound property for a given copy number. The key
        /// "objectName.propertyFullName" is matched against the target names of each selected
        /// binding info that has a source and an increment. The increment turns the copy number
        /// into a dynamic part, and a new binding of the same type is built from it.
        /// </summary>
        private void UpdateBindingsOnDuplicate(
                IList<IGraphicObjectBindingInfo> bindingInfo,
                int duplicateNumber,
                IProperty bindedProperty,
                string objectName,
                IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo,
                IList<IVariable> createdVariables)
        {
            var fullPropertyName = bindedProperty.FullNameOf();
            fullPropertyName = objectName + "." + fullPropertyName;

            foreach (var info in bindingInfo.Where(x => x.IsSelected))
            {
                // Several matching infos each rewrite the property in turn; every later one starts
                // from the binding the previous one set.
                if (info.TargetPropertyNames.Contains(fullPropertyName) && info.BindingSource != null && info.Increment != null)
                {
                    var dynamicPartValue = info.Increment.NextString((uint)duplicateNumber);
                    var existingBinding = (IBinding)bindedProperty.Value;
                    var bindingDictionary = BindingHelper.GetBindingDictionary(existingBinding.Type, dynamicPartValue, existingBinding, _targetService, true);
                    bindedProperty.Value = _targetService.BindingService.Create(existingBinding.Type, bindingDictionary);

                    // For variable bindings a matching variable is also created. It is collected
                    // for the single synchronization in DuplicateImpl, given an ID, and its device
                    // address is derived from the root of the source variable and the copy number.
                    if (existingBinding.Type == "Variable")
                    {
                        var createdVariable = _targetService.VariableService.CreateVariableFromBindSource(info.BindingSource, dynamicPartValue, null);
                        if (createdVariable != null)
                        {
                            createdVariables.Add(createdVariable);
                            _targetService.VariableService.GenerateId(createdVariable.FolderId, createdVariable);
                            var rootVariable = _targetService.VariableService.FindByName(info.SourceVariableName);
                            rootVariable = rootVariable.GetRootParent();
                            dynamicPartValue = dynamicPartValue.TrimProperty();
                            _targetService.VariableService.UpdateAddressForNewVariable(createdVariable, deviceAddressInfo, duplicateNumber, rootVariable.FullName, dynamicPartValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes each bindable property whose value is an IBinding to the callback; objects with
        /// no properties are skipped.
        /// </summary>
        private void UpdateBindingInfoForDuplicate(IPropertyObject po, Action<IProperty> newBindingCallback)
        {
            if (po.Properties?.Count > 0)
            {
                foreach (var p in po.EnumerateProperties().OfType<IBindableProperty>().Where(p => p.Value is IBinding))
                {
                    newBindingCallback(p);
                }
            }
        }

        /// <summary>
        /// Builds a model from one dictionary, gives it a suggested unique name when the screen
        /// offers naming, and makes it movable and removable. For duplicates it rewrites bindings
        /// on the object and all its descendants; for plain paste the screen updates the binding
        /// info instead.
        /// </summary>
        private IPropertyObject CreateObject(IDictionary<string, object> item, IScreen screen, int duplicateNumber = 1, IList<IGraphicObjectBindingInfo> bindingInfo = null, IList<IDuplicateDeviceAddressItemViewModel> deviceAddressInfo = null, IList<IVariable> createdVariables = null)
        {
            var nameService = screenOperation.ScreenInformation.SelectedScreenViewModel.Screen as INamingService;

            var sourceData = item;
            // Panel info is added only for copy number 1, so the dictionary reused across
            // duplicate rounds gains its keys just once.
            if (duplicateNumber == 1)
            {
                sourceData = AddPanelInfo(item, screen.Id, screen.Type);
            }

            var po = CreatePropertyObject(sourceData, screenOperation.FactoryAggregator.GraphicObjectModelFactory);
            // The name suggestion uses the content object type on "Content" screens and the screen
            // object type elsewhere.
            var graphicTypes = screen.Type == "Content"
                            ? CopyModelType.ContentObject
                            : CopyModelType.ScreenObject;
            var enumPorpertyObject = po.DescendantsAndSelf();
            // The first name is read before the rename on the next line. Binding target names come
            // from the source objects, so the first enumerated object must be matched under its
            // old name.
            var baseName = enumPorpertyObject.FirstOrDefault().Name;
            po.Name = nameService == null ? po.Name : nameService.GetSuggestedName(po.Name, graphicTypes);

            SetSystemProperties(sourceData, po);
            if (bindingInfo != null && duplicateNumber > 0)
            {
                int i = 0;


                // The first enumerated object uses the saved name, and later ones use their
                // current names.
                foreach (var pob in enumPorpertyObject)
                {
                    i++;
                    string objectName;
                    if (i == 1)
                    {
                        objectName = baseName;
                    }
                    else
                    {
                        objectName = pob.Name;
                    }

                    UpdateBindingInfoForDuplicate(pob, property =>
                    {
                        UpdateBindingsOnDuplicate(bindingInfo, duplicateNumber, property, objectName, deviceAddressInfo, createdVariables);
                    });
                }
            }
            else
            {
                screen.UpdatePropertyBindingInfo(po, null);
            }

            return po;
        }

        /// <summary>
        /// Adds the screen ID and type only when the ID is positive and the type is non-empty;
        /// otherwise the dictionary is returned unchanged.
        /// </summary>
        private IDictionary<string, object> AddPanelInfo(IDictionary<string, object> item, int? id, string type)
        {
            if (item != null && id > 0 && !string.IsNullOrEmpty(type))
            {
                item.Add("PanelId", id);
                item.Add("ScreenDesignItemType", type);
            }
            return item;
        }

        /// <summary>
        /// Adds the parent's base type and the object's current left, top, actual width and actual
        /// height to the save dictionary. SetSystemProperties and duplicate positioning read them
        /// later. The object must have a parent with a model.
        /// </summary>
        private IDictionary<string, object> CopyPropertyObjectWithCopyPasteInfo(IGraphicObjectViewModel obj)
        {
            IDictionary<string, object> copyDictionary = obj.GetSaveDictionary();
            var copyInfo = new Dictionary<string, object>
            {
                {"ParentBaseType",obj.Parent.Model.BaseType },
                {"Left",obj.x },
                {"Top",obj.y },
                {"Width",obj.ActualWidth },
                {"Height",obj.ActualHeight },
            };
            copyDictionary.Add("CopyPasteInfo", copyInfo);
            return copyDictionary;
        }

        /// <summary>
        /// A copied object that was not movable gets explicit Width and Height from the copied
        /// actual size when the model lacks them. This matters because every pasted object is then
        /// made movable and removable.
        /// </summary>
        private void SetSystemProperties(IDictionary<string, object> data, IPropertyObject obj)
        {
            if (!(obj is ISystemProperties sysObject))
                return;

            // Dictionaries from CopyPropertyObjectWithCopyPasteInfo always carry this key; the
            // indexer would fail on data without it.
            var copyInfo = data["CopyPasteInfo"] as IDictionary<string, object>;

            if (!sysObject.IsMovable && copyInfo != null)
            {
                if (obj.Properties["Width"] == null)
                {
                    // A missing size in the copy info falls back to 0.
                    obj.Properties["Width"] = PropertyHelper.GetPropertyValue(copyInfo.GetInt("Width", 0), "Int");
                }
                if (obj.Properties["Height"] == null)
                {
                    obj.Properties["Height"] = PropertyHelper.GetPropertyValue(copyInfo.GetInt("Height", 0), "Int");
                }
            }
            sysObject.IsMovable = true;
            sysObject.IsRemovable = true;
        }

        #endregion

        #region graphic object paste

        /// <summary>
        /// Several objects get a plural undo label. A single object gets the singular label
        /// followed by its name, in paste or duplicate wording.
        /// </summary>
        private static string GetCommandDescription(IList<IPropertyObject> pastedObjects, bool isPasteCommand)
        {
            string description;
            if (isPasteCommand)
            {
                description = pastedObjects.Count > 1
                    ? LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.Unstack_PasteObjects)
                    : LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.Unstack_PastePanel) + " " + pastedObjects[0]?.Name;
            }
            else
            {
                description = pastedObjects.Count > 1
                    ? LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.UnstackDuplicateObjects)
                    : LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.UnstackDuplicate) + " " + pastedObjects[0]?.Name;
            }
            return description;
        }

        /// <summary>
        /// Clears the screen's cached existing names so that UpdateNamesIfDuplicated checks against
        /// fresh names. Then it pushes one undo command covering all new objects and replaces the
        /// selection with them before synchronizing.
        /// </summary>
        private void PerformEndPaste(ObservableCollection<IPropertyObject> pastedObjects, ContainerViewModel container, bool isPasteCommand = true)
        {
            screenOperation.ScreenInformation.SelectedScreenViewModel.Screen.ExistingObjectNames.Clear();
            screenOperation.ScreenInformation.SelectedScreenViewModel.UpdateNamesIfDuplicated(pastedObjects);

            ExtendedPasteCommand pasteCommand = new ExtendedPasteCommand(pastedObjects, container.Model, this.focusManager);
            pasteCommand.Description = GetCommandDescription(pastedObjects, isPasteCommand);

            this.screenOperation.CommandGroup.UndoGroup.Push(pasteCommand, false, true);

            this.screenOperation.ScreenInformation.UnselectAllObjects();

            this.screenOperation.ScreenInformation.SelectObject(pastedObjects);

            pastedObjects.Synchronize();
        }


        #endregion

        #endregion
    }
}
