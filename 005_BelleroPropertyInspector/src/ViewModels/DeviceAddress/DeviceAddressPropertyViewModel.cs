namespace Bellero.PropertyInspector.ViewModels.DeviceAddress
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using Bellero.Infrastructure.Events;
    using Bellero.PropertyInspector.Interface;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Bellero.Utilities;

    /// <summary>
    /// The View Model class for Device address control used in property necessary for property inspector window.
    /// </summary>
    [CoverageExclude]
    public class DeviceAddressPropertyViewModel
    {
        /// <summary>
        /// Keyed by property identifier plus list index suffix, so the same property in different
        /// list rows stays separate.
        /// </summary>
        private IDictionary<string, AbstractPropertyViewModel> conditionImpacted;
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAddressPropertyViewModel"/> class.
        /// </summary>
        /// <param name="aggregator">Gets the event aggregator</param>
        public DeviceAddressPropertyViewModel(IEventAggregator aggregator)
        {
            this.eventAggregator = aggregator;
            this.conditionImpacted = new Dictionary<string, AbstractPropertyViewModel>();
        }

        /// <summary>
        /// gets or sets the UpdateDeviceAddressEventToken 
        /// </summary>
        public SubscriptionToken UpdateDeviceAddressEventToken { get; set; }

        /// <summary>
        /// gets or sets the UpdateLastDeviceAddressEventToken 
        /// </summary>
        public SubscriptionToken UpdateLastDeviceAddressEventToken { get; set; }
            
        /// <summary>
        /// Get the Event and subscribe it
        /// </summary>
        public void InitializeEvent()
        {
            // Guards against subscribing twice; both tokens are set together under this check.
            if (this.UpdateDeviceAddressEventToken == null)
            {
                // Both events lead to the same handler, which re-evaluates the impacted
                // properties.
                this.UpdateDeviceAddressEventToken = this.eventAggregator.GetEvent<LastEditedPropertyChangedEvent>()?.Subscribe(args => this.OnPropertyChangedUpdated(args.Key as AbstractPropertyViewModel, args.Value));
                this.UpdateLastDeviceAddressEventToken = this.eventAggregator.GetEvent<DeviceAddressConditionDeterminerValueChangedEvent>()?.Subscribe((args) => this.HandleConditionDeterminerValueChanged(args as AbstractPropertyViewModel));
            }
        }

        /// <summary>
        /// Method to update the Dictionary with impacted UI.
        /// </summary>
        /// <param name="propertyViewModel">The object contains the impacted UI.</param>
        public void SetConditionDeterminerAndImpacted(AbstractPropertyViewModel propertyViewModel)
        {
            // Properties without metadata are never tracked.
            if (propertyViewModel.UIMetadata == null)
            {
                return;
            }

            // For example identifier "Addr" in row 2 of a list gives the key "Addr_2".
            string propertyKeyIndex = propertyViewModel.UIMetadata.PropertyUniqueIdentifier + this.ListNumberSuffix(propertyViewModel);

            // Any earlier entry for the key is removed, so a view model that is no longer impacted
            // drops out and a recreated one replaces the old.
            if (conditionImpacted.Keys.Contains(propertyKeyIndex))
            {
                conditionImpacted.Remove(propertyKeyIndex);
            }

            if (!string.IsNullOrEmpty(propertyKeyIndex) && !conditionImpacted.ContainsKey(propertyKeyIndex) && propertyViewModel.UIMetadata.IsConditionImpacted)
            {
                conditionImpacted.Add(propertyKeyIndex, propertyViewModel);
            }
        }

        /// <summary>
        /// Release the Event
        /// </summary>
        public void Unsubscribe()
        {
            // Releases each event's subscription and clears the token, so InitializeEvent can
            // subscribe again.
            if (this.UpdateDeviceAddressEventToken != null)
            {
                this.eventAggregator.GetEvent<DeviceAddressConditionDeterminerValueChangedEvent>().Unsubscribe(UpdateDeviceAddressEventToken);
                UpdateDeviceAddressEventToken?.Dispose();
                this.UpdateDeviceAddressEventToken = null;
            }

            if (this.UpdateLastDeviceAddressEventToken != null)
            {
                this.eventAggregator.GetEvent<LastEditedPropertyChangedEvent>().Unsubscribe(UpdateLastDeviceAddressEventToken);
                UpdateLastDeviceAddressEventToken.Dispose();
                this.UpdateLastDeviceAddressEventToken = null;
            }
        }

        /// <summary>
        /// Function to get Collections of Impacted property.
        /// </summary>
        /// <param name="conditionImpactedPropertyIdentifiers">String of , separated config properties identifiers</param>
        /// <returns>Collection of impacted property identifiers</returns>
        private IList<string> GetConditionImpactedPropertyIdentifierFromUIMetadata(string conditionImpactedPropertyIdentifiers)
        {
            // No trimming is done, so identifiers must be listed without spaces after the commas.
            return conditionImpactedPropertyIdentifiers.Split(new char[] { ',' }).ToList();
        }

        /// <summary>
        /// Update the impacted property, when condition determiner property change is detected
        /// </summary>
        /// <param name="conditionDeterminerProperty">Condition determiner property</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "IAMUICondition type is disposed when camera object get cleared")]
        private void HandleConditionDeterminerValueChanged(AbstractPropertyViewModel conditionDeterminerProperty)
        {
            // Runs only for a determiner that names its participants and has an executor; anything
            // else is ignored.
            if (conditionDeterminerProperty != null
                && conditionDeterminerProperty.UIMetadata != null
                && conditionDeterminerProperty.UIMetadata.IsConditionalDeterminer
                && !string.IsNullOrEmpty(conditionDeterminerProperty.UIMetadata.ConditionChangeParticipantPath)
                && conditionDeterminerProperty.UIMetadata.ConditionExecutor != null)
            {
                IList<string> conditionImpactedPropertyIdentifiers = this.GetConditionImpactedPropertyIdentifierFromUIMetadata(conditionDeterminerProperty.UIMetadata.ConditionChangeParticipantPath);
                List<IConditionParticipant> conditionImpactedPropertyViewModels = new List<IConditionParticipant>();

                foreach (string conditionImpactedPropertyIdentifier in conditionImpactedPropertyIdentifiers)
                {
                    // The determiner's own list suffix is applied, so only participants in the
                    // same list row are matched.
                    string propertyKeyIndex = conditionImpactedPropertyIdentifier + this.ListNumberSuffix(conditionDeterminerProperty);

                    // Identifiers with no registered view model are skipped, so the executor may
                    // receive fewer participants or an empty list.
                    if (this.conditionImpacted.ContainsKey(propertyKeyIndex))
                    {
                        conditionImpactedPropertyViewModels.Add(this.conditionImpacted[propertyKeyIndex]);
                    }
                }

                // The executor receives the participants in the order listed in the metadata.
                conditionDeterminerProperty.UIMetadata.ConditionExecutor.Execute(conditionDeterminerProperty, conditionImpactedPropertyViewModels);
            }
        }

        /// <summary>
        /// Get the list number suffix for the property.
        /// </summary>
        /// <param name="vm">change particpiant vm.</param>
        /// <returns>List number suffix for property container.</returns>
        private string ListNumberSuffix(AbstractPropertyViewModel vm)
        {
            // Builds the suffix from the innermost list outward by prepending, for example row 1
            // inside outer row 3 gives "_3_1".
            string suffix = string.Empty;
            AbstractPropertyViewModel lastViewModel = vm;
            AbstractPropertyViewModel currentViewModel = vm.ParentViewModel;

            while (currentViewModel != null)
            {
                if (currentViewModel is IListPropertyInfo)
                {
                    IListPropertyInfo listPropertyControl = currentViewModel;

                    // Containers that implement the interface but are not lists add nothing to the
                    // suffix.
                    if (listPropertyControl.IsListProperty)
                    {
                        suffix = string.Format("_{0}{1}", listPropertyControl.IndexOf(lastViewModel), suffix);
                    }                                        
                }

                // The child is remembered so the next level up can look up that child's index.
                lastViewModel = currentViewModel;
                currentViewModel = currentViewModel.ParentViewModel;
            }

            return suffix;
        }

        /// <summary>
        /// Called when a property modified
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="propertyName">Instance containing the event data.</param>
        private void OnPropertyChangedUpdated(AbstractPropertyViewModel sender, string propertyName)
        {
            // The property name is ignored; every reported change goes through the determiner
            // check.
            HandleConditionDeterminerValueChanged(sender);
        }
    }
}
