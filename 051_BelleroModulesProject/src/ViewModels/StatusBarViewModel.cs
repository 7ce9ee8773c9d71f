/*
 * A bindable view model that only stores the event aggregator it is given and exposes no
 * properties.
 */
namespace Bellero.Modules.Project.ViewModels
{
    using System;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;

    public class StatusBarViewModel : BindableBase
    {
        private IEventAggregator eventAggregator;

        public StatusBarViewModel(IEventAggregator parameterEventAggregator)
        {
            // A null aggregator is rejected at construction.
            if (null == parameterEventAggregator)
            {
                throw new ArgumentNullException();
            }

            this.eventAggregator = parameterEventAggregator;
        }
    }
}
