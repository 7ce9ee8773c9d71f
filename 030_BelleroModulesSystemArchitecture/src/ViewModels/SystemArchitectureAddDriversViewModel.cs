/*
 * Backs the "add driver" action in the system architecture view. AddDriverCommand does not create
 * a driver itself; it publishes AddDialogViewEvent with true, and whoever handles that event opens
 * the dialog. The command's enabled state follows DriverChangedEvent: a Device or Driver selection
 * disables it, and any other item type enables it. After each event the command and the shared
 * delete group are told to requery their CanExecute.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;

    using Bellero.DomainLayer.Interface.Services;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Services;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// The add drivers view model.
    /// </summary>
    public sealed class SystemArchitectureAddDriversViewModel : BindableBase
    {
        /// <summary>
        /// The unity container
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// The Event Aggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The target service
        /// </summary>
        private readonly ITargetService _resService;

        /// <summary>
        /// The dialog service instance.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Starts false, so the command stays disabled until the first DriverChangedEvent arrives.
        /// </summary>
        private bool _canAddDriver;
        /// <summary>
        /// The delete group instance.
        /// </summary>
        IDeleteGroup deleteGroup;

        /// <summary>
        /// The add drivers view model constructor.
        /// </summary>
        public SystemArchitectureAddDriversViewModel(IUnityContainer container, ITargetService service, IEventAggregator eventAggregatorInstance)
        {
            if (service == null)
            {
                // Only the target service is checked here, and the exception carries no parameter
                // name.
                throw new ArgumentNullException();
            }

            _resService = service;
            _eventAggregator = eventAggregatorInstance;
            _container = container;
            _dialogService = container.Resolve<IDialogService>();
            // Kept so that the driver-change handler can also tell the delete group to requery its
            // CanExecute.
            deleteGroup= container.Resolve<IDeleteGroup>();
            AddDriverCommand = new DelegateCommand(
                this.AddDriver,
                () => { return _canAddDriver; });

            this.InitializeEvent();
        }

        private void InitializeEvent()
        {
            _eventAggregator.GetEvent<DriverChangedEvent>().Subscribe(
                x =>
                    {
                        // The Universe branch and the fallback branch both enable the command, so
                        // in effect only Device and Driver selections disable it.
                        if (x.ItemType == SystemArchitectureItemType.Device
                            || x.ItemType == SystemArchitectureItemType.Driver)
                        {
                            _canAddDriver = false;
                        }
                        else if (x.ItemType == SystemArchitectureItemType.Universe)
                        {
                            _canAddDriver = true;
                        }
                        else
                        {
                            _canAddDriver = true;
                        }

                        // Both requery notifications are raised after every event, even when the
                        // flag did not change.
                        AddDriverCommand.RaiseCanExecuteChanged();
                        deleteGroup?.CanExecuteChanged();
                    });
        }

        /// <summary>
        /// Gets the AddDriverCommand.
        /// </summary>
        public DelegateCommand AddDriverCommand { get; private set; }

        private void AddDriver()
        {
            // Publishes true to request the add dialog. The command only runs while _canAddDriver
            // is true.
            _eventAggregator?.GetEvent<AddDialogViewEvent>()?.Publish(true);
        }

    }
}
