using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Bellero.CommonControls.Interfaces;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Universe;
using Bellero.Logging.Services;
using Bellero.Utilities;
using Caliburn.Micro;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using BRASANO.MiviTia.Interfaces.Internal;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Themes;
using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;

namespace Bellero.Main.ViewModels
{
    /// <summary>
    /// Represents the main view model.
    /// </summary>
    public class MainViewModel : Conductor<IScreen>.Collection.OneActive, IMainViewModel
    {
        #region Fields

        /// <summary>
        /// The current avalon theme
        /// </summary>
        private Theme _currentAvalonTheme;

        /// <summary>
        /// activated ViewModel
        /// </summary>
        private object activatedViewModel;

        /// <summary>
        /// The copy paste group
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;

        /// <summary>
        /// The delete group
        /// </summary>
        private IDeleteGroup deleteGroup;

        /// <summary>
        /// The dialog service
        /// </summary>
        private IDialogService dialogService;

        /// <summary>
        /// The documents
        /// </summary>
        private ObservableCollection<ViewInfo> documents;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// The preview tab behavior
        /// </summary>
        private IPreviewTabBehavior previewTabBehavior;

        /// <summary>
        /// The progress bar service
        /// </summary>
        private IProgressBarService progressBarService;

        /// <summary>
        /// The region manager
        /// </summary>
        private IRegionManager regionManager;

        /// <summary>
        /// The tools
        /// </summary>
        private ObservableCollection<ViewInfo> tools;

        /// <summary>
        /// The undo group
        /// </summary>
        private IUndoRedoGroup undoGroup;

        #endregion Fields

        #region Events

        /// <summary>
        /// Occurs when [document removed].
        /// </summary>
        public event EventHandler DocumentRemoved;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel" /> class.
        /// </summary>
        /// <param name="_eventAggregator">The event aggregator.</param>
        /// <param name="regionManager">The region manager.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="copyPasteGroup">The copy paste group.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="progressBarService">The progress bar service</param>
        /// <param name="deleteGroup">The delete group.</param>
        public MainViewModel(IEventAggregator _eventAggregator, IRegionManager regionManager,
            IDialogService dialogService, ICopyPasteGroup copyPasteGroup, IUndoRedoGroup undoGroup,
            IProgressBarService progressBarService,
            IDeleteGroup deleteGroup)
        {
            // Tools and DialogWindows share the single tools field, so the DialogWindows
            // assignment below replaces this collection and both properties end up returning that
            // one instance.
            Tools = new ObservableCollection<ViewInfo>();
            Documents = new ObservableCollection<ViewInfo>();
            DialogWindows = new ObservableCollection<ViewInfo>();
            eventAggregator = _eventAggregator;
            this.regionManager = regionManager;
            this.dialogService = dialogService;
            this.copyPasteGroup = copyPasteGroup;
            this.deleteGroup = deleteGroup;
            this.undoGroup = undoGroup;
            this.progressBarService = progressBarService;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the current avalon theme.
        /// </summary>
        public Theme CurrentAvalonTheme
        {
            get
            {
                if (_currentAvalonTheme == null)
                {
                    _currentAvalonTheme = new GenericTheme();
                }
                return _currentAvalonTheme;
            }
        }

        /// <summary>
        /// Gets or sets the Dialog Windows.
        /// </summary>
        /// <value>
        /// The DialogWindows.
        /// </value>
        public ObservableCollection<ViewInfo> DialogWindows
        {
            get
            {
                // Returns the tools field, so DialogWindows and Tools are the same collection and
                // a change through one shows in the other.
                return tools;
            }
            set
            {
                tools = value;
                NotifyOfPropertyChange(() => DialogWindows);
            }
        }

        /// <summary>
        /// Gets or sets the documents.
        /// </summary>
        public ObservableCollection<ViewInfo> Documents
        {
            get
            {
                return documents;
            }
            set
            {
                documents = value;
                NotifyOfPropertyChange(() => Documents);
            }
        }

        /// <summary>
        /// Gets or sets the preview tab behavior.
        /// </summary>
        public IPreviewTabBehavior PreviewTabBehavior
        {
            get
            {
                return previewTabBehavior;
            }
            set
            {
                previewTabBehavior = value;
                NotifyOfPropertyChange(() => PreviewTabBehavior);
            }
        }

        /// <summary>
        /// Gets or sets the tools.
        /// </summary>
        public ObservableCollection<ViewInfo> Tools
        {
            get
            {
                return tools;
            }
            set
            {
                tools = value;
                NotifyOfPropertyChange(() => Tools);
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Adds the preview document.
        /// </summary>
        /// <param name="viewInfo">The model view.</param>
        public void AddPreviewDocument(ViewInfo viewInfo)
        {
            // A new item becomes the single preview tab: it is marked as preview, any earlier
            // preview is removed first, and then the tools are recomputed for it.
            if (viewInfo != null && !Documents.Contains(viewInfo))
            {
                viewInfo.IsPreview = true;
                // The old preview has to be removed before the new one is added; otherwise a
                // second preview tab would stay open.
                RemoveExistingPreview();
                AddDocumentView(viewInfo);
                //Set the tools only when the active tab in the AvalonDock chnages o
                //when the preview tab has been added the first time...
                SetTools(viewInfo.ViewModel);
            }
            else if (viewInfo != null && Documents.Contains(viewInfo))
            {
                //This else is for when tab is already in the avalon,
                //and the user again single clicked the same item at the tree.
                AddDocumentView(viewInfo);
            }
        }

        /// <summary>
        /// Adds the view.
        /// </summary>
        /// <param name="viewInfo">The model view.</param>
        /// <param name="isShowDialog">The Flag to Open dialog in dialogmode</param>
        public void AddView(ViewInfo viewInfo, bool isShowDialog = true)
        {
            // A null item is ignored. An empty RegionName routes the view into the docking layout;
            // any other value goes to a Prism region.
            if (viewInfo != null)
            {
                if (String.IsNullOrEmpty(viewInfo.RegionName))
                {
                    AddViewToDock(viewInfo, isShowDialog);
                }
                else
                {
                    AddViewWithRegion(viewInfo);
                }
            }
        }

        public void Clear()
        {
            // Resets the preview tracking and clears the active copy/paste and delete targets so
            // commands no longer reach a view that is gone.
            PreviewTabBehavior?.Clear();
            deleteGroup?.SetActive(null);
            copyPasteGroup?.SetActive(null);
        }

        /// <summary>
        /// Removes all the views.
        /// </summary>
        public void RemoveAllViews()
        {
            if (Documents != null)
            {
                Documents.Clear();
            }

            if (Tools != null)
            {
                Tools.Clear();
            }
        }

        /// <summary>
        /// Removes the existing preview.
        /// </summary>
        public void RemoveExistingPreview()
        {
            // Publishes PreviewRemovedEvent only when a preview actually existed, so subscribers
            // never receive a null view.
            ViewInfo previewView = PreviewTabBehavior?.GetPreviewViewInfo();
            if (previewView != null)
            {
                RemoveDocumentView(previewView);
                eventAggregator.GetEvent<PreviewRemovedEvent>().Publish(previewView);
            }
        }

        /// <summary>
        /// Removes the tabs.
        /// </summary>
        /// <param name="viewInfo">The viewInfo.</param>
        public void RemoveView(ViewInfo viewInfo)
        {
            // viewInfo must not be null. The kind of view is decided by the interface its
            // ViewModel implements; a ViewModel with none of these interfaces is ignored.
            if (String.IsNullOrEmpty(viewInfo.RegionName))
            {
                //documents will have a Document Interface.
                if (viewInfo.ViewModel is IDocument)
                {
                    RemoveDocumentView(viewInfo);
                }
                else if (viewInfo.ViewModel is ITool)
                {
                    RemoveToolView(viewInfo);
                }
                else if (viewInfo.ViewModel is IDialogViewModel)
                {
                    RemoveDialogWindowView(viewInfo);
                }
            }
            else if (viewInfo.View != null && regionManager.Regions.ContainsRegionWithName(viewInfo.RegionName))
            {
                // Region views are matched by type and not by instance, so the first view of the
                // same type is removed.
                var view = regionManager.Regions[viewInfo.RegionName].Views.FirstOrDefault(x =>
                x.GetType() == viewInfo.View.GetType());
                if (view != null)
                {
                    regionManager.Regions[viewInfo.RegionName].Remove(view);
                }
            }
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Called when [active content changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.EventArgs" /> instance containing the event data.
        /// </param>
        internal void OnActiveContentChanged(object sender, EventArgs e)
        {
            // Fires on every tab switch. It activates the screen, then points the copy/paste,
            // delete and undo groups at the new view. A view that lacks one of those interfaces
            // leaves the previous target in place.
            DockingManager dockingManager = sender as DockingManager;
            if (dockingManager != null)
            {
                ViewInfo selectedView = dockingManager.ActiveContent as ViewInfo;
                if (selectedView != null && selectedView.ViewModel != null)
                {
                    ActivateView(selectedView.ViewModel);
                    if (selectedView.ViewModel is ICopyPaste copyPasteViewModel)
                    {
                        copyPasteGroup?.SetActive(copyPasteViewModel);
                    }
                    if (selectedView.ViewModel is IDelete deleteable)
                    {
                        deleteGroup?.SetActive(deleteable);
                    }
                    if (selectedView.ViewModel is IFocusableView ifc)
                    {
                        ifc.Focus();
                    }
                    //report changed active stack
                    SetActiveUndoStack(selectedView);
                    if (selectedView.ViewModel is IUniverseViewModel IUVM)
                    {
                        IUVM.RaiseSelectionChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Called when [document closed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="DocumentClosedEventArgs" /> instance containing the event data.
        /// </param>
        internal void OnDocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            // Closing a tab also recomputes the tools for whichever item is now active and clears
            // the undo history of the closed view.
            ViewInfo eventView = e.Document.Content as ViewInfo;
            if (eventView != null)
            {
                //safe to remove
                RemoveDocumentView(eventView);
                //Once the tab is deleted in the avalon, make sure the tools are updated...
                SetTools(ActiveItem);
                ClearUndoRedoStack(eventView);
            }
        }

        /// <summary>
        /// Called when [mouse left button up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Input.MouseButtonEventArgs" />
        /// instance containing the event data.
        /// </param>
        internal void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Tools are recomputed on mouse-up rather than on activation, and only once per
            // activation, because the field is cleared afterwards.
            if (activatedViewModel != null)
            {
                SetTools(activatedViewModel);
                activatedViewModel = null;
            }
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Activates the content.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        private void ActivateView(object viewModel)
        {
            // Non-IScreen view models are not activated and are not remembered for the mouse-up
            // tool refresh.
            if (viewModel is IScreen activatableViewModel)
            {
                //send activation call
                activatableViewModel.NotifyOfPropertyChange("IsActive");
                ActivateItemAsync(activatableViewModel);
                activatableViewModel.ActivateAsync();
                //save the last activated view
                activatedViewModel = viewModel;
            }
        }

        /// <summary>
        /// Adds the dialog view.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        /// <param name="isShowDialog">The Flag to Open dialog in dialogmode</param>
        private void AddDialogView(ViewInfo viewInfo, bool isShowDialog)
        {
            dialogService?.ShowDialogWindow(viewInfo, isShowDialog);
        }

        /// <summary>
        /// Adds the document view.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        private void AddDocumentView(ViewInfo viewInfo)
        {
            if (Documents != null)
            {
                ((IDocument)viewInfo.ViewModel).IsSelected = true;
                if (!Documents.Contains(viewInfo))
                {
                    Documents.Add(viewInfo);
                }
                ActivateView(viewInfo.ViewModel);
            }
        }

        /// <summary>
        /// Adds the tool view.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        private void AddToolView(ViewInfo viewInfo)
        {
            if (Tools != null)
            {
                // A tool that is already present is made visible and selected again rather than
                // added twice. Only the concrete Tool type gets this treatment.
                if (Tools.Contains(viewInfo))
                {
                    if (viewInfo.ViewModel is Tool tool)
                    {
                        tool.IsVisible = true;
                        tool.IsSelected = true;
                    }
                }
                else
                {
                    // A failure to add is logged and swallowed, so the tool is simply left out of
                    // the layout.
                    try
                    {
                        Tools.Add(viewInfo);
                    }
                    catch (Exception ex)
                    {
                        LogService.LogError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the view to dock.
        /// </summary>
        /// <param name="viewInfo">The view to add.</param>
        /// <param name="isShowDialog">The Flag to Open dialog in dialogmode</param>
        private void AddViewToDock(ViewInfo viewInfo, bool isShowDialog)
        {
            if (viewInfo.ViewModel is IDocument)
            {
                // Opening a document that is currently a preview turns it into a permanent tab
                // before it is reselected.
                if (previewTabBehavior != null && Documents.Contains(viewInfo)
                    && previewTabBehavior.GetAllPreviewViewInfo().Contains(viewInfo))
                {
                    previewTabBehavior.MakePreviewViewPermanent(viewInfo);
                }

                AddDocumentView(viewInfo);
            }
            else if (viewInfo.ViewModel is ITool)
            {
                AddToolView(viewInfo);
            }
            else if (viewInfo.ViewModel is IDialogViewModel)
            {
                AddDialogView(viewInfo, isShowDialog);
            }
        }

        /// <summary>
        /// Adds the view to dock.
        /// </summary>
        /// <param name="viewInfo">The view to add.</param>
        private void AddViewToDock(ViewInfo viewInfo)
        {
            if (viewInfo.ViewModel is IDocument)
            {
                AddDocumentView(viewInfo);
            }
            else if (viewInfo.ViewModel is ITool)
            {
                AddToolView(viewInfo);
            }
        }

        [CoverageExclude]
        private void AddViewWithRegion(ViewInfo viewInfo)
        {
            if (!regionManager.Regions.ContainsRegionWithName(viewInfo.RegionName))
            {
                return;
            }
            // A view is added only when no view of the same type is already in the region;
            // navigation then uses the view's ToString() as its target.
            var condition = regionManager.Regions[viewInfo.RegionName].Views
            .Any(v => v.GetType() == viewInfo.View.GetType());
            if (!condition)
            {
                regionManager.AddToRegion(viewInfo.RegionName, viewInfo.View);
            }
            regionManager.RequestNavigate(viewInfo.RegionName, viewInfo.View.ToString());
        }

        private void ClearUndoRedoStack(ViewInfo viewInfo)
        {
            if (viewInfo.ViewModel is IUndoable undoableViewModel)
            {
                // Runs when a document closes, so reopening it starts with an empty undo history.
                undoableViewModel.UndoRedoStack?.Clear();
            }
        }


        /// <summary>
        /// Removes the dialog window view.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        private void RemoveDialogWindowView(ViewInfo viewInfo)
        {
            if (DialogWindows != null && DialogWindows.Contains(viewInfo))
            {
                DialogWindows.Remove(viewInfo);
            }
        }

        /// <summary>
        /// Removes the document view.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        private void RemoveDocumentView(ViewInfo viewInfo)
        {
            // The preview behavior is told before the removal, while the view is still in
            // Documents. The screen is deactivated with close set to true even if the view is not
            // in the collection.
            PreviewTabBehavior?.BeforeRemoveView(viewInfo);

            if (viewInfo.ViewModel is Screen activatableViewModel)
            {
                DeactivateItemAsync(activatableViewModel, true);
            }
            if (Documents != null && Documents.Contains(viewInfo))
            {
                Documents.Remove(viewInfo);
                // DocumentRemoved is raised only when an item was actually removed.
                DocumentRemoved?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Removes the tool view.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        private void RemoveToolView(ViewInfo viewInfo)
        {
            if (Tools != null && Tools.Contains(viewInfo))
            {
                Tools.Remove(viewInfo);
            }
        }

        private void SetActiveUndoStack(ViewInfo viewInfo)
        {
            if (viewInfo.ViewModel is IUndoable undoableViewModel)
            {
                var undoableObject = undoableViewModel.UndoRedoStack;
                undoGroup?.SetActive(undoableObject);
            }
        }

        /// <summary>
        /// Sets the tools.
        /// </summary>
        /// <param name="activeViewModel">The active view model.</param>
        private void SetTools(object activeViewModel)
        {
            // Only non-global tools are affected. Tools listed by the document are shown and all
            // the others are hidden; a null list leaves visibility unchanged. For example, with
            // tools A, B and C and a document listing A and D, A is shown, B and C are hidden, and
            // D is ignored because it is not loaded.
            if (activeViewModel is IDocument document)
            {
                //get the Tools configured in the model
                IList<object> availableView = document.GetToolboxViewModels();
                if (availableView != null)
                {
                    //get remaining tool which don't register as IGlobal
                    var viewsToHandle = new System.Collections.Generic.List<object>();
                    Tools.Where(x => !x.IsGlobalTool).ToList()
                        .ForEach(x => viewsToHandle.Add(x.ViewModel));
                    //when tools handling occurs firstly it should be checked that toolbox
                    //contanins required tools
                    var IntersectedViews = availableView.Intersect(viewsToHandle);
                    var ExceptedViews = viewsToHandle.Except(IntersectedViews);
                    //display all the tools that is available in model to be configured
                    SetToolsVisibility(IntersectedViews, true);
                    //unload all the tools that is configured in MainViewModel but not availability
                    SetToolsVisibility(ExceptedViews, false);
                }
            }
        }

        /// <summary>
        /// Sets the tools visibility.
        /// </summary>
        /// <param name="toolsCollection">The tools collection.</param>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private void SetToolsVisibility(System.Collections.Generic.IEnumerable<object> toolsCollection,
            bool isVisible)
        {
            foreach (var toolOfInterest in toolsCollection)
            {
                if (toolOfInterest is ITool toolOfInterestItem)
                {
                    toolOfInterestItem.IsVisible = isVisible;
                }
            }
        }

        #endregion Private Methods
    }
}
