namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using Bellero.CommonControls.Interfaces;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.SystemArchitecture;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.Modules.SystemArchitecture.Events;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Caliburn.Micro;
    using DomainLayer.Interface.Models.Universe;
    using Microsoft.Practices.Prism.PubSubEvents;
    using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// DevicesContainerViewModel View Model class.
    /// </summary>
    /// <seealso cref="DevicesContainerViewModel" />
    public class DevicesContainerViewModel : Screen, IDocument, ILayoutItem, IUndoable, IDelete, IFocusableView
    {
        private readonly IUndoRedoFactory mUndoRedoFactory;

        private IUndoRedoFactory _undoRedoFactory;

        private string displayName;

        private IEventAggregator mEventAggregator;

        private IDeviceViewModelFactory mViewModelFactory;

        private ISystemArchitectureTabViewModel mCurrentViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesContainerViewModel" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="viewModelFactory">The view model factory.</param>
        /// <param name="undoRedoFactory">The undo redo factory.</param>
        public DevicesContainerViewModel(IEventAggregator eventAggregator, IDeviceViewModelFactory viewModelFactory, IUndoRedoFactory undoRedoFactory)
        {
            this.mEventAggregator = eventAggregator;
            this.mViewModelFactory = viewModelFactory;
            this.mUndoRedoFactory = undoRedoFactory;

            this.InitializeEvents();
            this._undoRedoFactory = undoRedoFactory;

            // Localisation related information.
            LocalizeDictionary.Instance.PropertyChanged += this.ApplicationLanguageChanged;
        }

        /// <summary>
        /// Performs a application level change for the language related items.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reload the localised values.
            DisplayName = this.GetViewTitle();
            // The setter does not raise change notification by itself, so it is raised here for
            // the bound title to pick up the new language.
            NotifyOfPropertyChange(() => this.DisplayName);
        }

        /// <summary>
        /// Get the localized text for Devices.
        /// </summary>
        /// <returns>Localized text</returns>
        private string GetViewTitle()
        {
            return LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.SystemArchitectureLocalizationAssembly + "DEVICES");
        }

        /// <summary>
        /// Gets the current view model.
        /// </summary>
        /// <value>
        /// The current view model.
        /// </value>
        public ISystemArchitectureTabViewModel CurrentViewModel
        {
            get
            {
                return this.mCurrentViewModel;
            }
            set
            {
                this.mCurrentViewModel = value;
                this.NotifyOfPropertyChange(() => this.CurrentViewModel);
            }
        }

        /// <summary>
        /// Initializes the events.
        /// </summary>
        private void InitializeEvents()
        {
            // Every driver selection disposes the editor in use and builds a new one, so the
            // previous editor's state is not kept between selections.
            this.mEventAggregator.GetEvent<DriverChangedEvent>().Subscribe((x) =>
            {
                this.LoadCurrentViewModel(x.ItemType, x.DriverId);
            });

            // The editor for the driver named in the feedback is loaded first, and only then are
            // its errors shown, so UpdateErrors is called on the new editor and not the one it
            // replaced.
            this.mEventAggregator.GetEvent<TargetFeedbackSelectedEvent>().Subscribe((x) =>
            {
                LoadCurrentViewModel(x.Type, x.DriverID);
                // Create may return null for an item type with no editor, so no errors are shown
                // in that case.
                CurrentViewModel?.UpdateErrors(x);
            });

            this.mEventAggregator.GetEvent<ClosingProjectEvent>().Subscribe((e) =>
            {
                this.CleanUpCurrentViewModel();
            });

            // The null-conditional means no subscription is made if GetEvent returns null, and
            // universe deletions then leave the editor open.
            this.mEventAggregator.GetEvent<SyncSystemArchitectureUniverseAndEditorEvent>()?.Subscribe((e) =>
            {
                this.SyncSystemArchitectureUniverseAndEditor(e);
            });
        }

        private void SyncSystemArchitectureUniverseAndEditor(IUniverseItem e)
        {
            // Only system-architecture items are handled. The editor is closed only when it shows
            // a driver whose ID matches the deleted item.
            if (e is SystemArchitectureUniverseItem deleteItem)
            {
                if (this.CurrentViewModel != null
                    && this.CurrentViewModel.ItemType == SystemArchitectureItemType.Driver
                    && this.CurrentViewModel.DriverID == deleteItem.DriverId)
                {
                    this.CleanUpCurrentViewModel();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can delete.
        /// </summary>
        public bool CanDelete => this.CurrentViewModel != null ? this.CurrentViewModel.CanDelete : false;

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName
        {
            get
            {
                // Until the title is set once, it is read freshly from the current language on
                // every get.
                if (this.displayName == null)
                {
                    return this.GetViewTitle();
                }

                return this.displayName;
            }

            set
            {
                this.displayName = value;
            }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id => "DEVICES_VIEW";

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets the undo redo stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack => this.mUndoRedoFactory.GetUndoRedoStack(UndoableModule.SystemArchitecture, UndoRedoStackType.Document);

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        public void Delete()
        {
            this.CurrentViewModel?.Delete();
        }

        /// <summary>
        /// Focuses this instance.
        /// </summary>
        public void Focus()
        {
            (this.CurrentViewModel as IFocusableView)?.Focus();
        }

        /// <summary>
        /// Gets the toolbox view models.
        /// </summary>
        /// <returns></returns>
        public IList<object> GetToolboxViewModels()
        {
            return new List<object>();
        }

        /// <summary>
        /// Called when the screen is activated.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            (this.CurrentViewModel as IActive)?.Active();

            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Called when the screen is deactivated.
        /// </summary>
        /// <param name="close">if set to <c>true</c> if deactivation is called by closing process.</param>
        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Cleanup is done only on a real close. A plain deactivation, such as switching tabs,
            // keeps the editor and its undo history.
            if (close)
            {
                // Deactivate is called before CleanUp because CleanUpCurrentViewModel sets
                // CurrentViewModel to null.
                this.CurrentViewModel?.Deactivate();
                this.CleanUpCurrentViewModel();
                // The document undo stack is cleared on close, so its commands do not outlive the
                // editor they act on.
                this._undoRedoFactory.GetUndoRedoStack(UndoableModule.SystemArchitecture, UndoRedoStackType.Document)?.Clear();
                GC.Collect();
            }

            await base.OnDeactivateAsync(close, cancellationToken);
        }

        /// <summary>
        /// Cleans up current view model.
        /// </summary>
        private void CleanUpCurrentViewModel()
        {
            this.CurrentViewModel?.CleanUp();
            this.CurrentViewModel = null;
        }

        /// <summary>
        /// Loads the current view model.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="driverID">The driver identifier.</param>
        private void LoadCurrentViewModel(SystemArchitectureItemType itemType, int driverID)
        {
            // The old editor is always cleaned up first, even when the new one is for the same
            // item type and driver.
            this.CleanUpCurrentViewModel();

            // The editor is assigned before LoadData runs, so bindings see the new editor while it
            // is still empty. If Create returns null, no editor is shown.
            this.CurrentViewModel = this.mViewModelFactory.Create(itemType);
            this.CurrentViewModel?.LoadData(itemType, driverID);
        }
    }
}
