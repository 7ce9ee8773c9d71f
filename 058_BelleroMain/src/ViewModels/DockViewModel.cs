/*
 * Manages the docked workspace as a Caliburn.Micro conductor with one active document view model,
 * and tracks docked tools and Prism region views beside the documents. Add, remove and lookup
 * calls keep the Documents and Tools collections and the region dictionary in step. Adding a view
 * ends in SetActive, which also updates the application's current editor. Docking-manager
 * callbacks feed user activations and closes back into the same paths. A shared flag makes
 * OnActiveContentChanged ignore activations while this class is changing the collections itself.
 * Object-modified, language-change and project-close events are passed on to the hosted view
 * models.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.BindingManagement;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Interfaces;
using Caliburn.Micro;

using Domain.Core.Common;

using Microsoft.Xaml.Behaviors;

using Prism.Regions;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using WPFLocalizeExtension.Engine;

using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Bellero.Main.ViewModels
{
    public class DockViewModel : Conductor<DocumentViewModelBase>.Collection.OneActive,
        IViewManager
    {
        /// <summary>
        /// Set while this class adds, removes or promotes views, so OnActiveContentChanged does not
        /// run SetActive again for active-content changes it causes itself.
        /// </summary>
        private bool _isDocumentBeingAddedOrRemoved;
        private readonly IRegionManager _regionManager;
        private readonly IApplicationContext _appContext;
        private PreviewTabBehavior _previewTabBehavior;
        private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;

        #region Fields

        /// <summary>
        /// Region views keyed by composition key. The first ViewInfo registered for a key is kept
        /// until it is removed by RemoveViewInRegion.
        /// </summary>
        private readonly Dictionary<RegionViewCompositionKey, ViewInfo> _viewsInRegion;

        private readonly IEventManager _eventManager;

        #endregion

        /// <summary>
        /// Raised after a document leaves Documents and before any disposal in RemoveDocumentAsync.
        /// </summary>
        public event EventHandler DocumentRemoved;

        /// <summary>
        /// Two event managers are used: the one from the UI provider publishes active-content
        /// changes, and the domain service's one is subscribed for object modifications. If the
        /// domain service cannot be resolved, no subscription is made.
        /// </summary>
        public DockViewModel([NotNull] Bellero.UI.Shared.Common.IUIServiceProvider uiServiceProvider,
            [NotNull] IRegionManager regionManager)
        {
            if (uiServiceProvider is null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }

            _regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));
            _eventManager = uiServiceProvider.Resolve<IEventManager>();

            _viewsInRegion = new Dictionary<RegionViewCompositionKey, ViewInfo>();

            Tools = new DockComponentCollection();
            Documents = new DockComponentCollection();

            // Raised so that bindings created before construction pick up the new collection
            // instances.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Tools)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Documents)));


            var domainService = uiServiceProvider.Resolve<IDomainServiceProvider>();
            var eventManagerApi = domainService?.GetService<IEventManager>();
            _appContext = uiServiceProvider.Resolve<IApplicationContext>();

            eventManagerApi?.Subscribe<ObjectModifiedEventArgs>(OnObjectModified);

            _bindingSelectorDialogManager = uiServiceProvider.Resolve<IBindingSelectorDialogManager>();


            // Removing the handler before adding it keeps this instance's handler registered only
            // once on the shared LocalizeDictionary.
            LocalizeDictionary.Instance.PropertyChanged -= OnApplicationLanguageChanged;
            LocalizeDictionary.Instance.PropertyChanged += OnApplicationLanguageChanged;
        }

        /// <summary>
        /// Must be assigned before AddDocumentToDock or MakePreviewTabPermanent runs, because they
        /// use the field without a null check. ClearViews and RemoveDocumentAsync tolerate null.
        /// </summary>
        public PreviewTabBehavior PreviewTabBehavior
        {
            get
            {
                return _previewTabBehavior;
            }
            set
            {
                _previewTabBehavior = value;
                NotifyOfPropertyChange(() => PreviewTabBehavior);
            }
        }

        #region Public Properties

        public DockComponentCollection Documents
        {
            get;
            private set;
        }

        /// <summary>
        /// Exposes the same collection instance as Documents through the IViewManager interface, so
        /// changes made through either view are shared.
        /// </summary>
        IList<ViewInfo> IViewManager.Documents
        {
            get
            {
                return Documents;
            }
        }

        public DockComponentCollection Tools
        {
            get;
        }

        #endregion

        #region Public Metods

        /// <summary>
        /// An existing tool with the same composition key is reused, so the incoming ViewInfo is
        /// dropped and the stored one is activated instead.
        /// </summary>
        public async void AddToolToDock(ViewInfo toolViewInfo, bool userActivated = false)
        {
            if (toolViewInfo == null) return;

            _isDocumentBeingAddedOrRemoved = true;

            var viewInfo = toolViewInfo;
            var isExistingTool = Tools.TryGetValue(viewInfo.ViewCompositionKey, out var toolInStore);
            if (!isExistingTool)
            {
                toolInStore = viewInfo;
                Tools.Add(toolViewInfo);
            }

            await SetActive(toolInStore.StoreInfo, toolInStore.ViewModel, userActivated).ConfigureAwait(true);
            _isDocumentBeingAddedOrRemoved = false;

        }

        /// <summary>
        /// Replaces the single preview tab when needed, then adds the document if its key is not
        /// docked yet and activates it. The activate flag is passed to SetActive as its
        /// user-activation argument.
        /// </summary>
        public async void AddDocumentToDock(ViewInfo documentViewInfo, bool inPreviewMode, bool activate, NavigationObjectIdentifier navigationParameter = null)
        {
            try
            {
                _isDocumentBeingAddedOrRemoved = true;
                var preViewTabToBeDisposed = false;

                DocumentViewInfo existingMatchingPreviewTab = null;

                // First case: a new document opened in preview while a different preview tab
                // exists. The old preview is replaced and disposed. Second case: the document is
                // itself in preview, for example when it is reopened permanently. Its preview tab
                // is removed without disposal so a fresh entry can be added below.
                if (inPreviewMode && _previewTabBehavior.GetAllPreviewViewInfo().Any() &&
                    !IsCurrentDocumentAlreadyInPreview(documentViewInfo, out DocumentViewInfo preTablinPreview) &&
                    Documents.SingleOrDefault(document => document.ViewCompositionKey == documentViewInfo.ViewCompositionKey) == null)
                {
                    preViewTabToBeDisposed = true;
                    existingMatchingPreviewTab = _previewTabBehavior.GetPreviewViewInfo();
                }
                else if (_previewTabBehavior.GetAllPreviewViewInfo().Any() &&
                         IsCurrentDocumentAlreadyInPreview(documentViewInfo, out DocumentViewInfo tabInPreview))
                {
                    existingMatchingPreviewTab = tabInPreview;
                }

                if (existingMatchingPreviewTab != null)
                {
                    // A replaced preview whose view model reports it cannot close, such as one
                    // with unsaved data, is kept as a permanent tab rather than discarded.
                    if (existingMatchingPreviewTab.ViewModel is ICanCloseDocument preTabVmHasDirtyData &&
                        (!preTabVmHasDirtyData.CanClose) && preViewTabToBeDisposed)
                    {
                        _previewTabBehavior.MakePermanent(existingMatchingPreviewTab);
                    }
                    else
                    {
                        await RemoveExistingPreview(existingMatchingPreviewTab, preViewTabToBeDisposed).ConfigureAwait(true);
                    }
                }

                // After a preview is removed, its key is no longer in Documents, so a new
                // DocumentViewInfo with the requested preview mode takes its place.
                var isExistingDocument = Documents.TryGetValue(documentViewInfo.ViewCompositionKey, out var documentInDock);
                if (!isExistingDocument)
                {
                    documentInDock = new DocumentViewInfo(documentViewInfo)
                    {
                        IsPreviewDocument = inPreviewMode,
                        StoreInfo = documentViewInfo.StoreInfo
                    };
                    Documents.Add(documentInDock);
                }

                await SetActive(documentInDock.StoreInfo, documentInDock.ViewModel, activate).ConfigureAwait(true);
            }
            finally
            {
                _isDocumentBeingAddedOrRemoved = false;
            }
        }
        /// <summary>
        /// Matches on composition key only, so a preview tab for the same object counts as a match
        /// even when it is a different ViewInfo instance.
        /// </summary>
        private bool IsCurrentDocumentAlreadyInPreview(ViewInfo documentViewInfo, out DocumentViewInfo matchingPreViewTab)
        {
            matchingPreViewTab =
                _previewTabBehavior.GetAllPreviewViewInfo()
                    .FirstOrDefault(currentDocumentViewInfo => currentDocumentViewInfo.ViewCompositionKey == documentViewInfo.ViewCompositionKey);
            return matchingPreViewTab != null;
        }



        /// <summary>
        /// Does nothing unless the key is a RegionViewCompositionKey and Prism knows the region. A
        /// view is added to the region only if no view of the same runtime type is there.
        /// Navigation then uses the view's ToString() as the target name.
        /// </summary>
        public void AddViewToRegion(ViewInfo regionViewInfo, NavigationObjectIdentifier navigationParameter = null)
        {
            if (!(regionViewInfo.ViewCompositionKey is RegionViewCompositionKey regionViewCompositionKey))
            {
                return;
            }

            if (!_regionManager.Regions.ContainsRegionWithName(regionViewCompositionKey.RegionName))
            {
                return;
            }

            if (!_viewsInRegion.ContainsKey(regionViewCompositionKey))
            {
                _viewsInRegion.Add(regionViewCompositionKey, regionViewInfo);
            }

            if (!_regionManager.Regions[regionViewCompositionKey.RegionName].Views.Any(v => v.GetType() == regionViewInfo.View.GetType()))
            {
                _regionManager.AddToRegion(regionViewCompositionKey.RegionName, regionViewInfo.View);
            }

            _regionManager.RequestNavigate(regionViewCompositionKey.RegionName, regionViewInfo.View.ToString());
        }

        /// <summary>
        /// Searches Tools first, then Documents, then the region views, and returns the first
        /// match. Null means the key is unknown.
        /// </summary>
        public ViewInfo GetViewInfo(ViewCompositionKey viewCompositionKey)
        {
            ViewInfo docInfo;
            if (Tools.TryGetValue(viewCompositionKey, out docInfo))
            {
                return docInfo;
            }

            if (Documents.TryGetValue(viewCompositionKey, out docInfo))
            {
                return docInfo;
            }

            if (viewCompositionKey is RegionViewCompositionKey &&
                _viewsInRegion.TryGetValue(viewCompositionKey as RegionViewCompositionKey, out ViewInfo view))
            {
                return view;
            }

            return null;
        }

        /// <summary>
        /// Fire-and-forget wrapper for callers that do not await, such as the docking manager's
        /// close callback.
        /// </summary>
        public async void RemoveDocument(ViewCompositionKey viewCompositionKey, bool isClosed = true)
        {
            await RemoveDocumentAsync(viewCompositionKey, isClosed).ConfigureAwait(true);
        }

        private async Task RemoveDocumentAsync(ViewCompositionKey viewCompositionKey, bool isClosed)
        {
            if (!Documents.TryGetValue(viewCompositionKey, out ViewInfo documentViewInfo))
            {
                return;
            }

            // Deactivating through the conductor, with close set by isClosed, happens before the
            // entry leaves Documents. A key not found in Documents ends the method earlier without
            // raising DocumentRemoved.
            await base.DeactivateItemAsync(documentViewInfo.ViewModel as DocumentViewModelBase, isClosed);

            Documents.Remove(documentViewInfo);

            // Once the last document is gone, preview tracking is reset so no stale preview entry
            // survives.
            if (!Documents.Any())
            {
                _previewTabBehavior?.Clear();
            }

            DocumentRemoved?.Invoke(this, EventArgs.Empty);

            if (!(documentViewInfo is DocumentViewInfo docViewInfo))
            {
                return;
            }

            DisposeDocumentIfRequired(docViewInfo, isClosed);
        }

        public void RemoveTool(ViewCompositionKey viewCompositionKey)
        {
            if (Tools.TryGetValue(viewCompositionKey, out ViewInfo foundToolViewInfo))
            {
                Tools.Remove(foundToolViewInfo);
            }
        }

        /// <summary>
        /// Disposes only views with a DynamicViewCompositionKey, and only when the document is
        /// closed or was flagged for disposal. The flag is then reset so a later removal of the
        /// same entry does not inherit it.
        /// </summary>
        private static void DisposeDocumentIfRequired(DocumentViewInfo tobeRemovedDocument, bool isClosed)
        {
            if (tobeRemovedDocument == null)
            {
                return;
            }

            if ((tobeRemovedDocument.ToBeDisposedWhileRemoved || isClosed) && (
                tobeRemovedDocument.ViewCompositionKey is DynamicViewCompositionKey))
            {
                ScreenControllerBase.DisposeViewInfo(tobeRemovedDocument);
            }

            tobeRemovedDocument.ToBeDisposedWhileRemoved = false;
        }

        /// <summary>
        /// Used during project close. Deactivates the view model directly instead of going through
        /// the conductor, then disposes dynamic views as if closed.
        /// </summary>
        private static void CloseDocumentOnProjectClosed(DocumentViewInfo tobeRemovedDocument)
        {
            if (tobeRemovedDocument?.ViewModel is DocumentViewModelBase documentViewModel)
            {
                documentViewModel.Deactivate(true);
            }

            DisposeDocumentIfRequired(tobeRemovedDocument, true);
        }

        /// <summary>
        /// Tools are only deactivated with close; they are never disposed here.
        /// </summary>
        private static void CloseToolOnProjectClosed(ViewInfo toolViewInfo)
        {
            if (toolViewInfo?.ViewModel is ToolViewModelBase toolViewModel)
            {
                toolViewModel.Deactivate(true);
            }
        }

        public void RemoveViewInRegion([NotNull] RegionViewCompositionKey regionViewCompositionKey)
        {
            if (regionViewCompositionKey is null)
            {
                throw new ArgumentNullException(nameof(regionViewCompositionKey));
            }

            if (regionViewCompositionKey.ViewKey == "-NA-") //when ViewKey is not known, remove all views from the region.
            {
                RemoveViewInRegion(regionViewCompositionKey.RegionName);
                return;
            }

            // Removes the dictionary entry even when the Prism region no longer exists. The region
            // view is then matched by the runtime type of the stored view, not by instance.
            if (!_viewsInRegion.TryGetValue(regionViewCompositionKey, out ViewInfo foundRegionViewInfo))
            {
                return;
            }

            _ = _viewsInRegion.Remove(regionViewCompositionKey);

            if (!_regionManager.Regions.ContainsRegionWithName(regionViewCompositionKey.RegionName))
            {
                return;
            }

            var viewInRegionRegion = _regionManager.Regions[regionViewCompositionKey.RegionName].Views.FirstOrDefault(
                x => x.GetType() == foundRegionViewInfo.View.GetType());
            if (viewInRegionRegion != null)
            {
                _regionManager.Regions[regionViewCompositionKey.RegionName].Remove(viewInRegionRegion);
            }
        }

        /// <summary>
        /// Collects the keys into a list first, because entries are removed from the dictionary
        /// inside the loop.
        /// </summary>
        public void RemoveViewInRegion(string regionName)
        {
            var relatedRegionViewCompositionKeys = _viewsInRegion.Where(
                x => x.Key is RegionViewCompositionKey && (x.Key.RegionName == regionName)).Select(
                x => x.Key as RegionViewCompositionKey).ToList();

            foreach (var key in relatedRegionViewCompositionKeys)
            {
                var foundRegionViewInfo = _viewsInRegion[key];
                _ = _viewsInRegion.Remove(key);
                if (!_regionManager.Regions.ContainsRegionWithName(regionName))
                {
                    continue;
                }

                var viewInRegionRegion = _regionManager.Regions[regionName].Views.FirstOrDefault(
                    x => x.GetType() == foundRegionViewInfo.View.GetType());
                if (viewInRegionRegion != null)
                {
                    _regionManager.Regions[regionName].Remove(viewInRegionRegion);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the global tools that the current context needs and hides the others. Nothing
        /// changes when no context view model is found.
        /// </summary>
        public void RefreshApplicableTools()
        {
            var activeViewModel = GetViewModelToSetTools();
            if (activeViewModel != null)
            {
                SetApplicableTools(activeViewModel);
            }
        }

        /// <summary>
        /// With no documents open but tools docked, the context is the first explorer tool. It is
        /// used only if it is visible and implements IRequiresGlobalTools, otherwise null is
        /// returned. In every other case the conductor's active item is used.
        /// </summary>
        private IRequiresGlobalTools GetViewModelToSetTools()
        {
            if (Documents != null && Documents.Count == 0)
            {
                if (Tools != null && Tools.Count != 0)
                {
                    var foundVisibleExplorer = Tools.Select(item => item.ViewModel).OfType<ExplorerItemViewModelManagerBase>()
                        .FirstOrDefault();
                    if (foundVisibleExplorer == null || !foundVisibleExplorer.IsVisible)
                    {
                        return null;
                    }

                    return foundVisibleExplorer as IRequiresGlobalTools;
                }
            }

            return ActiveItem;
        }

        /// <summary>
        /// Pending property edits are committed before activation so the outgoing view keeps them.
        /// Documents are always selected and activated through the conductor. The current editor
        /// changes only for user activations that target a different view model.
        /// </summary>
        internal async Task SetActive(StoreInfo stroreInfo, object viewModel, bool userActivated = false)
        {
            PropertyChangeCommitHelper.CommitChanges();
            if (viewModel is DocumentViewModelBase documentViewModel)
            {
                documentViewModel.IsActive = true;
                documentViewModel.IsSelected = true;
                await base.ActivateItemAsync(documentViewModel).ConfigureAwait(true);
                documentViewModel.Activate(stroreInfo);
                if (userActivated && _appContext.CurrentEditor != viewModel)
                {
                    _appContext.SetCurrentEditor(viewModel as IEditable);
                    documentViewModel.OnUserActivatedNotification();
                }
            }
            else if (viewModel is ToolViewModelBase toolViewModel)
            {
                // Tools are always made visible and activated. Selection, active state and the
                // current-editor change follow only when the user activated the tool.
                toolViewModel.IsVisible = true;
                toolViewModel.Activate();

                if (!userActivated)
                {
                    return;
                }

                toolViewModel.IsSelected = true;
                toolViewModel.IsActive = true;

                if (!(viewModel is IEditable editableViewModel) || _appContext.CurrentEditor == editableViewModel)
                {
                    return;
                }

                _appContext.SetCurrentEditor(editableViewModel);
                editableViewModel.OnUserActivatedNotification();
            }
        }

        /// <summary>
        /// For example, with docked global tools A, B and C, and an active view listing the tool
        /// types of A and C, A and C become visible and B is hidden. Tools that are not global tool
        /// view models are left untouched.
        /// </summary>
        private void SetApplicableTools(IRequiresGlobalTools activeViewModel)
        {
            if (activeViewModel?.ApplicableGlobalTools == null)
            {
                return;
            }

            var dockedTools = Tools
                .Where(tool => tool.ViewModel is GlobalToolViewModelBase)
                .Select(globalTool => globalTool.ViewModel as GlobalToolViewModelBase)
                .ToList();

            var applicableTools = dockedTools
                .Where(tool => activeViewModel.ApplicableGlobalTools.Contains(tool.ToolViewType))
                .ToList();

            // Except works on the view model instances, so everything docked that is not
            // applicable ends up in the hidden set.
            var irrelevantTools = dockedTools.Except(applicableTools);

            SetToolsVisibility(applicableTools, true);
            SetToolsVisibility(irrelevantTools, false);
        }
        private static void SetToolsVisibility(IEnumerable<ToolViewModelBase> toolsCollection, bool isVisible)
        {
            foreach (var tool in toolsCollection)
            {
                if (tool is null)
                {
                    continue;
                }
                tool.IsVisible = isVisible;
            }
        }

        #endregion

        /// <summary>
        /// Wired to the docking manager. A user switch of the active tab activates its view model
        /// as user-activated. The change event is published with null arguments whether or not a
        /// view model was activated.
        /// </summary>
        internal async void OnActiveContentChanged(object sender, EventArgs e)
        {
            if (_isDocumentBeingAddedOrRemoved)
            {
                return;
            }

            if (!(sender is DockingManager manager))
            {
                return;
            }

            if (manager.ActiveContent is ViewInfo info)
            {
                if (info.ViewModel != null)
                {
                    await SetActive(info.StoreInfo, info.ViewModel, true).ConfigureAwait(true);
                }
            }

            _eventManager.Publish(null as ActiveContentChangedEventArgs);
        }

        /// <summary>
        /// Closing a tab is cancelled when its view model reports it cannot close. Other content
        /// closes normally.
        /// </summary>
        internal void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            if (e.Document.Content is ViewInfo doc)
            {
                if (doc.ViewModel is ICanCloseDocument docVm)
                {
                    e.Cancel = !docVm.CanClose;
                }
            }
        }

        /// <summary>
        /// Only document entries are removed, with isClosed left at true, so dynamic documents are
        /// disposed after their tab closes.
        /// </summary>
        internal void OnDocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            if (!(e.Document.Content is DocumentViewInfo info))
            {
                return;
            }

            RemoveDocument(info.ViewCompositionKey);
            _eventManager.Publish(null as ActiveContentChangedEventArgs);
        }

        /// <summary>
        /// The behavior is told before removal. previewTabToBeDisposed is used both as the disposal
        /// flag and as the close argument, so a preview that is kept, and not disposed, is
        /// deactivated without closing.
        /// </summary>
        private async Task RemoveExistingPreview(DocumentViewInfo documentViewInfo, bool previewTabToBeDisposed)
        {
            if (documentViewInfo == null)
            {
                return;
            }

            documentViewInfo.ToBeDisposedWhileRemoved = previewTabToBeDisposed;
            _previewTabBehavior.BeforeRemoveView(documentViewInfo);
            await RemoveDocumentAsync(documentViewInfo.ViewCompositionKey, previewTabToBeDisposed).ConfigureAwait(true);
        }

        /// <summary>
        /// Forwards a language change to every hosted document and tool view model that reacts to
        /// it. It fires on any property change of the localization dictionary.
        /// </summary>
        private void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            Documents?.ForEach(documentInfo =>
            {
                if (documentInfo.ViewModel is IApplicationLanguageChangeImpacted
                    applicationLanguageChangeImpactedDocument)
                {
                    applicationLanguageChangeImpactedDocument.OnApplicationLanguageChanged();
                }
            });

            Tools?.ForEach(toolInfo =>
            {
                if (toolInfo.ViewModel is IApplicationLanguageChangeImpacted
                    applicationLanguageChangeImpactedTool)
                {
                    applicationLanguageChangeImpactedTool.OnApplicationLanguageChanged();
                }
            });
        }

        /// <summary>
        /// The event may arrive off the UI thread, so handling is moved onto the dispatcher. While
        /// the binding selector dialog is open, the modification is ignored entirely, including
        /// preview promotion.
        /// </summary>
        private async void OnObjectModified([NotNull] ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                if (_bindingSelectorDialogManager.IsDialogOpen)
                {
                    return;
                }

                await MakePreviewTabPermanent(objectModifiedEventArgs);
                // Notifications go to documents and tools alike. Each OnObjectModifiedAsync call
                // is started without awaiting it.
                Documents.Concat(Tools).Select(viewInfo => viewInfo?.ViewModel).OfType<IRequiresObjectModifiedNotification>()
                    .ForEach(vm => vm.OnObjectModifiedAsync(objectModifiedEventArgs));
            });
        }

        /// <summary>
        /// Preview tabs whose view reports being affected by the change become permanent. If any
        /// tab was promoted, the current editor is activated again, not as a user activation, while
        /// the flag keeps the docking manager's callbacks from doing the same.
        /// </summary>
        private async Task MakePreviewTabPermanent(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            _isDocumentBeingAddedOrRemoved = true;
            try
            {
                var isMapsToRequired = false;
                foreach (var previewViewInfo in _previewTabBehavior.GetAllPreviewViewInfo())
                {
                    if (previewViewInfo.ViewModel is DocumentViewModelBase documentViewModel &&
                     documentViewModel.IsViewImpactedByChange(objectModifiedEventArgs))
                    {
                        _previewTabBehavior.MakePermanent(previewViewInfo);
                        isMapsToRequired = true;
                    }
                }

                var currentEditor = _appContext.CurrentEditor;
                if (isMapsToRequired && currentEditor != null)
                {
                    await SetActive(currentEditor.StoreInfo, currentEditor, false);
                }
            }
            finally
            {
                _isDocumentBeingAddedOrRemoved = false;
            }
        }

        /// <summary>
        /// Tears down all docked content when the project closes. Tools are deactivated and cleared
        /// first, then preview tracking is reset, then documents are deactivated, disposed where
        /// dynamic, and cleared. Finally the project explorer toolbar region is emptied and one
        /// active-content change is published.
        /// </summary>
        public void ClearViews()
        {
            _isDocumentBeingAddedOrRemoved = true;

            foreach (ViewInfo viewInfo in Tools)
            {
                CloseToolOnProjectClosed(viewInfo);
            }

            Tools.Clear();

            PreviewTabBehavior?.Clear();

            foreach (ViewInfo viewInfo in Documents)
            {
                CloseDocumentOnProjectClosed(viewInfo as DocumentViewInfo);
            }

            Documents.Clear();
            RemoveViewInRegion(ProjectExplorerConstants.ProjectExplorerToolbarHostRegion);

            _isDocumentBeingAddedOrRemoved = false;
            _eventManager.Publish(null as ActiveContentChangedEventArgs);
        }
    }
}
