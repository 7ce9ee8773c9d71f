/*
 * Lets the user add a variable of a chosen type, optionally into a folder, either through
 * AddCommand or by picking a type from the candidate list. Choosing a different type through
 * SelectedItem records it and also creates a variable of that type at once, while picking the type
 * already selected creates one directly. Whether AddCommand can run follows the variable service's
 * CanAdd, and it is re-checked whenever the service reports variables added or removed. Progress
 * events from the service are localized and passed on to the progress service. When a project
 * closes, the selection is reset to STRING without creating anything.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Variables;
    using Bellero.Infrastructure.Helpers;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.SharedInterfaces.Interfaces;
    using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
    using Bellero.Infrastructure.Constants;
    using Bellero.DomainLayer.Interface.EventHandlers;

    public class AddVariableViewModel : BindableBase
    {
        #region Fields

        private const int MAX_VARIABLES_COUNT = 65535;
        /// <summary>
        /// Per-type limit checked by Add before every creation; it is taken from the variable
        /// service in the constructor.
        /// </summary>
        private readonly IVariableApplicationLimit _variableApplicationLimit;
        private IVariableService _variableService;
        private IVariableTypeService _variableTypeService;
        /// <summary>
        /// Set only while a project is closing, so the SelectedItem setter resets the selection
        /// without creating a variable.
        /// </summary>
        private bool isClosingProject;
        private bool isOpen;

        private ILocalizationFactory localizationFactory;
        private IProgressService progressService;
        private IVariableTypeItem selectedItem;

        #endregion

        #region Constructors
        public AddVariableViewModel(IVariableService variableService,IEventAggregator eventAggregator, IVariableTypeService variableTypeService, IProgressService _progressService)
        {
            this.selectedItem = this.GetInitialSelectedItem();
            this._variableService = variableService;
            this._variableTypeService = variableTypeService;
            // The CanExecute delegate reads the service's CanAdd live, so bound controls see a
            // change only after RaiseCanExecuteChanged runs from the added and removed
            // subscriptions below.
            this.AddCommand = new DelegateCommand(this.Add, () => this.CanAdd);
            this.AddWhenSelectedCommand = new DelegateCommand<IVariableTypeItem>(this.AddVariableWhenSelected);

            variableService.EventHandler.Subscribe<VariableAddedEvent>(e => this.RaiseCanExecuteChanged(e.EventArgs));
            variableService.EventHandler.Subscribe<VariableRemovedEvent>(e => this.RaiseCanExecuteChanged(e.EventArgs));

            var closingProjectEvent = eventAggregator.GetEvent<ClosingProjectEvent>();
            closingProjectEvent?.Subscribe((e) =>
            {
                // The flag brackets the reset so the setter skips Add; otherwise switching back to
                // the default STRING item would create a variable while the project closes.
                this.isClosingProject = true;
                this.SelectedItem = this.GetInitialSelectedItem();
                this.isClosingProject = false;
            });

            this.progressService = _progressService;
            variableService.EventHandler.Subscribe<VariableAdditionProgressUpdateEvent>((e) => this.OnPercentageUpdated(e.EventArgs));

            this._variableApplicationLimit = variableService.VariableApplicationLimit;

            // The localization factory comes from a container stored as an application resource;
            // if that resource is missing, localizationFactory stays null.
            var IocContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this.localizationFactory = IocContainer?.Resolve<ILocalizationFactory>();
        }
        #endregion

        #region Properties
        public DelegateCommand AddCommand { get; private set; }
        public DelegateCommand<IVariableTypeItem> AddWhenSelectedCommand { get; private set; }
        public string Caption => $"Add {this.SelectedItem}";
        public bool IsCandidateVisible
        {
            get { return this.isOpen; }
            set { this.SetProperty(ref this.isOpen, value); }
        }
        public int? SelectedFolderId { get; set; }
        public IVariableTypeItem SelectedItem
        {
            get
            {
                // A missing selection, or one not contained in the newly built Types collection,
                // reads as a new STRING item instead.
                if (this.selectedItem == null || !this.Types.Contains(this.selectedItem))
                {
                    return this.GetInitialSelectedItem();
                }

                return this.selectedItem;
            }
            set
            {
                // SetProperty returns false when the value is unchanged, so selecting the same
                // item again does nothing here; AddVariableWhenSelected handles that case.
                if (this.SetProperty(ref this.selectedItem, value))
                {
                    this.IsCandidateVisible = false;
                    this.OnPropertyChanged(nameof(this.Caption));
                    if (!this.isClosingProject)
                    {
                        this.Add();
                    }

                    this.isClosingProject = false;
                }
            }
        }
        /// <summary>
        /// Rebuilt from the type service on every read, so the Contains check in the SelectedItem
        /// getter runs against a new collection each time.
        /// </summary>
        public ObservableCollection<IVariableTypeItem> Types => VariableHelper.GetAllVariableTypes(this._variableTypeService);
        private bool CanAdd => this._variableService.CanAdd;
        #endregion

        #region Methods
        internal void OnTypesChange()
        {
            this.OnPropertyChanged(nameof(Types));
        }

        private void Add()
        {
            // The limit is checked per type name; once it is reached, the limit object produces
            // its max-limit information and nothing is created.
            if (!this._variableApplicationLimit.CanAdd(this.SelectedItem.Name))
            {
                this._variableApplicationLimit.CreateVariableMaxLimitInfo();
                return;
            }

            Enum.TryParse(this.SelectedItem.Name, out VariableTypes variableType);
            // Only the Variables type opens a progress display, which later updates arrive in
            // through OnPercentageUpdated; other types are created without one.
            if (variableType == VariableTypes.Variables)
            {
                this.progressService.StartProgress(this.localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + "VARIABLES_ADDING"), false);
            }
            
            this._variableService.Create(this.SelectedItem.Name, this.SelectedFolderId);
            this.progressService?.EndProgress();
        }

        private void AddVariableWhenSelected(IVariableTypeItem selectedVariableTypeItem)
        {
            if (!this.CanAdd)
            {
                return;
            }

            // For the type already selected the setter would see no change, so Add runs here and
            // SelectedItem is announced again to refresh bindings; a different type goes through
            // the setter, which creates the variable itself.
            if (selectedVariableTypeItem.Name.Equals(this.SelectedItem.Name, StringComparison.CurrentCulture))
            {
                this.Add();
                this.OnPropertyChanged(nameof(this.SelectedItem));
            }
            else
            {
                this.SelectedItem = selectedVariableTypeItem;
            }
        }

        private IVariableTypeItem GetInitialSelectedItem()
        {
            return Bellero.Infrastructure.Helpers.VariableTypeItem.Factory(VariableTypes.STRING, VariableTypes.STRING.ToString());
        }

        private void OnPercentageUpdated(DomainLayer.Interface.EventHandlers.ProgressBarInfo progress)
        {
            // Message and title arrive as keys, prefixed with the variable localization assembly
            // name before they are looked up.
            var status = this.localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + progress.Message);
            var progressBarTitle = this.localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + progress.Title);
            this.progressService.ChangeProgress(progress.Progress);
            this.progressService.ChangeStatusMessage(status);
            this.progressService.ChangeProgressTitle(progressBarTitle);
        }

        /// <summary>
        /// The two overloads match the payloads of the added event (variables) and the removed
        /// event (ids); both only refresh AddCommand.
        /// </summary>
        private void RaiseCanExecuteChanged(IEnumerable<DomainLayer.Interface.Models.Variable.IVariable> target)
        {
            this.AddCommand.RaiseCanExecuteChanged();
        }

        private void RaiseCanExecuteChanged(IEnumerable<int> ids)
        {
            this.AddCommand.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
