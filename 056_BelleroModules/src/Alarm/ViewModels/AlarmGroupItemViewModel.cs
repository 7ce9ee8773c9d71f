// ReSharper disable CheckNamespace

namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.Infrastructure.Events;

    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;

    /// <summary>
    /// The alarm group item view model.
    /// </summary>
    public sealed class AlarmGroupItemViewModel : BindableBase
    {
        /// <summary>
        /// The children.
        /// </summary>
        private ObservableCollection<AlarmGroupItemViewModel> children;

        /// <summary>
        /// The is selected.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// The model.
        /// </summary>
        private IAlarmGroup model;

        /// <summary>
        /// Constructs instance of AlarmGroupItemViewModel object.
        /// </summary>
        /// <param name="group"> Alarm group object. </param>
        /// <param name="eventAggregator_"> The event aggregator_. </param>
        /// <param name="children_"> The children items. </param>
        public AlarmGroupItemViewModel(
            IAlarmGroup group, 
            IEventAggregator eventAggregator_, 
            IEnumerable<AlarmGroupItemViewModel> children_)
            : this(group, eventAggregator_, children_, false)
        {
        }

        /// <summary>
        /// Constructs instance of AlarmGroupItemViewModel object.
        /// </summary>
        /// <param name="group"> Alarm group object. </param>
        /// <param name="eventAggregator_"> The event aggregator_. </param>
        /// <param name="children_"> The children items. </param>
        /// <param name="selected"> Specifies whether item is selected or not. </param>
        public AlarmGroupItemViewModel(
            IAlarmGroup group, 
            IEventAggregator eventAggregator_, 
            IEnumerable<AlarmGroupItemViewModel> children_, 
            bool selected)
        {
            this.model = group;

            this.children = new ObservableCollection<AlarmGroupItemViewModel>();

            // Set through the property, so a PropertyChanged for IsSelected can fire during
            // construction when selected is true.
            this.IsSelected = selected;

            if (children_ == null)
            {
                return;
            }

            this.children = new ObservableCollection<AlarmGroupItemViewModel>(children_);
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        public ObservableCollection<AlarmGroupItemViewModel> Children => this.children;

        /// <summary>
        /// Gets or sets the is selected.
        /// </summary>
        public bool IsSelected
        {
            get => this.isSelected;

            set => this.SetProperty(ref this.isSelected, value);
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        public IAlarmGroup Model => this.model;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            // Name reads and writes the model directly. The model must not be null, and the change
            // notification is raised even when the value is unchanged.
            get => this.model.Name;

            set
            {
                this.model.Name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }
    }
}
